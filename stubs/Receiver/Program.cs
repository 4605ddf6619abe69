// Starts the receiver board stand-in: prints the port's path, then sends each line of standard
// input (a frame value,device,battery) to the port until input ends.
using Receiver;

using var placa = new PlacaReceptora();
Console.WriteLine(placa.Caminho);
string? linha;
while ((linha = Console.ReadLine()) != null)
    placa.Enviar(linha);
