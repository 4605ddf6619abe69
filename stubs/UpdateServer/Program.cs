// Starts the update API stand-in: dotnet run --project stubs/UpdateServer -- <port> <version> <installer file>
using UpdateServer;

if (args.Length < 3 || !int.TryParse(args[0], out int porta) || !File.Exists(args[2]))
{
    Console.Error.WriteLine("uso: UpdateServer <porta> <versao> <arquivo do instalador>");
    return 2;
}

using var servidor = new ServidorDeAtualizacao(porta, args[1], args[2]);
servidor.Iniciar();
Console.Error.WriteLine($"URL_API_ATUALIZACAO={servidor.EnderecoDaConsulta}");
await Task.Delay(Timeout.Infinite);
return 0;
