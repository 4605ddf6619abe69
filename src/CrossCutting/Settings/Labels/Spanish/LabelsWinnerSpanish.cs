/*
 * Spanish winner captions, each a constant literal behind ILabelsWinner.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsWinnerSpanish : ILabelsWinner
{
    public string Vitory => "Victoria";
    public string Winner => "GANADOR";
}
