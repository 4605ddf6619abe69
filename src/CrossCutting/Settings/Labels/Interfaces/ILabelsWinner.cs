/*
 * Declares the two read-only text entries for announcing a winner.
 */
namespace CrossCutting.Settings.Labels.Interfaces
{
    public interface ILabelsWinner
    {
        string Vitory { get; }
        string Winner { get; }
    }
}
