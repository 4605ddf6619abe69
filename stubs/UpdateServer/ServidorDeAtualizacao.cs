// Stand-in for the update API, which is an outside server not reachable here: an HTTP server on
// loopback. GET /programa answers with the JSON envelope that UpdateResponseModel reads, for the
// version and installer file it was given; GET /download/<file name> serves that file's bytes.
using System.Net;
using System.Text.Json;

namespace UpdateServer;

public sealed class ServidorDeAtualizacao : IDisposable
{
    private readonly HttpListener _ouvinte = new();
    private readonly string _base;
    private readonly string _versao;
    private readonly string _instalador;

    public ServidorDeAtualizacao(int porta, string versao, string instalador)
    {
        _base = $"http://127.0.0.1:{porta}/";
        _versao = versao;
        _instalador = instalador;
        _ouvinte.Prefixes.Add(_base);
    }

    /// <summary>The address of the check, for URL_API_ATUALIZACAO.</summary>
    public string EnderecoDaConsulta => _base + "programa";

    public void Iniciar()
    {
        _ouvinte.Start();
        _ = Task.Run(AtenderAsync);
    }

    private async Task AtenderAsync()
    {
        while (_ouvinte.IsListening)
        {
            HttpListenerContext contexto;
            try { contexto = await _ouvinte.GetContextAsync(); }
            catch (Exception) { return; }

            var resposta = contexto.Response;
            string nome = Path.GetFileName(_instalador);
            try
            {
                switch (contexto.Request.Url?.AbsolutePath)
                {
                    case "/programa":
                        var envelope = new
                        {
                            data = new
                            {
                                id = 1,
                                nome,
                                versao = _versao,
                                url = _base + "download/" + Uri.EscapeDataString(nome),
                                dataVersao = File.GetLastWriteTimeUtc(_instalador),
                                tamanhoBytes = new FileInfo(_instalador).Length
                            },
                            message = "ok"
                        };
                        resposta.ContentType = "application/json";
                        await resposta.OutputStream.WriteAsync(JsonSerializer.SerializeToUtf8Bytes(envelope));
                        break;
                    case var caminho when caminho == "/download/" + Uri.EscapeDataString(nome):
                        resposta.ContentType = "application/octet-stream";
                        byte[] bytes = await File.ReadAllBytesAsync(_instalador);
                        resposta.ContentLength64 = bytes.Length;
                        await resposta.OutputStream.WriteAsync(bytes);
                        break;
                    default:
                        resposta.StatusCode = 404;
                        break;
                }
                Console.WriteLine($"{contexto.Request.HttpMethod} {contexto.Request.Url?.PathAndQuery} {resposta.StatusCode}");
            }
            catch (Exception)
            {
            }
            finally
            {
                resposta.Close();
            }
        }
    }

    public void Dispose() => _ouvinte.Close();
}
