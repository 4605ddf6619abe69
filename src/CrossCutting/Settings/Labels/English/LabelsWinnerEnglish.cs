/*
 * Supplies fixed English strings for ILabelsWinner: the Vitory text and an upper-case WINNER
 * caption.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsWinnerEnglish : ILabelsWinner
    {
        public string Vitory { get => "Vitory"; }
        public string Winner { get => "WINNER"; }
    }
}
