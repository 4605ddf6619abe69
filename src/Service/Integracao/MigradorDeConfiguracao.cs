/*
 * Turns a JSON settings file into a ConfiguracaoIntegracao and writes one back. Migrar checks that
 * the file exists, reads its text and hands it to DeJson. DeJson takes each value from the current
 * "integracao" key, then from the older "ovr" alias, then from a default. It replaces the legacy
 * port with the default port and reports this in PortaMigrada. Salvar writes both key sets, so
 * readers of either naming find their values.
 */
using System.IO;
using System.Text.Json;

namespace Service.Integracao;

/// <summary>Resultado da leitura e normalização da configuração local.</summary>
public sealed record ResultadoDaMigracao(ConfiguracaoIntegracao Configuracao, bool PortaMigrada, bool ArquivoEncontrado);

/// <summary>
/// Importa o external_sync.json existente e converte a porta HTTP 6000 para a porta TCP 6001.
/// </summary>
public static class MigradorDeConfiguracao
{
    /// <summary>Caminho preservado entre versões e diretórios de execução.</summary>
    public static string CaminhoPadrao => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OblaBexScore", "external_sync.json");

    /// <summary>Carrega o arquivo original; ausência ou corrupção devolvem os padrões TCP.</summary>
    public static ResultadoDaMigracao Migrar(string caminho)
    {
        // A missing file yields defaults with ArquivoEncontrado false, so callers can tell an
        // absent file from an unreadable one.
        if (!File.Exists(caminho))
            return new ResultadoDaMigracao(new ConfiguracaoIntegracao(), false, false);

        try
        {
            // Read failures and any exception escaping DeJson land in the catch below.
            return DeJson(File.ReadAllText(caminho));
        }
        catch (Exception)
        {
            // The file existed but could not be used, so the result keeps ArquivoEncontrado true
            // while carrying defaults.
            return new ResultadoDaMigracao(new ConfiguracaoIntegracao(), false, true);
        }
    }

    /// <summary>Normaliza as chaves atuais e os aliases antigos.</summary>
    public static ResultadoDaMigracao DeJson(string json)
    {
        try
        {
            using var documento = JsonDocument.Parse(json);
            var raiz = documento.RootElement;
            string host = Texto(raiz, "integracaoHost") ?? Texto(raiz, "ovrHost") ?? "127.0.0.1";
            string dispositivo = Texto(raiz, "integracaoDispositivo") ?? Texto(raiz, "ovrEquipamentoId") ?? "";
            bool habilitado = Booleano(raiz, "integracaoHabilitada") ?? Booleano(raiz, "ovrHabilitado") ?? false;
            // For example, {"ovrPorta": 5000} with no integracaoPorta gives 5000. A quoted "5000"
            // is not a JSON number, so it is skipped and the default port applies.
            int portaInformada = Inteiro(raiz, "integracaoPorta") ?? Inteiro(raiz, "ovrPorta") ?? ConfiguracaoIntegracao.PortaPadrao;
            int? segundos = Inteiro(raiz, "integracaoIntervaloCronometroSegundos");
            // Only an exact match with the legacy port is rewritten, and only that case sets the
            // PortaMigrada flag.
            bool portaHttpLegada = portaInformada == ConfiguracaoIntegracao.PortaLegadaKpnp;
            int porta = portaHttpLegada ? ConfiguracaoIntegracao.PortaPadrao : portaInformada;
            // A lifted comparison with a null int? is false, so a missing, zero or negative value
            // falls back to the default interval. A value of 3 becomes 3 seconds.
            var intervalo = segundos > 0 ? TimeSpan.FromSeconds(segundos.Value) : ConfiguracaoIntegracao.IntervaloDeCronometroPadrao;
            return new ResultadoDaMigracao(new ConfiguracaoIntegracao
            {
                Host = host,
                Porta = porta,
                Dispositivo = dispositivo,
                Habilitado = habilitado,
                IntervaloDeCronometro = intervalo
            }, portaHttpLegada, true);
        }
        catch (JsonException)
        {
            return new ResultadoDaMigracao(new ConfiguracaoIntegracao(), false, true);
        }
    }

    /// <summary>Grava a configuração com as chaves atuais e os aliases antigos.</summary>
    public static void Salvar(string caminho, ConfiguracaoIntegracao configuracao)
    {
        try
        {
            string? pasta = Path.GetDirectoryName(caminho);
            if (!string.IsNullOrEmpty(pasta))
                Directory.CreateDirectory(pasta);
            var raiz = new
            {
                integracaoHost = configuracao.Host,
                integracaoPorta = configuracao.Porta,
                integracaoDispositivo = configuracao.Dispositivo,
                integracaoHabilitada = configuracao.Habilitado,
                integracaoIntervaloCronometroSegundos = (int)configuracao.IntervaloDeCronometro.TotalSeconds,
                ovrHost = configuracao.Host,
                ovrPorta = configuracao.Porta,
                ovrEquipamentoId = configuracao.Dispositivo,
                ovrHabilitado = configuracao.Habilitado
            };
            string json = JsonSerializer.Serialize(raiz, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(caminho, json);
        }
        catch (Exception)
        {
            // Falhas de gravação são ignoradas.
        }
    }

    private static string? Texto(JsonElement raiz, string nome) =>
        raiz.TryGetProperty(nome, out var valor) && valor.ValueKind == JsonValueKind.String
            ? valor.GetString()
            : null;

    /// <summary>
    /// TryGetInt32 rejects values such as 1.5 or 3000000000, so these yield null and the next alias
    /// or default is used.
    /// </summary>
    private static int? Inteiro(JsonElement raiz, string nome) =>
        raiz.TryGetProperty(nome, out var valor) && valor.ValueKind == JsonValueKind.Number && valor.TryGetInt32(out int numero)
            ? numero
            : null;

    /// <summary>
    /// The value must be a JSON true or false; a string "true" or a number 1 yields null.
    /// </summary>
    private static bool? Booleano(JsonElement raiz, string nome) =>
        raiz.TryGetProperty(nome, out var valor) &&
        valor.ValueKind is JsonValueKind.True or JsonValueKind.False
            ? valor.GetBoolean()
            : null;
}
