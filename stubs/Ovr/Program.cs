// Starts the overlay panel stand-in: dotnet run --project stubs/Ovr -- <port> <fight.json>
using Ovr;

if (args.Length < 2 || !int.TryParse(args[0], out int porta))
{
    Console.Error.WriteLine("uso: Ovr <porta> <luta.json>");
    return 2;
}

using var servidor = new ServidorOvr(porta, args[1]);
servidor.Iniciar();
Console.Error.WriteLine($"OVR stand-in em ws://127.0.0.1:{porta}/tlp1");
await Task.Delay(Timeout.Infinite);
return 0;
