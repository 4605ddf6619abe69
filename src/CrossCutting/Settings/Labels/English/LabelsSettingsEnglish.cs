/*
 * Supplies fixed English strings for the ILabelsSettings interface through getter-only properties.
 * Nothing is stored or computed, so each property returns the same literal on every call. The
 * members fall into groups: general settings and scoring rules, update checking with its dialog
 * and messages, sensor status, the serial connection tab, receiver discovery and joystick setup.
 * Any other class implementing the same interface can stand in for this one wherever the interface
 * type is used.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsSettingsEnglish : ILabelsSettings
    {
        /// <summary>
        /// These are expression-bodied properties with no setter, so their texts cannot be changed
        /// at run time through this class.
        /// </summary>
        public string NetworkConfig { get => "Network Config"; }
        public string Connect { get => "connect"; }
        public string Port { get => "Port"; }
        public string BodySensors { get => "Body Sensors"; }
        public string HeadSensors { get => "Head Sensors"; }
        public string Head { get => "Head"; }
        public string Body { get => "Body"; }
        public string OldVersion { get => "Old Version"; }
        public string Rules { get => "Rules"; }
        /// <summary>
        /// These five labels name the scoring settings: the point values for body, head and punch
        /// hits, and the extra technique points for body and head.
        /// </summary>
        public string BodyPoints { get => "Body Points"; }
        public string BodyTechPoints { get => "Body Tech. Points"; }
        public string HeadPoints { get => "Head Points"; }
        public string HeadTechPoints { get => "Head Tech. Points"; }
        public string PunchPoints { get => "Punch Points"; }
        public string Language { get => "Language"; }
        /// <summary>
        /// Language names are given in English in this class.
        /// </summary>
        public string Portuguese { get => "Portuguese"; }
        public string English { get => "English"; }
        public string Spanish { get => "Spanish"; }
        public string Save { get => "Save"; }
        public string Close { get => "Close"; }
        public string SaveSuccessfully { get => "Save Successfully"; }
        /// <summary>
        /// The button captions are separate members from Head and Body above, so each language can
        /// word them differently.
        /// </summary>
        public string ButtonPunch { get => "Punch"; }
        public string ButtonBody { get => "Body"; }
        public string ButtonTech { get => "Tech"; }

        // Update
        public string CheckUpdate { get => "Check Update"; }
        /// <summary>
        /// Texts ending in "..." describe an operation still in progress, such as checking or
        /// downloading.
        /// </summary>
        public string Checking { get => "Checking..."; }
        public string UpdateAvailable { get => "Update Available"; }
        public string NoUpdateAvailable { get => "No Update Available"; }
        public string DownloadingUpdate { get => "Downloading Update..."; }
        public string UpdateError { get => "Update Error"; }

        // Update (diálogo)
        public string UpdateCurrentVersion { get => "Current version"; }
        /// <summary>
        /// These are the update dialog captions: version, release date and size, a separate text
        /// for an unknown size, and the button texts.
        /// </summary>
        public string UpdateNewVersion { get => "New version"; }
        public string UpdateReleaseDate { get => "Release date"; }
        public string UpdateSize { get => "Size"; }
        public string UpdateSizeUnknown { get => "Size not available"; }
        public string UpdateNow { get => "Update now"; }
        public string UpdateLater { get => "Later"; }
        public string UpdateCancel { get => "Cancel"; }
        public string UpdateTryAgain { get => "Try again"; }
        public string UpdateInstallAndRestart { get => "Install and restart"; }

        // Update (mensagens)
        public string UpdateDownloadCompleted { get => "Download completed"; }
        /// <summary>
        /// Several messages name a likely cause and what the user can check, such as the internet
        /// connection or free disk space.
        /// </summary>
        public string UpdateCanceled { get => "Update canceled"; }
        public string UpdatePreparingInstaller { get => "Opening the installer..."; }
        public string UpdateYouHaveLatestVersion { get => "You already have the latest version"; }
        public string UpdateConnectionError { get => "Could not connect to the update server. Check the internet connection."; }
        public string UpdateDiskError { get => "Could not write the file. Check the available disk space."; }
        public string UpdateInstallerError { get => "Could not open the installer."; }
        public string UpdateDownloadUrlMissing { get => "Download address not available."; }
        /// <summary>
        /// This text tells the user that updating has to wait until the running match ends.
        /// </summary>
        public string UpdateBlockedMatchRunning { get => "Cannot update while a match is running. Finish the match and try again."; }
        public string UpdateCheckFailed { get => "Could not check for updates."; }

        // Monitor de sensores
        public string Sensor { get => "Sensor"; }
        /// <summary>
        /// Connected and Disconnected are the two status words that go with the Connection Status
        /// heading.
        /// </summary>
        public string ConnectionStatus { get => "Connection Status"; }
        public string Connected { get => "Connected"; }
        public string Disconnected { get => "Disconnected"; }
        public string SensorStatus { get => "Sensor Status"; }

        // Aba Sensores
        public string SerialConnection { get => "SERIAL CONNECTION"; }
        /// <summary>
        /// Headings in this group are written in capitals in the literal itself, so no case
        /// conversion is needed to show them that way.
        /// </summary>
        public string Sensors { get => "SENSORS"; }
        public string ComPort { get => "COM Port"; }
        public string Disconnect { get => "DISCONNECT"; }
        /// <summary>
        /// This is only the caption for the number of judges needed to confirm; the number itself
        /// is not part of the text.
        /// </summary>
        public string JudgeCount { get => "Number of Judges to Confirm"; }

        // Descoberta de receptores
        public string SearchingReceivers { get => "Searching for receivers..."; }
        /// <summary>
        /// Singular and plural are separate members. ReceiverFound is fixed text for one receiver,
        /// while ReceiversFound holds a {0} placeholder, so string.Format(ReceiversFound, 3) gives
        /// "3 receivers found".
        /// </summary>
        public string ReceiverFound { get => "1 receiver found"; }
        public string ReceiversFound { get => "{0} receivers found"; }
        /// <summary>
        /// Both texts describe an empty search result. This one suggests checking power and
        /// cabling; the next covers a machine with no serial port at all.
        /// </summary>
        public string NoReceiverFound { get => "No receiver found. Check that they are powered on and connected to the computer."; }
        public string NoSerialPortFound { get => "No serial port found on this machine."; }

        // Configuração de joystick
        public string JoystickConfig { get => "JOYSTICK CONFIGURATION"; }
        /// <summary>
        /// The hint describes the capture steps, and JoystickWaiting is the matching text for the
        /// waiting state.
        /// </summary>
        public string JoystickHint { get => "Click Capture and press the judge's controller button."; }
        public string JoystickCapture { get => "Capture"; }
        public string JoystickClear { get => "Clear"; }
        public string JoystickWaiting { get => "Waiting for button..."; }
        public string JoystickNotDetected { get => "No controller detected"; }
        public string JoystickJudge { get => "Judge"; }
        /// <summary>
        /// The athlete colours are single words that label the blue and red sides.
        /// </summary>
        public string AthleteBlue { get => "Blue"; }
        public string AthleteRed { get => "Red"; }
    }
}
