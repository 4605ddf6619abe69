/*
 * Selects the victory-reason labels by language. English and Spanish map to their own classes, and
 * Portuguese covers its own value plus anything unlisted, such as an out-of-range integer cast to
 * LanguageEnum. Each call yields a new object.
 */
using CrossCutting.Settings.Labels.English;
using CrossCutting.Settings.Labels.Portuguese;
using CrossCutting.Settings.Labels.Spanish;

namespace CrossCutting.Settings.Labels.Interfaces
{
    public class LabelsMotivoVitoriaFactory
    {
        public static ILabelsMotivoVitoria Get(LanguageEnum language) => language switch
        {
            LanguageEnum.English => new LabelsMotivoVitoriaEnglish(),
            LanguageEnum.Portuguese => new LabelsMotivoVitoriaPortuguese(),
            LanguageEnum.Spanish => new LabelsMotivoVitoriaSpanish(),
            _ => new LabelsMotivoVitoriaPortuguese()
        };
    }
}
