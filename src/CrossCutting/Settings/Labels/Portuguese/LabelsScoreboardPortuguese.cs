/*
 * Portuguese scoreboard captions for ILabelsScoreboard. The colour names are in capitals, and the
 * technical variants add a plus sign to the base word.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese;

public class LabelsScoreboardPortuguese : ILabelsScoreboard
{
    public string Blue => "AZUL";
    public string Red => "VERMELHO";
    public string Head => "Cabeça";
    public string HeadTech => "Cabeça +";
    public string Body => "Tronco";
    public string BodyTech => "Tronco +";
    public string Punch => "Soco";
    public string Apply => "APLICAR";
}
