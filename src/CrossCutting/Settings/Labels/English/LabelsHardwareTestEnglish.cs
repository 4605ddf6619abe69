/*
 * English captions for the hardware test view: its title and a reset action.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsHardwareTestEnglish : ILabelsHardwareTest
    {
        public string HardwareTest => "Hardware Test";
        public string Reset => "Reset";
    }
}
