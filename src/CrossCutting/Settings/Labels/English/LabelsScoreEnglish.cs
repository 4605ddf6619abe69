/*
 * English status texts for the score display: timeout, rest, not initialized and finished states,
 * each returned by a constant getter.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsScoreEnglish : ILabelsScore
    {
        public string Timeout => "Timeout";
        public string RestTime => "Rest Time";
        public string NotInitialized => "Not Initialized";
        public string Finished => "Finished Match";
    }
}
