/*
 * Portuguese victory and winner captions, both constant getters, with the winner text in
 * uppercase.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsWinnerPortuguese: ILabelsWinner
    {
        public string Vitory { get => "Vitória"; }
        public string Winner { get => "VENCEDOR";  }
    }
}
