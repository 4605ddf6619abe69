/*
 * Spanish scoreboard captions for ILabelsScoreboard. The colour names are in capitals, and the
 * technical variants append a plus sign to the base word.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsScoreboardSpanish : ILabelsScoreboard
{
    public string Blue => "AZUL";
    public string Red => "ROJO";
    public string Head => "Cabeza";
    public string HeadTech => "Cabeza +";
    public string Body => "Cuerpo";
    public string BodyTech => "Cuerpo +";
    public string Punch => "Puño";
    public string Apply => "APLICAR";
    
}
