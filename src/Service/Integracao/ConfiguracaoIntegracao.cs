using System.Text.RegularExpressions;

namespace Service.Integracao;

/// <summary>
/// Endereço e perfil do placar da arena.
/// </summary>
public sealed partial record ConfiguracaoIntegracao
{
    /// <summary>Porta usada quando nenhuma é informada.</summary>
    public const int PortaPadrao = 6001;

    /// <summary>Porta da conexão legada do KPnP.</summary>
    public const int PortaLegadaKpnp = 6000;

    /// <summary>Tamanho máximo da identificação do dispositivo.</summary>
    public const int TamanhoMaximoDoDispositivo = 32;

    /// <summary>Caminho da conexão no bridge.</summary>
    public const string Caminho = "/tlp1";

    /// <summary>
    /// Intervalo padrão do cronômetro enviado ao placar.
    /// </summary>
    public static readonly TimeSpan IntervaloDeCronometroPadrao = TimeSpan.FromSeconds(10);

    public string Host { get; init; } = "127.0.0.1";

    public int Porta { get; init; } = PortaPadrao;

    public string Dispositivo { get; init; } = string.Empty;

    public bool Habilitado { get; init; }

    public TimeSpan IntervaloDeCronometro { get; init; } = IntervaloDeCronometroPadrao;

    /// <summary>
    /// Indica se o dispositivo está preenchido, tem no máximo
    /// TamanhoMaximoDoDispositivo caracteres e só letras, dígitos,
    /// sublinhado, ponto, dois-pontos e hífen.
    /// </summary>
    public bool DispositivoValido => MotivoDoDispositivoInvalido is null;

    /// <summary>
    /// Descreve por que o dispositivo é recusado, ou <see langword="null"/> quando
    /// atende ao padrão.
    /// </summary>
    public string? MotivoDoDispositivoInvalido =>
        string.IsNullOrWhiteSpace(Dispositivo)
            ? "informe a identificacao do placar em Configuracoes"
            : Dispositivo.Length > TamanhoMaximoDoDispositivo
                ? $"a identificacao tem {Dispositivo.Length} caracteres e o limite e {TamanhoMaximoDoDispositivo}"
                : !PadraoDeDispositivo().IsMatch(Dispositivo)
                    ? "a identificacao aceita apenas letras, numeros e . _ : -"
                    : null;

    /// <summary>
    /// Endereço montado no formato ws://host:porta/tlp1.
    /// </summary>
    public Uri Endereco => new($"ws://{Host}:{Porta}{Caminho}");

    [GeneratedRegex(@"^[A-Za-z0-9._:-]+\z")]
    private static partial Regex PadraoDeDispositivo();
}
