using System.IO;
using System.Net.Http;
using System.Text.Json;
using Domain.Entities;

namespace Service;

/// <summary>
/// Serviço responsável por verificar atualizações do software via API externa.
/// </summary>
public class UpdateService : IDisposable
{
    private const string API_URL_PADRAO = "https://api.telredex.com.br/programa?nome=OblaBex";

    /// <summary>
    /// Endereço da API; a variável de ambiente URL_API_ATUALIZACAO o troca, sem ela vale o padrão.
    /// </summary>
    private static string API_URL =>
        Environment.GetEnvironmentVariable("URL_API_ATUALIZACAO") ?? API_URL_PADRAO;

    private const int TAMANHO_BUFFER = 81920;

    private static readonly TimeSpan TempoLimiteVerificacao = TimeSpan.FromSeconds(15);

    private readonly HttpClient _httpClient;

    public UpdateService()
    {
        _httpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
    }

    /// <summary>
    /// Verifica se há atualizações disponíveis consultando a API.
    /// Retorna <see langword="null"/> quando a consulta falha ou o servidor não responde no prazo.
    /// </summary>
    /// <param name="cancelamento">Cancela a espera.</param>
    public async Task<UpdateResponseModel?> CheckForUpdatesAsync(
        CancellationToken cancelamento = default)
    {
        using CancellationTokenSource limite = CancellationTokenSource
            .CreateLinkedTokenSource(cancelamento);
        limite.CancelAfter(TempoLimiteVerificacao);

        try
        {
            string json = await _httpClient.GetStringAsync(API_URL, limite.Token);

            JsonSerializerOptions options = new()
            {
                PropertyNameCaseInsensitive = true
            };

            return JsonSerializer.Deserialize<UpdateResponseModel>(json, options);
        }
        catch (OperationCanceledException) when (cancelamento.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Obtém a versão atual do aplicativo.
    /// </summary>
    public string GetCurrentVersion()
    {
        return System.Reflection.Assembly
            .GetEntryAssembly()?.GetName().Version?.ToString()
            ?? System.Reflection.Assembly
            .GetExecutingAssembly().GetName().Version?.ToString()
            ?? "1.0.0";
    }

    /// <summary>
    /// Compara duas versões para determinar se atualização está disponível.
    /// Retorna <see langword="true"/> se latestVersion for maior que currentVersion.
    /// </summary>
    public bool IsUpdateAvailable(string latestVersion, string currentVersion)
    {
        try
        {
            Version latest = new(latestVersion);
            Version current = new(currentVersion);
            return latest > current;
        }
        catch
        {
            return false;
        }
    }

    // Os downloads entram em arquivo parcial e só o renomeiam por cima do alvo
    // quando chegam inteiros.

    /// <summary>
    /// Baixa o instalador para a pasta temporária, informando o andamento,
    /// e devolve o caminho do arquivo baixado.
    /// </summary>
    public async Task<string> DownloadUpdateAsync(
        string downloadUrl,
        long? tamanhoEsperado,
        IProgress<ProgressoDownload>? progresso,
        CancellationToken cancelamento,
        string fileName = "ZenlaNor_Update.exe")
    {
        if (string.IsNullOrWhiteSpace(downloadUrl) || downloadUrl == "-")
        {
            throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.UrlIndisponivel);
        }

        string caminhoFinal = Path.Combine(Path.GetTempPath(), fileName);
        string caminhoParcial = caminhoFinal + ".part";

        try
        {
            using HttpResponseMessage response = await _httpClient.GetAsync(
                downloadUrl,
                HttpCompletionOption.ResponseHeadersRead,
                cancelamento);

            response.EnsureSuccessStatusCode();

            long? total = response.Content.Headers.ContentLength ?? tamanhoEsperado;
            progresso?.Report(new ProgressoDownload { BytesBaixados = 0, TotalBytes = total });

            await GravarEmDisco(response, caminhoParcial, total, progresso, cancelamento);

            // Só chega aqui com o arquivo inteiro; o anterior só é retirado agora.
            if (File.Exists(caminhoFinal))
            {
                File.Delete(caminhoFinal);
            }

            File.Move(caminhoParcial, caminhoFinal);
            return caminhoFinal;
        }
        catch (OperationCanceledException)
        {
            ApagarParcial(caminhoParcial);
            throw;
        }
        catch (HttpRequestException ex)
        {
            ApagarParcial(caminhoParcial);
            throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Conexao, ex);
        }
        catch (IOException ex)
        {
            ApagarParcial(caminhoParcial);
            throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Disco, ex);
        }
        catch (UnauthorizedAccessException ex)
        {
            // Pasta Temp sem escrita, proteção de pastas, antivírus em quarentena.
            ApagarParcial(caminhoParcial);
            throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Disco, ex);
        }
        catch (Exception ex)
        {
            ApagarParcial(caminhoParcial);
            throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Desconhecida, ex);
        }
    }

    private static async Task GravarEmDisco(
        HttpResponseMessage response,
        string caminhoParcial,
        long? total,
        IProgress<ProgressoDownload>? progresso,
        CancellationToken cancelamento)
    {
        await using Stream origem = await response.Content.ReadAsStreamAsync(cancelamento);
        await using FileStream destino = new(
            caminhoParcial,
            FileMode.Create,
            FileAccess.Write,
            FileShare.None,
            bufferSize: TAMANHO_BUFFER,
            useAsync: true);

        byte[] buffer = new byte[TAMANHO_BUFFER];
        long baixados = 0;
        int lidos;

        while ((lidos = await origem.ReadAsync(buffer, cancelamento)) > 0)
        {
            await destino.WriteAsync(buffer.AsMemory(0, lidos), cancelamento);

            baixados += lidos;
            progresso?.Report(new ProgressoDownload { BytesBaixados = baixados, TotalBytes = total });
        }
    }

    private static void ApagarParcial(string caminhoParcial)
    {
        try
        {
            if (File.Exists(caminhoParcial))
            {
                File.Delete(caminhoParcial);
            }
        }
        catch (Exception)
        {
            // Não saiu apagado, não prejudica quem chamou, e o arquivo no Temp
            // não tem utilidade da próxima vez.
        }
    }

    /// <summary>
    /// Executa o instalador da atualização com privilégios de administrador.
    /// </summary>
    public void ExecutarInstalador(string caminhoInstalador)
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = caminhoInstalador,
                UseShellExecute = true,
                Verb = "runas"
            });
        }
        catch (Exception ex)
        {
            throw new FalhaAtualizacaoException(FalhaAtualizacaoEnum.Instalador, ex);
        }
    }

    public void Dispose()
    {
        _httpClient?.Dispose();
    }
}
