/*
 * Exercises SerialConnection instance 4 against a receiver board reached through a path. An
 * attached observer collects the frames the board sends as lines of value, device code and
 * battery. The tests cover claiming a port with AssumirPorta, filtering frames by enabled sensors
 * and disconnecting. The constructor enables body sensors, disables head sensors and attaches the
 * observer. Dispose detaches and disconnects so the shared instance does not carry state into
 * other tests.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using CrossCutting.Patterns.ObserverPattern;
using CrossCutting.Settings;
using Domain.Enums;
using Receiver;

namespace Tests.Receptor;

/// <summary>The serial link against the receiver board stand-in on a pseudo-terminal.</summary>
public class SerialConnectionTests : IDisposable
{
    private readonly PlacaReceptora _placa = new();
    // The last instance, so the match tests' board 0 is left alone.
    private readonly SerialConnection _conexao = SerialConnection.GetInstance(4);
    private readonly Observador _observador = new();

    /// <summary>
    /// Uses a concurrent queue because frames are enqueued while the test thread polls it.
    /// </summary>
    private sealed class Observador : IObserver
    {
        public ConcurrentQueue<FrameRecept> Quadros { get; } = new();
        public void Update(FrameRecept frameRecept)
        {
            if (frameRecept != null)
                Quadros.Enqueue(frameRecept);
        }
    }

    public SerialConnectionTests()
    {
        _conexao.SetBodyEnabled(true);
        _conexao.SetHeadEnabled(false);
        _conexao.Attach(_observador);
    }

    /// <summary>
    /// Polls every 20 ms for up to 5 s and returns quietly on timeout, leaving the following
    /// asserts to report the failure.
    /// </summary>
    private static void Esperar(Func<bool> condicao)
    {
        var fim = DateTime.Now.AddSeconds(5);
        while (!condicao() && DateTime.Now < fim)
            Thread.Sleep(20);
    }

    [Fact]
    public void AssumirPorta_FazOHandshakeEEntregaOsQuadrosDaPlaca()
    {
        // The number passed here is what Port reports afterwards.
        Assert.True(_conexao.AssumirPorta(_placa.Caminho, 7));
        Assert.True(_conexao.IsConnected);
        Assert.Equal(7, _conexao.Port);
        Assert.False(_conexao.AssumirPorta(_placa.Caminho, 8)); // já tem porta viva

        _placa.Enviar("35,4,70"); // cabeça desligada: não chega
        _placa.Enviar("21,1,80");
        Esperar(() => !_observador.Quadros.IsEmpty);
        // The extra wait lets a late head frame arrive too, so the single-frame assert below is
        // meaningful.
        Thread.Sleep(100);

        var quadro = Assert.Single(_observador.Quadros);
        Assert.Equal((21, DeviceEnum.BlueBody, 80), (quadro.Value, quadro.Device, quadro.Battery));
        // Per-sensor connection flags follow the frames actually delivered.
        Assert.True(_conexao.BlueBodyIsConnected);
        Assert.False(_conexao.RedHeadIsConnected);

        _conexao.Disconnected();
        Assert.False(_conexao.IsConnected);
        // After Disconnected, a frame sent by the board must no longer reach the observer.
        _placa.Enviar("22,2,80");
        Thread.Sleep(200);
        Assert.Single(_observador.Quadros);
    }

    [Fact]
    public void AssumirPorta_CaminhoSemPlacaDevolveFalso()
    {
        // A path with no board behind it fails without changing Port from 0.
        Assert.False(_conexao.AssumirPorta(_placa.Caminho + "-sem-placa", 9));
        Assert.False(_conexao.IsConnected);
        Assert.Equal(0, _conexao.Port);
    }

    [DllImport("libc")] private static extern int posix_openpt(int flags);
    [DllImport("libc")] private static extern int grantpt(int fd);
    [DllImport("libc")] private static extern int unlockpt(int fd);
    [DllImport("libc")] private static extern IntPtr ptsname(int fd);
    [DllImport("libc")] private static extern int close(int fd);

    [Fact]
    public void AssumirPorta_DesconectarDuranteOHandshakeNaoContaComoConectada()
    {
        // A pseudo-terminal that nothing answers on: the attempt waits for the handshake.
        int mestre = posix_openpt(2 | 0x100);
        grantpt(mestre);
        unlockpt(mestre);
        try
        {
            // AssumirPorta blocks while waiting for the handshake, so it runs on the pool;
            // Disconnected from this thread 400 ms later must make it return false.
            var tentativa = Task.Run(() => _conexao.AssumirPorta(Marshal.PtrToStringAnsi(ptsname(mestre))!, 9));
            Thread.Sleep(400);
            _conexao.Disconnected();

            Assert.False(tentativa.Result);
            Assert.False(_conexao.IsConnected);
            Assert.Equal(0, _conexao.Port);
        }
        finally
        {
            // Closing in finally frees the pseudo-terminal even when an assert fails.
            close(mestre);
        }
    }

    public void Dispose()
    {
        _conexao.Detach(_observador);
        _conexao.Disconnected();
        // Back to an instance's first state: the judges' body buttons score only while no board
        // has body sensors on.
        _conexao.SetBodyEnabled(false);
        _placa.Dispose();
    }
}
