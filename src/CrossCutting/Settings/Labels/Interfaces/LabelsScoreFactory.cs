/*
 * Maps a language to the score-display labels. Portuguese is both its own case and the fallback
 * when the value matches no listed arm. Every call allocates a new stateless object, so caching
 * the result changes nothing visible.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsScoreFactory
    {
        public static ILabelsScore Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsScoreEnglish(),
            LanguageEnum.Portuguese => new LabelsScorePortuguese(),
            LanguageEnum.Spanish => new LabelsScoreSpanish(),
            _ => new LabelsScorePortuguese()
        };
    }
}
