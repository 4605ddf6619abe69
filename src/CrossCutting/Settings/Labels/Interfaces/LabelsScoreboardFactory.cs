/*
 * Returns the scoreboard label set for a language. English and Spanish map to their own classes,
 * while Portuguese serves its own value and any unlisted one through the discard arm. Each call
 * creates a new instance.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsScoreboardFactory
    {
        public static ILabelsScoreboard Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsScoreboardEnglish(),
            LanguageEnum.Portuguese => new LabelsScoreboardPortuguese(),
            LanguageEnum.Spanish => new LabelsScoreboardSpanish(),
            _ => new LabelsScoreboardPortuguese()
        };
    }
}
