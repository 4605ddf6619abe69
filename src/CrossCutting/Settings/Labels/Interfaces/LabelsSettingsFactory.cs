/*
 * Resolves the settings-window labels by language. English and Spanish get their own classes, and
 * the Portuguese class below is returned for Portuguese and for any LanguageEnum value not listed.
 * Each call allocates a new object.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsSettingsFactory
    {
        public static ILabelsSettings Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsSettingsEnglish(),
            LanguageEnum.Portuguese => new LabelsSettingsPortuguese(),
            LanguageEnum.Spanish => new LabelsSettingsSpanish(),
            _ => new LabelsSettingsPortuguese()
        };
    }
}
