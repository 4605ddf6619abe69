using System.Text.Json;
using System.Text.Json.Serialization;

namespace Service.Integracao.Tlp;

/// Ler e montar mensagens TLP para texto. Os nomes dos campos vem dos atributos das
/// cargas; texto que nao e mensagem TLP e ignorado, nao derruba o canal.
public static class SerializacaoTlp
{
    /// Opcoes compartilhadas. Sem indentacao: mensagem vai em uma linha so no canal
    /// TLP.
    public static readonly JsonSerializerOptions Opcoes = new()
    {
        PropertyNameCaseInsensitive = true,

        // Campos nulos (sessao, luta) ficam fora do JSON em vez de viajar como null.
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    };

    /// Le uma mensagem do TLP - <c>null</c> quando o texto nao e JSON ou nao traz
    /// tipo. Carga interna com formato errado nao derruba a mensagem inteira - cada
    /// leitura de carga e separada (<see cref="Carga{T}" />).
    public static MensagemTlp? Ler(string texto)
    {
        try
        {
            // Text that is exactly "null" gives a null result, which the next line treats like a
            // missing type.
            MensagemTlp? mensagem = JsonSerializer.Deserialize<MensagemTlp>(texto, Opcoes);
            return string.IsNullOrWhiteSpace(mensagem?.Tipo) ? null : mensagem;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// Le a carga de <paramref name="dados" /> no tipo <typeparamref name="T" />, ou
    /// devolve o <c>default(T)</c> se a carga nao tiver aquele formato ou for nula. O
    /// chamador decide o que fazer com a ausencia. Nao propaga
    /// <see cref="JsonException" />: a mensagem chegou bem-formada como envelope, mas a
    /// carga pode estar torta - isso nao derruba o canal, so esta mensagem especifica.
    public static T? Carga<T>(JsonElement dados)
    {
        // A missing or null payload returns default without calling the serializer.
        if (dados.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null)
            return default;

        try
        {
            // A payload of the wrong shape, for example an array where an object is expected,
            // throws JsonException and is caught below.
            return JsonSerializer.Deserialize<T>(dados, Opcoes);
        }
        catch (JsonException)
        {
            return default;
        }
    }

    /// Monta o texto da mensagem de saida: o envelope com a carga serializada
    /// inline. <paramref name="dados" /> e serializado diretamente (objeto com
    /// propriedades publicas); sem carga, vai um objeto vazio.
    public static string Escrever(
        string tipo, string dispositivo, string? sessao, long seq, string? luta, object? dados) =>
        JsonSerializer.Serialize(
            new
            {
                v = TiposTlp.VersaoAtual,
                tipo,
                dispositivo,
                sessao,
                seq,
                luta,
                timestamp = DateTimeOffset.Now,
                dados = dados ?? new { },
            },
            Opcoes);

    /// Monta a <see cref="LutaRecebida" /> da carga de uma mensagem de luta, ou
    /// <c>null</c> se o envelope nao traz luta.
    ///
    /// <para>Nome de atleta ausente vira string vazia.</para>
    ///
    /// <para>Tempo de round ou de descanso nao positivo cai no padrao (2 e 1 minuto);
    /// rounds nao positivos viram 3.</para>
    public static LutaRecebida? LutaDe(MensagemTlp mensagem)
    {
        // A blank fight id means there is no fight to build, whatever the payload holds.
        if (string.IsNullOrWhiteSpace(mensagem.Luta))
            return null;

        CargaDeCargaDeLutaTlp carga = Carga<CargaDeCargaDeLutaTlp>(mensagem.Dados) ?? new CargaDeCargaDeLutaTlp();
        // A missing configuration becomes all zeros, so each field below falls back to its
        // default.
        ConfiguracaoDeLutaTlp? configuracao = carga.Configuracao ?? new ConfiguracaoDeLutaTlp();

        return new LutaRecebida(
            Luta: mensagem.Luta,
            Categoria: carga.Categoria,
            Fase: carga.Fase,
            NomeAzul: carga.Azul?.Nome ?? string.Empty,
            EquipeAzul: carga.Azul?.Equipe,
            PaisAzul: carga.Azul?.Pais,
            NomeVermelho: carga.Vermelho?.Nome ?? string.Empty,
            EquipeVermelho: carga.Vermelho?.Equipe,
            PaisVermelho: carga.Vermelho?.Pais,
            Rounds: configuracao.Rounds <= 0 ? 3 : configuracao.Rounds,
            TempoRound: Duracao(configuracao.TempoRoundMs, TimeSpan.FromMinutes(2)),
            TempoDescanso: Duracao(configuracao.TempoDescansoMs, TimeSpan.FromMinutes(1)));
    }

    /// Converte milissegundos do JSON em <see cref="TimeSpan" />: valor <c>0</c> ou
    /// negativo vira o <paramref name="padrao" />.
    private static TimeSpan Duracao(long milissegundos, TimeSpan padrao) =>
        milissegundos > 0 ? TimeSpan.FromMilliseconds(milissegundos) : padrao;
}
