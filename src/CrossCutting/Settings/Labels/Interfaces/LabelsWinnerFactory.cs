/*
 * Chooses the winner labels for a language. Any value other than the listed arms falls back to the
 * Portuguese class shown below. Each call returns a newly created instance of a stateless class.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsWinnerFactory
    {
        public static ILabelsWinner Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsWinnerEnglish(),
            LanguageEnum.Portuguese => new LabelsWinnerPortuguese(),
            LanguageEnum.Spanish => new LabelsWinnerSpanish(),
            _ => new LabelsWinnerPortuguese()
        };
    }
}
