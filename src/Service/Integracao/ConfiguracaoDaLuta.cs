namespace Service.Integracao;

/// <summary>
/// Parâmetros da modalidade escolhida para a luta.
/// </summary>
public sealed record ConfiguracaoDaLuta(
    int Rounds,
    TimeSpan TempoRound,
    TimeSpan TempoDescanso,
    TimeSpan TempoKyeShi,
    TimeSpan TempoGoldenRound,
    CriterioDeVitoria Criterio,
    int PontuacaoDiferencial,
    int MaxGamJeom,
    int PontosPunho,
    int PontosTronco,
    int PontosTroncoGiro,
    int PontosCabeca,
    int PontosCabecaGiro)
{
    /// <summary>Duração de uma fase.</summary>
    public TimeSpan DuracaoDe(FaseDaLuta fase) => fase switch
    {
        FaseDaLuta.KyeShi => TempoKyeShi,
        FaseDaLuta.Descanso => TempoDescanso,
        FaseDaLuta.GoldenRound => TempoGoldenRound,
        FaseDaLuta.EmAndamento => TempoRound,
        FaseDaLuta.Preparada => TempoRound,
        _ => TimeSpan.Zero
    };
}
