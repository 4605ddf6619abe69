/*
 * Returns a new hardware-test label set for the given language. English and Spanish map to their
 * own classes, while Portuguese and any value not listed fall back to the Portuguese class. Each
 * call creates a separate object.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsHardwareTestFactory
    {
        public static ILabelsHardwareTest Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsHardwareTestEnglish(),
            LanguageEnum.Portuguese => new LabelsHardwareTestPortuguese(),
            LanguageEnum.Spanish => new LabelsHardwareTestSpanish(),
            _ => new LabelsHardwareTestPortuguese()
        };
    }
}
