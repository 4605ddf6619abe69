/*
 * Picks the event-log label set for a language through a switch expression. English and Spanish
 * have dedicated arms, and Portuguese answers both its own arm and the fallback for any other
 * value. A fresh instance is created per call.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsRegistroDeEventosFactory
    {
        public static ILabelsRegistroDeEventos Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsRegistroDeEventosEnglish(),
            LanguageEnum.Portuguese => new LabelsRegistroDeEventosPortuguese(),
            LanguageEnum.Spanish => new LabelsRegistroDeEventosSpanish(),
            _ => new LabelsRegistroDeEventosPortuguese()
        };
    }
}
