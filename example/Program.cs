// Plays a points bout from receiver frame lines (value,device,battery) read on standard input.
using System.Windows.Threading;
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Rules;
using Service;

var regras = GlobalRules.GetInstance();
var placa = SerialConnection.GetInstance(0);
placa.SetBodyEnabled(true);
placa.SetHeadEnabled(true);

MatchServiceBase.LogAdicionado += log =>
    Console.WriteLine($"R{log.Round} {log.RoundTime:m:ss}  {log.EventoTexto} {log.GolpeTexto} {log.AtletaTexto} {log.OrigemTexto}  {log.Scoreboard}");

var partida = new CurrentMatch(regras.GeneralConfiguration);
using var servico = new MatchByPointsService(partida, false);
servico.Run();

var analisador = new AnalisadorDeQuadroSerial();
string? linha;
while ((linha = Console.In.ReadLine()) != null)
{
    // ReadLine strips the line end, and the analyser yields a reading only once a line end
    // arrives, so the newline is put back.
    foreach (var leitura in analisador.Analisar(linha + "\n"))
    {
        // Handshake readings carry no frame, so only frame readings reach the board.
        if (leitura.Quadro != null)
            placa.Notify(leitura.Quadro);
    }
    // Work queued on this thread's dispatcher runs only inside RunFor, so each input line is
    // followed by 100 ms of that work.
    Dispatcher.RunFor(TimeSpan.FromMilliseconds(100));
}

var decisao = AvaliadorDeDesempate.Decidir(partida);
// MatchLog's display texts give the winner and motive in the current language.
var resultado = new MatchLog { Athlete = decisao.Vencedor, MotivoVitoria = decisao.Motivo };
Console.WriteLine($"RED {partida.TotalRedPoints} x {partida.TotalBluePoints} BLUE");
// An empty athlete text prints as a dash so the line always has two fields.
Console.WriteLine($"{(resultado.AtletaTexto is "" ? "-" : resultado.AtletaTexto)} {resultado.MotivoVitoriaTexto}");
