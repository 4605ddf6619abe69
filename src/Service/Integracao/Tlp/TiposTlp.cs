/*
 * Holds the TLP protocol's fixed values. VersaoAtual is written as "v" into every envelope that
 * SerializacaoTlp.Escrever builds. The string constants are the values of the envelope's "tipo"
 * field. Capacidades is the list of capabilities the computer announces.
 */
namespace Service.Integracao.Tlp;

/// Os tipos de mensagem da versao 1 do TLP, como constantes de texto ASCII. Tipos
/// desconhecidos nao existem no codigo: quem recebe ignora o que nao entende.
public static class TiposTlp
{
    /// A chave <c>v</c> do envelope - inteiro.
    public const int VersaoAtual = 1;

    /// <summary>
    /// Handshake and failure types. The payload of an OlaOk reply is read as CargaDeOlaOkTlp, and
    /// the payload of an Erro is read as CargaDeErroTlp, whose Fatal flag marks an error that
    /// should drop the whole integration.
    /// </summary>
    public const string Ola = "ola";
    public const string OlaOk = "ola_ok";
    public const string Erro = "erro";

    /// <summary>
    /// Liveness pair at the message level, separate from the WebSocket keepalive that
    /// TransporteWebSocketTlp sets.
    /// </summary>
    public const string Ping = "ping";
    public const string Pong = "pong";

    public const string CarregarLuta = "carregar_luta";
    public const string SolicitarEstado = "solicitar_estado";
    public const string CancelarLutaComando = "cancelar_luta";

    public const string ComandoOk = "comando_ok";

    /// Resposta de comando que nao pode ser executado.
    public const string ComandoErro = "comando_erro";

    /// <summary>
    /// Fight events, from the fight being loaded to the final result.
    /// </summary>
    public const string LutaCarregada = "luta_carregada";
    public const string LutaCancelada = "luta_cancelada";

    public const string Estado = "estado";
    public const string LutaSolicitada = "luta_solicitada";
    public const string RoundPreparado = "round_preparado";
    public const string RoundIniciado = "round_iniciado";
    public const string Tempo = "tempo";
    public const string LutaPausada = "luta_pausada";
    public const string KyeShiIniciado = "kye_shi_iniciado";
    public const string KyeShiEncerrado = "kye_shi_encerrado";
    public const string DescansoIniciado = "descanso_iniciado";
    public const string GoldenRoundIniciado = "golden_round_iniciado";
    public const string Ponto = "ponto";
    public const string PontoRemovido = "ponto_removido";
    public const string PenalidadeRemovida = "penalidade_removida";
    public const string GamJeomTardio = "gam_jeom_tardio";
    public const string RoundEncerrado = "round_encerrado";
    public const string ConfiguracaoLuta = "configuracao_luta";
    public const string Penalidade = "penalidade";
    public const string VideoReplay = "video_replay";
    public const string Vencedor = "vencedor";
    public const string LutaEncerrada = "luta_encerrada";

    /// <summary>
    /// These two strings match entries in Capacidades, so a capability can be referred to by
    /// constant instead of repeating its text.
    /// </summary>
    public const string CapacidadeSnapshot = "snapshot";
    public const string CapacidadeCronometro = "cronometro";

    /// As capacidades que o computador anuncia.
    public static readonly string[] Capacidades =
    [
        "pontuacao",
        "penalidade",
        "cronometro",
        "rounds",
        "fases_de_luta",
        "resultado_luta",
        "video_replay",
        "carga_de_luta",
        "configuracao_de_luta",
        "correcao_de_lancamento",
        "snapshot",
        "cancelamento",
    ];
}
