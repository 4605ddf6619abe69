using System.IO;
using System.Net.WebSockets;
using System.Text;

namespace Service.Integracao;

/// O canal WebSocket da integracao: abre a ligacao com o OVR, entrega o que chega e
/// envia o que pedem. Nao sabe o que sao mensagens - transporta linhas de texto, sem
/// interpretar nenhuma. <para>Os eventos <see cref="MensagemRecebida" /> e
/// <see cref="Encerrado" /> sao disparados no <b>thread de leitura</b>; quem os assina
/// volta ao thread da interface antes de mexer em tela.</para>
public sealed class TransporteWebSocketTlp : ITransporteTlp, IAsyncDisposable
{
    /// O tamanho maximo aceito de uma mensagem recebida. Mensagem de luta e pequena
    /// (nomes e placar); uma mensagem bem maior que isso e o acidente que justifica
    /// recortar antes de remontar o texto. Mensagem que estoura e descartada inteira -
    /// metade de um JSON nao serve para ninguem.
    public const int TamanhoMaximoDeMensagem = 65_536;

    private ClientWebSocket? _socket;
    private CancellationTokenSource? _cts;
    private Task? _recepcao;

    // WebSocket nao aceita dois SendAsync em paralelo; este trava da a vez.
    private readonly SemaphoreSlim _envio = new(1, 1);

    public bool Conectado => _socket?.State == WebSocketState.Open;

    public event Action<string>? MensagemRecebida;

    public event Action? Encerrado;

    public async Task ConectarAsync(Uri endereco, CancellationToken cancelamento = default)
    {
        // Any earlier link is closed before the new one opens, so there is never more than one
        // receive loop or socket.
        await FecharAsync().ConfigureAwait(false);

        ClientWebSocket socket = new();

        // O keepalive do proprio WebSocket cobre o caso do cabo fisico: se a rede
        // cair, o socket nao recebe o fechamento (nao houve TCP para ouvir) e a leitura
        // ficaria pendurada para sempre. O ping deixa o socket sem resposta ate o
        // sistema acusar a queda tambem aqui.
        socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(10);

        try
        {
            await socket.ConnectAsync(endereco, cancelamento).ConfigureAwait(false);
        }
        catch (Exception)
        {
            socket.Dispose();
            throw;
        }

        // The socket is stored only after ConnectAsync succeeds. A failed connect disposes it,
        // throws before this point and leaves Conectado false.
        _socket = socket;
        _cts = CancellationTokenSource.CreateLinkedTokenSource(cancelamento);

        // A leitura roda em segundo plano ate o transporte fechar.
        _recepcao = Task.Run(() => LoopDeRecepcaoAsync(_cts.Token), CancellationToken.None);
    }

    public async Task<bool> EnviarAsync(string texto, CancellationToken cancelamento = default)
    {
        // This local copy keeps the send on one socket even if FecharAsync clears the field in the
        // meantime.
        ClientWebSocket? socket = _socket;
        if (socket is null || socket.State != WebSocketState.Open)
            return false;

        // This wait is outside the try, so a cancellation here reaches the caller as an exception
        // instead of returning false.
        await _envio.WaitAsync(cancelamento).ConfigureAwait(false);
        try
        {
            byte[] corpo = Encoding.UTF8.GetBytes(texto);
            await socket.SendAsync(corpo, WebSocketMessageType.Text, endOfMessage: true, cancelamento)
                        .ConfigureAwait(false);
            return true;
        }
        catch (Exception)
        {
            // O socket caiu ou o envio foi cancelado no meio: a leitura percebe a
            // queda. A mensagem se perde.
            return false;
        }
        finally
        {
            _envio.Release();
        }
    }

    public async Task FecharAsync()
    {
        // Cancelling first makes the pending ReceiveAsync end, so the loop can finish while the
        // socket closes.
        _cts?.Cancel();

        if (_socket is not null)
        {
            try
            {
                if (_socket.State == WebSocketState.Open)
                {
                    // Prazo curto: se o OVR ja nao responde, nao vale pendurar o fechamento.
                    using CancellationTokenSource prazo = new(TimeSpan.FromSeconds(2));
                    await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "encerrando", prazo.Token)
                                 .ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                // So consumo; socket ja nasceu fechado tambem conta.
            }

            // The socket is disposed whether CloseAsync worked, timed out or threw.
            _socket.Dispose();
            _socket = null;
        }

        if (_recepcao is not null)
        {
            try
            {
                // The wait is capped at 2 seconds, so a stuck loop cannot block closing or a new
                // connect.
                await _recepcao.WaitAsync(TimeSpan.FromSeconds(2)).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // O laco ja cancelado ou fora do prazo; o que importa e que a espera
                // tenha sido unica, nao o desfecho.
            }
            _recepcao = null;
        }

        // The source is disposed only after the loop has stopped using its token.
        _cts?.Dispose();
        _cts = null;
    }

    public async ValueTask DisposeAsync()
    {
        await FecharAsync().ConfigureAwait(false);
        // The semaphore is released after the close, because EnviarAsync may still be holding it
        // until then.
        _envio.Dispose();
    }

    /// Le o quanto o OVR mandar; remonta as mensagens a partir dos pedacos do WebSocket
    /// (que nao chegam uma a uma) e entrega cada uma inteira. Mensagem acima do teto e
    /// consumida e descartada sem passar para frente.
    private async Task LoopDeRecepcaoAsync(CancellationToken cancelamento)
    {
        // Each read takes up to 8 KB. A message at the 64 KB limit needs at least 8 reads.
        byte[] buffer = new byte[8_192];
        try
        {
            while (!cancelamento.IsCancellationRequested && _socket is not null
                   && _socket.State == WebSocketState.Open)
            {
                using MemoryStream acumulado = new();
                bool excedeu = false;
                WebSocketReceiveResult resultado;

                do
                {
                    resultado = await _socket.ReceiveAsync(buffer, cancelamento).ConfigureAwait(false);

                    // A close frame ends the loop. The finally block still raises Encerrado.
                    if (resultado.MessageType == WebSocketMessageType.Close)
                        return;

                    // Once the limit is crossed, reading continues without storing data until
                    // EndOfMessage. This keeps the next message aligned on its own first fragment.
                    if (!excedeu && acumulado.Length + resultado.Count > TamanhoMaximoDeMensagem)
                        excedeu = true;

                    if (!excedeu)
                        acumulado.Write(buffer, 0, resultado.Count);
                }
                while (!resultado.EndOfMessage);

                if (excedeu)
                    continue;

                // Only complete messages under the limit get here. A message that splits a UTF-8
                // character across fragments is still decoded whole.
                string texto = Encoding.UTF8.GetString(acumulado.ToArray());
                try { MensagemRecebida?.Invoke(texto); }
                catch (Exception)
                {
                    // Alguem na aplicacao lancou dentro do recebimento; o canal nao se
                    // contamina por isso - mensagem perdida, e a proxima vem.
                }
            }
        }
        catch (OperationCanceledException)
        {
            // O fechamento normal do transporte; nao ha o que registrar.
        }
        catch (Exception)
        {
            // Queda de conexao: o WebSocket entrega exceção no ReceiveAsync. E o caso
            // normal de cabo puxado ou OVR fechado - nao deve matar o servico inteiro.
        }
        finally
        {
            // Fim da escuta - ambos os casos. Quem assina tira o canal do ar.
            try { Encerrado?.Invoke(); }
            catch (Exception)
            {
                // Assinante lancando nao esconde o motivo de a conexao ter acabado.
            }
        }
    }
}
