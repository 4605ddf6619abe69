/*
 * Checks the connection states of PublicadorTlp with injected transports. A factory delegate
 * builds each ITransporteTlp, so counting its calls counts connection attempts. One transport
 * answers the ola handshake with a fatal error. Another factory throws, so any attempt to connect
 * would fail the test.
 */
using Service.Integracao;

namespace Tests.Integracao;

public class PublicadorTlpTests
{
    /// <summary>A panel that answers the handshake with a fatal error.</summary>
    private sealed class TransporteQueRecusa : ITransporteTlp
    {
        /// <summary>
        /// Conectado only reflects ConectarAsync and FecharAsync; no socket is opened.
        /// </summary>
        public bool Conectado { get; private set; }
        public event Action<string>? MensagemRecebida;
        public event Action? Encerrado;

        public Task ConectarAsync(Uri endereco, CancellationToken cancelamento = default)
        {
            Conectado = true;
            return Task.CompletedTask;
        }

        public Task<bool> EnviarAsync(string texto, CancellationToken cancelamento = default)
        {
            // The error reply is raised synchronously inside the send, so the publisher receives
            // it before EnviarAsync returns.
            if (texto.Contains("\"tipo\":\"ola\""))
                MensagemRecebida?.Invoke("""{"v":1,"tipo":"erro","dados":{"codigo":"dispositivo_desconhecido","motivo":"placa nao cadastrada","fatal":true}}""");
            return Task.FromResult(true);
        }

        public Task FecharAsync()
        {
            Conectado = false;
            Encerrado?.Invoke();
            return Task.CompletedTask;
        }

        public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    }

    /// <summary>
    /// Porta has no effect in these tests, because neither transport opens a socket.
    /// </summary>
    private static ConfiguracaoIntegracao Configuracao(bool habilitado, string dispositivo) =>
        new() { Host = "127.0.0.1", Porta = 1, Dispositivo = dispositivo, Habilitado = habilitado };

    [Fact]
    public async Task ErroFatalNaApresentacao_DeixaRecusadoENaoReconecta()
    {
        int transportes = 0;
        await using var publicador = new PublicadorTlp(Configuracao(true, "quadra-1"),
            () => { transportes++; return new TransporteQueRecusa(); }, EstadoDaLuta.Vazio);

        await publicador.IniciarAsync();
        // Polls for up to 5 seconds until the state is Recusado. It then waits a further 1.5
        // seconds, so that a reconnect, if one had been scheduled, would have built a second
        // transport.
        var fim = DateTime.Now.AddSeconds(5);
        while (publicador.Situacao.Estado != EstadoDaIntegracao.Recusado && DateTime.Now < fim)
            await Task.Delay(20);
        await Task.Delay(TimeSpan.FromSeconds(1.5)); // além do primeiro intervalo de reconexão

        Assert.Equal(EstadoDaIntegracao.Recusado, publicador.Situacao.Estado);
        Assert.Equal("dispositivo_desconhecido", publicador.Situacao.Codigo);
        Assert.Equal(1, transportes);
        Assert.Equal(1, publicador.Tentativas);
    }

    [Theory]
    [InlineData(false, "quadra-1", EstadoDaIntegracao.Desconectado)]
    [InlineData(true, "quadra 1", EstadoDaIntegracao.MalConfigurado)]
    public async Task DesabilitadaOuDispositivoInvalido_NaoConecta(bool habilitado, string dispositivo, EstadoDaIntegracao esperado)
    {
        // A disabled integration gives Desconectado, and a device name with a space gives
        // MalConfigurado. Neither case calls the throwing factory, the state change fires exactly
        // once, and Tentativas stays 0.
        await using var publicador = new PublicadorTlp(Configuracao(habilitado, dispositivo),
            () => throw new InvalidOperationException("não deveria conectar"), EstadoDaLuta.Vazio);
        var situacoes = new List<EstadoDaIntegracao>();
        publicador.SituacaoAlterada += situacao => situacoes.Add(situacao.Estado);

        await publicador.IniciarAsync();

        Assert.Equal(esperado, publicador.Situacao.Estado);
        Assert.Equal([esperado], situacoes);
        Assert.Equal(0, publicador.Tentativas);
    }
}
