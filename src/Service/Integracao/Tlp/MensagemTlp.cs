using System.Text.Json;
using System.Text.Json.Serialization;

namespace Service.Integracao.Tlp;

/// A leitura do envelope do TLP: so os campos que o computador usa. <c>dados</c> fica
/// como veio - so o tipo da mensagem diz como le-la.
public sealed class MensagemTlp
{
    /// <summary>
    /// This is the protocol version of the received envelope. It is 0 when the key is missing.
    /// </summary>
    [JsonPropertyName("v")]
    public int V { get; set; }

    [JsonPropertyName("tipo")]
    public string Tipo { get; set; } = string.Empty;

    [JsonPropertyName("sessao")]
    public string? Sessao { get; set; }

    /// <summary>
    /// Seq is 0 when the key is missing.
    /// </summary>
    [JsonPropertyName("seq")]
    public long Seq { get; set; }

    [JsonPropertyName("luta")]
    public string? Luta { get; set; }

    /// <summary>
    /// Dados stays Undefined when the key is missing, and Carga treats that as having no payload.
    /// </summary>
    [JsonPropertyName("dados")]
    public JsonElement Dados { get; set; }
}

/// Carga de <see cref="TiposTlp.Erro" />. O OVR manda <c>"fatal": true</c> quando a
/// integracao inteira deve cair.
public sealed class CargaDeErroTlp
{
    [JsonPropertyName("codigo")]
    public string? Codigo { get; set; }

    [JsonPropertyName("motivo")]
    public string? Motivo { get; set; }

    /// <summary>
    /// A missing "fatal" key reads as false, so an error counts as fatal only when the server says
    /// so.
    /// </summary>
    [JsonPropertyName("fatal")]
    public bool Fatal { get; set; }
}

/// Carga de <see cref="TiposTlp.OlaOk" />: a versao do TLP, o nome do servidor e se
/// ele exige o envio do estado.
public sealed class CargaDeOlaOkTlp
{
    [JsonPropertyName("v")]
    public int V { get; set; }

    [JsonPropertyName("servidor")]
    public string? Servidor { get; set; }

    /// <summary>
    /// A missing key reads as false.
    /// </summary>
    [JsonPropertyName("exige_estado")]
    public bool ExigeEstado { get; set; }
}

/// Carga de uma mensagem de luta: categoria, fase, os dois atletas e as regras. Lida
/// em <see cref="SerializacaoTlp.LutaDe" />.
public sealed class CargaDeCargaDeLutaTlp
{
    [JsonPropertyName("categoria")]
    public string? Categoria { get; set; }

    [JsonPropertyName("fase")]
    public string? Fase { get; set; }

    [JsonPropertyName("azul")]
    public AtletaTlp? Azul { get; set; }

    [JsonPropertyName("vermelho")]
    public AtletaTlp? Vermelho { get; set; }

    [JsonPropertyName("configuracao")]
    public ConfiguracaoDeLutaTlp? Configuracao { get; set; }
}

/// Lado de um atleta num pedido de carga de luta.
public sealed class AtletaTlp
{
    [JsonPropertyName("nome")]
    public string? Nome { get; set; }

    [JsonPropertyName("equipe")]
    public string? Equipe { get; set; }

    [JsonPropertyName("pais")]
    public string? Pais { get; set; }
}

/// Regras da luta: numero de rounds e duracoes em milissegundos (sem fracao), para
/// nao depender de formato de data no JSON.
public sealed class ConfiguracaoDeLutaTlp
{
    /// <summary>
    /// A missing or zero value reads as 0 here, and LutaDe turns it into 3.
    /// </summary>
    [JsonPropertyName("rounds")]
    public int Rounds { get; set; }

    [JsonPropertyName("tempo_round_ms")]
    public long TempoRoundMs { get; set; }

    [JsonPropertyName("tempo_descanso_ms")]
    public long TempoDescansoMs { get; set; }
}
