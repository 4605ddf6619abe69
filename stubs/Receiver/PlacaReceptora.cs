// Stand-in for the receiver board, a device on a serial port: it opens a pseudo-terminal pair
// (Linux), answers each "v" line from the port with the handshake line holding v1s10n, and writes
// the frame lines it is given (value,device,battery) to the port.
using System.Runtime.InteropServices;
using System.Text;

namespace Receiver;

public sealed class PlacaReceptora : IDisposable
{
    private const int O_RDWR = 2;
    private const int O_NOCTTY = 0x100;
    public const string LinhaDeHandshake = "placa v1s10n";

    [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int open(string caminho, int flags);
    [DllImport("libc", SetLastError = true)] private static extern nint read(int fd, byte[] buffer, nint tamanho);
    [DllImport("libc", SetLastError = true)] private static extern nint write(int fd, byte[] buffer, nint tamanho);
    [DllImport("libc")] private static extern int close(int fd);

    private readonly int _mestre;
    private readonly int _escravo;
    private volatile bool _aberta = true;

    public PlacaReceptora()
    {
        _mestre = posix_openpt(O_RDWR | O_NOCTTY);
        if (_mestre < 0 || grantpt(_mestre) != 0 || unlockpt(_mestre) != 0)
            throw new IOException($"pseudo-terminal indisponivel ({Marshal.GetLastWin32Error()})");
        Caminho = Marshal.PtrToStringAnsi(ptsname(_mestre))!;
        // Holding the port's own side open keeps the pair alive while the program under test
        // opens and closes it.
        _escravo = open(Caminho, O_RDWR | O_NOCTTY);
        new Thread(Ler) { IsBackground = true }.Start();
    }

    /// <summary>The port's path, for SerialPort.</summary>
    public string Caminho { get; }

    /// <summary>Sends one line, a frame such as "21,1,80", to the port.</summary>
    public void Enviar(string linha)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(linha + "\n");
        write(_mestre, bytes, bytes.Length);
    }

    private void Ler()
    {
        var buffer = new byte[256];
        var linha = new StringBuilder();
        while (_aberta)
        {
            nint lidos = read(_mestre, buffer, buffer.Length);
            if (lidos <= 0)
            {
                Thread.Sleep(20);
                continue;
            }

            foreach (char c in Encoding.ASCII.GetString(buffer, 0, (int)lidos))
            {
                if (c != '\n' && c != '\r')
                {
                    linha.Append(c);
                    continue;
                }

                if (linha.ToString().Trim() == "v")
                    Enviar(LinhaDeHandshake);
                linha.Clear();
            }
        }
    }

    public void Dispose()
    {
        _aberta = false;
        close(_escravo);
        close(_mestre);
    }
}
