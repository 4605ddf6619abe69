// Stand-in for the overlay panel (OVR) server, which cannot be had here: a WebSocket server on
// loopback at path /tlp1 speaking the TLP envelope. It keeps and prints every message it receives,
// answers ola with ola_ok, ping with pong, and luta_solicitada with carregar_luta for the fight
// read from a JSON file.
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Ovr;

public sealed class ServidorOvr : IDisposable
{
    private readonly HttpListener _ouvinte = new();
    private readonly JsonObject _luta;
    private readonly List<JsonObject> _recebidas = new();
    private long _seq;

    /// <param name="arquivoDaLuta">JSON with the fight id ("luta") and its data: categoria, fase,
    /// azul and vermelho (nome, equipe, pais) and configuracao (rounds, tempo_round_ms,
    /// tempo_descanso_ms).</param>
    public ServidorOvr(int porta, string arquivoDaLuta)
    {
        _luta = JsonNode.Parse(File.ReadAllText(arquivoDaLuta))!.AsObject();
        _ouvinte.Prefixes.Add($"http://127.0.0.1:{porta}/");
    }

    /// <summary>Each message received, in order of arrival.</summary>
    public IReadOnlyList<JsonObject> Recebidas
    {
        get { lock (_recebidas) return _recebidas.ToList(); }
    }

    public void Iniciar()
    {
        _ouvinte.Start();
        _ = Task.Run(AceitarAsync);
    }

    private async Task AceitarAsync()
    {
        while (_ouvinte.IsListening)
        {
            HttpListenerContext contexto;
            try { contexto = await _ouvinte.GetContextAsync(); }
            catch (Exception) { return; }

            if (!contexto.Request.IsWebSocketRequest || contexto.Request.Url?.AbsolutePath != "/tlp1")
            {
                contexto.Response.StatusCode = 404;
                contexto.Response.Close();
                continue;
            }

            var ws = (await contexto.AcceptWebSocketAsync(null)).WebSocket;
            _ = Task.Run(() => AtenderAsync(ws));
        }
    }

    private async Task AtenderAsync(WebSocket ws)
    {
        var buffer = new byte[65_536];
        try
        {
            while (ws.State == WebSocketState.Open)
            {
                int total = 0;
                WebSocketReceiveResult resultado;
                do
                {
                    resultado = await ws.ReceiveAsync(new ArraySegment<byte>(buffer, total, buffer.Length - total), default);
                    total += resultado.Count;
                } while (!resultado.EndOfMessage && total < buffer.Length);

                if (resultado.MessageType == WebSocketMessageType.Close)
                {
                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, default);
                    return;
                }

                string texto = Encoding.UTF8.GetString(buffer, 0, total);
                Console.WriteLine(texto);
                if (JsonNode.Parse(texto) is not JsonObject mensagem)
                    continue;
                lock (_recebidas) _recebidas.Add(mensagem);

                var resposta = (string?)mensagem["tipo"] switch
                {
                    "ola" => Mensagem("ola_ok", null, new JsonObject { ["v"] = 1, ["servidor"] = "ovr-stand-in" }),
                    "ping" => Mensagem("pong", null, new JsonObject()),
                    "luta_solicitada" => CarregarLuta(),
                    _ => null
                };
                if (resposta is not null)
                    await ws.SendAsync(Encoding.UTF8.GetBytes(resposta), WebSocketMessageType.Text, true, default);
            }
        }
        catch (Exception)
        {
        }
    }

    private string CarregarLuta()
    {
        var dados = _luta.DeepClone().AsObject();
        string? luta = (string?)dados["luta"];
        dados.Remove("luta");
        return Mensagem("carregar_luta", luta, dados);
    }

    private string Mensagem(string tipo, string? luta, JsonObject dados) =>
        new JsonObject
        {
            ["v"] = 1,
            ["tipo"] = tipo,
            ["sessao"] = "ovr",
            ["seq"] = Interlocked.Increment(ref _seq),
            ["luta"] = luta,
            ["dados"] = dados
        }.ToJsonString();

    public void Dispose() => _ouvinte.Close();
}
