/*
 * Each test gets a fresh random 300,000-byte installer in the temp folder and a local update
 * server on a free port, with URL_API_ATUALIZACAO pointing at its check address. Dispose clears
 * the variable, stops the server and deletes the file. The tests cover the returned version and
 * size, a full download with progress reports, version comparison, and the failures for a missing
 * URL or an unreachable server.
 */
using Service;
using UpdateServer;

namespace Tests.Atualizacao;

/// <summary>UpdateService against the update API stand-in, reached through URL_API_ATUALIZACAO.</summary>
public class UpdateServiceTests : IDisposable
{
    private readonly string _instalador = Path.Combine(Path.GetTempPath(), $"instalador-{Guid.NewGuid():N}.bin");
    private readonly byte[] _conteudo = new byte[300_000];
    private readonly ServidorDeAtualizacao _servidor;
    private readonly UpdateService _servico = new();

    /// <summary>Records each report as it is made (Progress&lt;T&gt; would post it later).</summary>
    private sealed class Andamento : IProgress<ProgressoDownload>
    {
        public List<ProgressoDownload> Relatos { get; } = new();
        public void Report(ProgressoDownload valor) => Relatos.Add(valor);
    }

    public UpdateServiceTests()
    {
        // Random content makes a truncated or reordered download fail the byte-for-byte
        // comparison.
        Random.Shared.NextBytes(_conteudo);
        File.WriteAllBytes(_instalador, _conteudo);
        _servidor = new ServidorDeAtualizacao(PortaLivre.Obter(), "2.4.1", _instalador);
        _servidor.Iniciar();
        Environment.SetEnvironmentVariable("URL_API_ATUALIZACAO", _servidor.EnderecoDaConsulta);
    }

    [Fact]
    public async Task VerificarEBaixar_TrazOsDadosEGravaOInstaladorInteiro()
    {
        var resposta = await _servico.CheckForUpdatesAsync();

        var dados = resposta!.Data!;
        Assert.Equal("2.4.1", dados.Versao);
        Assert.Equal(Path.GetFileName(_instalador), dados.Nome);
        Assert.Equal(_conteudo.Length, dados.TamanhoBytes);

        var andamento = new Andamento();
        string arquivo = $"baixado-{Guid.NewGuid():N}.exe";
        // With 300,000 bytes, more than two reports means at least one step between the 0-byte
        // start and the 100 percent end.
        string caminho = await _servico.DownloadUpdateAsync(dados.Url, dados.TamanhoBytes, andamento, CancellationToken.None, arquivo);
        try
        {
            Assert.Equal(_conteudo, File.ReadAllBytes(caminho));
            Assert.False(File.Exists(caminho + ".part"));
            Assert.Equal(0, andamento.Relatos[0].BytesBaixados);
            Assert.Equal(100d, andamento.Relatos[^1].Percentual);
            Assert.True(andamento.Relatos.Count > 2);
        }
        finally
        {
            File.Delete(caminho);
        }
    }

    [Fact]
    public void IsUpdateAvailable_SoParaVersaoMaior()
    {
        Assert.True(_servico.IsUpdateAvailable("2.4.1", "2.4.0.9"));
        Assert.False(_servico.IsUpdateAvailable("2.4.1", "2.4.1"));
        Assert.False(_servico.IsUpdateAvailable("versao-nova", "2.4.1"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("-")]
    public async Task Download_SemUrlFalhaComUrlIndisponivel(string url)
    {
        // Both an empty URL and a lone dash count as no URL.
        var falha = await Assert.ThrowsAsync<FalhaAtualizacaoException>(
            () => _servico.DownloadUpdateAsync(url, null, null, CancellationToken.None));
        Assert.Equal(FalhaAtualizacaoEnum.UrlIndisponivel, falha.Falha);
    }

    [Fact]
    public async Task ServidorQueNaoResponde_ConsultaNullEDownloadConexao()
    {
        // Nothing listens at this address: the check yields null instead of throwing, while the
        // download throws with the Conexao failure.
        string semServidor = $"http://127.0.0.1:{PortaLivre.Obter()}/";
        Environment.SetEnvironmentVariable("URL_API_ATUALIZACAO", semServidor + "programa");

        Assert.Null(await _servico.CheckForUpdatesAsync());
        var falha = await Assert.ThrowsAsync<FalhaAtualizacaoException>(
            () => _servico.DownloadUpdateAsync(semServidor + "download/x.exe", null, null, CancellationToken.None, $"x-{Guid.NewGuid():N}.exe"));
        Assert.Equal(FalhaAtualizacaoEnum.Conexao, falha.Falha);
    }

    public void Dispose()
    {
        // The variable is process-wide, so it is cleared before the next test.
        Environment.SetEnvironmentVariable("URL_API_ATUALIZACAO", null);
        _servico.Dispose();
        _servidor.Dispose();
        File.Delete(_instalador);
    }
}
