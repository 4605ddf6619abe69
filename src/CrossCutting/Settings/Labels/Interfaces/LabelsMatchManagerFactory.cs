/*
 * Returns the match-manager label set matching the language. Portuguese is also the result for any
 * LanguageEnum value outside the three listed arms. Each call builds a new instance, which callers
 * may keep and reuse since the class holds no state.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsMatchManagerFactory
    {
        public static ILabelsMatchManager Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsMatchManagerEnglish(),
            LanguageEnum.Portuguese => new LabelsMatchManagerPortuguese(),
            LanguageEnum.Spanish => new LabelsMatchManagerSpanish(),
            _ => new LabelsMatchManagerPortuguese()
        };
    }
}
