namespace Service.Integracao.Tlp;

/// A luta que o OVR envia: a classificacao da luta e os dados dos atletas. Imutavel.
///
/// <para>Os tempos viajam em milissegundos no JSON; aqui viram
/// <see cref="TimeSpan" />.</para>
public sealed record LutaRecebida(
    string Luta,
    string? Categoria,
    string? Fase,
    string NomeAzul,
    string? EquipeAzul,
    string? PaisAzul,
    string NomeVermelho,
    string? EquipeVermelho,
    string? PaisVermelho,
    int Rounds,
    TimeSpan TempoRound,
    TimeSpan TempoDescanso);
