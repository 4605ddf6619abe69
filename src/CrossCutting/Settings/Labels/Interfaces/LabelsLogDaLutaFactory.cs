/*
 * Chooses the match-log label set by language through a switch expression. The discard arm sends
 * any unlisted LanguageEnum value to Portuguese, so Get never fails on an unknown language. Each
 * call allocates a new instance.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsLogDaLutaFactory
    {
        public static ILabelsLogDaLuta Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsLogDaLutaEnglish(),
            LanguageEnum.Portuguese => new LabelsLogDaLutaPortuguese(),
            LanguageEnum.Spanish => new LabelsLogDaLutaSpanish(),
            _ => new LabelsLogDaLutaPortuguese()
        };
    }
}
