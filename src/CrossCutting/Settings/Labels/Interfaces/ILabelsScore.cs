/*
 * Declares the read-only text for match states shown beside the score.
 */
namespace CrossCutting.Settings.Labels.Interfaces
{
    public interface ILabelsScore
    {
        string Timeout { get; }
        string RestTime { get; }
        string NotInitialized { get; }
        string Finished { get; }
    }
}
