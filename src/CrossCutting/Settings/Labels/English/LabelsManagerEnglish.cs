/*
 * English labels for the main match-manager window: match controls, menu entries, gam-jeom add and
 * remove prompts, and hardware and configuration status texts. Every member is a constant getter
 * with no state behind it.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsManagerEnglish : ILabelsManager
    {
        public string StartRound => "Start Round";
        public string Pause => "Pause / Continue";
        public string Timeout => "Timeout";
        public string KyeShi => "Kye-Shi";     
        public string MatchLog => "Match Log";
        public string Scoreboard => "Scoreboard";
        public string EndMatch => "End Match";
        public string ExternalScreenOn => "External Screen - ON";
        public string ExternalScreenOff => "External Screen - OFF";
        public string MatchManager => "Match Manager";
        public string HardwareTest => "Hardware Test";
        public string Configuration => "Configuration";
        public string Potencia => "Power";
        public string CheckUpdates => "Updates";
        /// <summary>
        /// Confirm, the four gam-jeom prompts and Exit are phrased as yes/no questions ending in a
        /// question mark. Other wording would not read as a prompt for confirmation.
        /// </summary>
        public string Confirm => "Confirm?";
        public string AddRedGamJeom => "Add Red Gam-Jeom?";
        public string AddBlueGamJeom => "Add Blue Gam-Jeom?";
        public string RemoveRedGamJeom => "Remove Red Gam-Jeom?";
        public string RemoveBlueGamJeom => "Remove Blue Gam-Jeom?";
        public string NotConnected => "Not Connected";
        public string NotConfigured => "Not Configured";
        public string Connected => "Hardware Connected";
        public string Configured => "Match Configured";
        public string Exit => "Do you really want to exit?";
    }
}
