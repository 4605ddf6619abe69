/*
 * Maps a LanguageEnum value to a new finish-round label set. English and Spanish get their own
 * classes, and Portuguese covers both its own value and any unlisted value, such as an integer
 * cast to the enum. Each call allocates a fresh instance.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsFinishRoundFactory
    {
        public static ILabelsFinishRound Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsFinishRoundEnglish(),
            LanguageEnum.Portuguese => new LabelsFinishRoundPortuguese(),
            LanguageEnum.Spanish => new LabelsFinishRoundSpanish(),
            _ => new LabelsFinishRoundPortuguese()
        };
    }
}
