/*
 * Declares the two read-only text entries for a hardware test screen.
 */
namespace CrossCutting.Settings.Labels.Interfaces
{
    public interface ILabelsHardwareTest
    {
        string HardwareTest { get; }
        string Reset { get; }
    }
}
