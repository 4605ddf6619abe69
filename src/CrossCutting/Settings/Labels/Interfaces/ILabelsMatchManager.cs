/*
 * Declares the read-only text entries for configuring and managing fights. These cover captions
 * for the match settings, athlete captions and actions on the fight list. They also cover the
 * prompts and the success and error messages for loading, saving, deleting, clearing and viewing a
 * fight's match log.
 */
namespace CrossCutting.Settings.Labels.Interfaces
{
    public interface ILabelsMatchManager
    {
        /// <summary>
        /// The captions from Rounds through HeadLevel name the settings held in MatchConfiguration,
        /// such as RoundTime, DifferentialScore, MaxGamJeom and VictoryCriteria.
        /// </summary>
        string Rounds { get; }
        string RoundTime { get; }
        string KyeShiTime { get; }
        string RestTime { get; }
        string GoldenRoundTime { get; }
        string DifferentialScore { get; }
        string MaxGamJeom { get; }
        string VictoryBy { get; }
        string BodyLevel { get; }
        string HeadLevel { get; }
        string BlueAthlete { get; }
        string RedAthlete { get; }
        string Blue { get; }
        string Red { get; }
        string Save { get; }
        /// <summary>
        /// lblMatchNumber keeps its lower-case prefix, and every implementation must use exactly
        /// that member name.
        /// </summary>
        string lblMatchNumber { get; }
        string ManageFights { get; }
        string SelectFight { get; }
        string NewFight { get; }
        string Edit { get; }
        string Delete { get; }
        string Cancel { get; }
        string Select { get; }
        string BlueSigla { get; }
        string RedSigla { get; }
        string FightNumber { get; }
        string AddRow { get; }
        string ReorderByFightNumber { get; }
        string FightManagerTitle { get; }
        string FightSelectorTitle { get; }
        /// <summary>
        /// From here on, the entries pair each fight operation with its prompt, its success text
        /// and its error text.
        /// </summary>
        string FillRequiredFields { get; }
        string SelectFightToEdit { get; }
        string SelectFightToDelete { get; }
        string ConfirmDelete { get; }
        string FightDeletedSuccess { get; }
        string FightSavedSuccess { get; }
        string SelectOneFight { get; }
        string ErrorLoadingFights { get; }
        string ErrorSavingFight { get; }
        string ErrorDeletingFight { get; }
        string ClearAll { get; }
        string ConfirmClearAll { get; }
        string AllFightsClearedSuccess { get; }
        string ErrorClearingFights { get; }
        string MatchLog { get; }
        string ViewMatchLog { get; }
        string NoMatchLogForFight { get; }
        string ErrorLoadingMatchLog { get; }
        string MatchLogHeader { get; }
        string DatabaseBackupCreated { get; }
    }
}
