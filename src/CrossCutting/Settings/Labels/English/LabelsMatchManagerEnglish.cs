/*
 * English strings for configuring a match and managing its fight list. They include rule and
 * athlete fields, list actions, confirmation and result messages, and the match history view. All
 * properties are stateless constant getters. Several are composite format strings with numbered
 * placeholders, so each must keep as many placeholders as the arguments passed with it.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsMatchManagerEnglish : ILabelsMatchManager
    {
        public string Rounds => "Rounds";
        public string RoundTime => "Round Time";
        public string KyeShiTime => "Kye-Shi Time";
        public string RestTime => "Rest Time";
        public string GoldenRoundTime => "Golden Round";
        public string DifferentialScore => "Differential Score";
        public string MaxGamJeom => "Max Gam-Jeom";
        public string VictoryBy => "Victory By";
        public string BodyLevel => "Body Level";
        public string HeadLevel => "Head Level";
        public string BlueAthlete => "Blue Atlhete";
        public string RedAthlete => "Red Atlhete";
        public string Blue => "Blue";
        public string Red => "Red";
        public string Save => "Save";

        /// <summary>
        /// lblMatchNumber keeps its lowercase prefix because an implementing member must match the
        /// interface name exactly. Renaming it here alone stops the class from compiling.
        /// </summary>
        public string lblMatchNumber => "Match Number";
        public string ManageFights => "Manage Fights";
        public string SelectFight => "Select Fight";
        public string NewFight => "New Fight";
        public string Edit => "Edit";
        public string Delete => "Delete";
        public string Cancel => "Cancel";
        public string Select => "Select";
        public string BlueSigla => "Blue Abbreviation";
        public string RedSigla => "Red Abbreviation";
        public string FightNumber => "Number";
        public string AddRow => "Add Row";
        public string ReorderByFightNumber => "Reorder by No.";

        public string FightManagerTitle => "Manage Fights";
        public string FightSelectorTitle => "Select Fight";
        public string FillRequiredFields => "Fill in all required fields.";
        public string SelectFightToEdit => "Select a fight to edit.";
        public string SelectFightToDelete => "Select a fight to delete.";
        public string ConfirmDelete => "Are you sure you want to delete this fight?";
        public string FightDeletedSuccess => "Fight deleted successfully!";
        public string FightSavedSuccess => "Fight saved successfully!";
        public string SelectOneFight => "Select a fight.";
        /// <summary>
        /// The three Error texts each take one argument at {0}. Under string.Format, a literal
        /// brace added to the text must be doubled, or formatting throws a FormatException.
        /// </summary>
        public string ErrorLoadingFights => "Error loading fights: {0}";
        public string ErrorSavingFight => "Error saving fight: {0}";
        public string ErrorDeletingFight => "Error deleting fight: {0}";

        /// <summary>
        /// ClearAll begins with an emoji outside the Basic Multilingual Plane. The emoji takes two
        /// chars as a surrogate pair, so the string's Length exceeds its visible character count.
        /// </summary>
        public string ClearAll => "🧹 Clear All";
        public string ConfirmClearAll => "Are you sure you want to delete all fights? This action cannot be undone.";
        public string AllFightsClearedSuccess => "All fights cleared successfully!";
        public string ErrorClearingFights => "Error clearing fights: {0}";

        public string MatchLog => "History";
        public string ViewMatchLog => "View match history";
        public string NoMatchLogForFight => "This fight has no recorded history yet.";
        public string ErrorLoadingMatchLog => "Could not load the match history: {0}";
        /// <summary>
        /// MatchLogHeader needs three arguments. For example, string.Format with 7, "A" and "B"
        /// gives "Fight 7 — A x B". Passing fewer than three makes string.Format throw a
        /// FormatException.
        /// </summary>
        public string MatchLogHeader => "Fight {0} — {1} x {2}";
        /// <summary>
        /// DatabaseBackupCreated takes one argument at {0}. Its wording describes it as the
        /// location where the unreadable database was preserved.
        /// </summary>
        public string DatabaseBackupCreated => "The previous database could not be read and was preserved at: {0}";
    }
}
