/*
 * Scores a match round by round. Each round is decided through the tiebreak evaluator with referee
 * confirmation, and the match goes to the first athlete who wins a majority of the configured
 * rounds. VerifyEndRound always publishes the current leader. Outside scoreboard mode, it then
 * ends the match on the gam-jeom limit or on the point differential. Each round win is recorded,
 * and the match either finishes or moves on to the rest period.
 */
using Domain.Entities;
using Domain.Enums;

namespace Service
{
    public class MatchByRoundsService : MatchServiceBase
    {
        public MatchByRoundsService(CurrentMatch currentMatch, bool isScoreboard) :
            base(currentMatch, isScoreboard)           
        {
        }

        /// <summary>
        /// Lê o vencedor apurado para mostrar no placar, sem declarar nada.
        /// </summary>
        private (AthleteWinnerEnum? Winner, MotivoVitoriaEnum Motivo) GetWinning()
        {
            // Returns the evaluator's leader, which can be null, together with the reason.
            return Domain.Rules.AvaliadorDeDesempate.Avaliar(_currentMatch);
        }

        /// <summary>
        /// When the decision is not confirmed, the match goes to the rest period instead of
        /// declaring a winner.
        /// </summary>
        protected override void WinnerRound()
        {
            // Sem vencedor confirmado pela arbitragem, segue para o intervalo.
            if (!ConfirmarVencedorComArbitro(Domain.Rules.AvaliadorDeDesempate.Decidir(_currentMatch)))
            {
                RestTime();
            }
        }

        /// <summary>
        /// Takes no action when a round ends.
        /// </summary>
        protected override void EndRound()
        {
            
        }

        public override void VerifyEndRound()
        {
            // A null leader is stored as the enum's default value.
            var winning = GetWinning();

            // Notifica a UI com as informacoes do vencedor para aparecer na interface
            _currentMatch.AthleteWinning = winning.Winner ?? default;
            _currentMatch.OnPropertyChanged("Winning");

            // The leader is published first, so a scoreboard instance still shows it.
            if (_isScoreboard)
            {
                return;
            }

            var redGJ = _currentMatch.RedGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;
            var blueGJ = _currentMatch.BlueGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;

            // The gam-jeom limit is checked before the point differential.
            if (DeclararVencedorSePossivel(redGJ, blueGJ, MotivoVitoriaEnum.GamJeomMaximo))
            {
                return;
            }

            // With DifferentialScore 12, a score of blue 20 and red 7 gives a gap of 13, so blue
            // wins.
            var blueVenceuPorDiferenca = _currentMatch.TotalBluePoints - _currentMatch.TotalRedPoints
                                         >= _currentMatch.MatchConfiguration.DifferentialScore;
            var redVenceuPorDiferenca = _currentMatch.TotalRedPoints - _currentMatch.TotalBluePoints
                                        >= _currentMatch.MatchConfiguration.DifferentialScore;

            // Last check, so its result is not needed.
            DeclararVencedorSePossivel(blueVenceuPorDiferenca, redVenceuPorDiferenca, MotivoVitoriaEnum.DiferencaDePontos);
        }

        // Athlete Blue
        public override void DeclareBlueWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.NaoInformado)
        {
            AddMatchLog(LogHistoryEnum.RoundWinner, athlete: AthleteWinnerEnum.Blue, motivo: motivo);
            _currentMatch.BlueRoundsWinList.Add(_currentMatch.CurrentRound);
            // A majority of the configured rounds: 3 rounds gives 2, and 4 rounds gives 3.
            var roundsToWin = _currentMatch.MatchConfiguration.Rounds / 2 + 1;
            // Compared after the current round has been added to the list.
            if (_currentMatch.BlueRoundsWin >= roundsToWin)
            {
                AddMatchLog(LogHistoryEnum.MatchWinner, athlete: AthleteWinnerEnum.Blue, motivo: MotivoVitoriaEnum.RoundsVencidos);
                SetWinner(AthleteWinnerEnum.Blue);
                _timer.Stop();
            }
            else
            {
                // If there is no majority yet, the next step is the rest period.
                RestTime();
            }
            // Both branches notify.
            _currentMatch.OnPropertyChanged("Status");
            _currentMatch.OnPropertyChanged("BlueRoundsWin");
        }

        // Athlete Red
        public override void DeclareRedWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.NaoInformado)
        {
            AddMatchLog(LogHistoryEnum.RoundWinner, athlete: AthleteWinnerEnum.Red, motivo: motivo);
            _currentMatch.RedRoundsWinList.Add(_currentMatch.CurrentRound);
            // Same majority rule as for blue.
            var roundsToWin = _currentMatch.MatchConfiguration.Rounds / 2 + 1;
            if (_currentMatch.RedRoundsWin >= roundsToWin)
            {
                AddMatchLog(LogHistoryEnum.MatchWinner, athlete: AthleteWinnerEnum.Red, motivo: MotivoVitoriaEnum.RoundsVencidos);
                SetWinner(AthleteWinnerEnum.Red);
                _timer.Stop();
            }
            else
            {
                RestTime();
            }
            _currentMatch.OnPropertyChanged("Status");
            _currentMatch.OnPropertyChanged("RedRoundsWin");
        }
    }
}
