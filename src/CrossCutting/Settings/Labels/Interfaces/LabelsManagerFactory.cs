/*
 * Resolves the manager-window labels for a language. English and Spanish get their own classes,
 * and Portuguese serves its own value and any unknown value through the discard arm. Every call
 * returns a newly created object.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsManagerFactory
    {
        public static ILabelsManager Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsManagerEnglish(),
            LanguageEnum.Portuguese => new LabelsManagerPortuguese(),
            LanguageEnum.Spanish => new LabelsManagerSpanish(),
            _ => new LabelsManagerPortuguese()
        };
    }
}
