using System.Net;
using System.Net.Sockets;

namespace Tests;

internal static class PortaLivre
{
    /// <summary>A loopback port that nothing listens on right now.</summary>
    public static int Obter()
    {
        var livre = new TcpListener(IPAddress.Loopback, 0);
        livre.Start();
        int porta = ((IPEndPoint)livre.LocalEndpoint).Port;
        livre.Stop();
        return porta;
    }
}
