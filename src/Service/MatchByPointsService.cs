using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Service
{
    /// <summary>
    /// Points bout. It is decided by the penalty limit, the point gap in the late rounds, tie-break
    /// criteria once time runs out, and finally a golden round.
    /// </summary>
    public class MatchByPointsService : MatchServiceBase
    {
        private const int PontosGoldenRoundPadrao = 2;

        public MatchByPointsService(CurrentMatch currentMatch, bool isScoreboard) :
            base(currentMatch, isScoreboard)
        {
        }

        /// <summary>
        /// Atalho lido várias vezes para decisões de fim de round.
        /// </summary>
        private bool EstaNoRoundDecisivo =>
            _currentMatch.IsGoldenRound
            || !(_currentMatch.CurrentRound < _currentMatch.MatchConfiguration.Rounds);

        /// <summary>Indica se o cronômetro do round zerou.</summary>
        private bool TempoZerado =>
            _currentMatch.CurrentTime.Minute == 0
            && _currentMatch.CurrentTime.Second == 0;

        /// <summary>
        /// Pontos exigidos para encerrar o Golden Round, lidos da configuração da luta com
        /// <see cref="PontosGoldenRoundPadrao"/> como garantia para registros antigos.
        /// </summary>
        private int PontosParaEncerrarGoldenRound =>
            _currentMatch.MatchConfiguration.PontosGoldenRound > 0
                ? _currentMatch.MatchConfiguration.PontosGoldenRound
                : PontosGoldenRoundPadrao;
        protected override void WinnerRound()
        {
            // Zerar o timer todo para proximo round
            _currentMatch.CurrentTime = _currentMatch.CurrentTime.AddMinutes(-_currentMatch.CurrentTime.Minute);
            _currentMatch.CurrentTime = _currentMatch.CurrentTime.AddSeconds(-_currentMatch.CurrentTime.Second);

            VerifyEndRound();

            // If the check above paused or finished the match, nothing more happens here: no
            // golden round and no rest period.
            if (_currentMatch.MatchStatus == MatchStatusEnum.Paused || _currentMatch.IsFinished)
            {
                return;
            }

            // A golden round has no following round, so there is nothing to start or rest for.
            if (_currentMatch.IsGoldenRound)
            {
                return;
            }

            // Se for o ultimo round e nao houver um vencedor, inicia o Golden Round
            if (_currentMatch.CurrentRound >= _currentMatch.MatchConfiguration.Rounds)
            {
                IniciarGoldenRound();
            }
            
            RestTime();
        }

        /// <summary>
        /// Confirma com a arbitragem a decisão do round decisivo, avisando a interface
        /// quando não há critério que desempate.
        /// </summary>
        private void ConfirmarDecisaoDoRoundDecisivo(DecisaoDeDesempate decisao)
        {
            if (decisao.EhEmpateTotal)
            {
                _currentMatch.OnPropertyChanged("Tie");
            }

            ConfirmarVencedorComArbitro(decisao);
        }

        /// <summary>
        /// Inicia o Golden Round: zera placar, HITs e gam-jeom, mantendo a timeline.
        /// </summary>
        private void IniciarGoldenRound()
        {
            // The score, HITs and gam-jeom are reset, but the log and timeline are kept. The
            // notifications make the UI show zero totals and the golden-point state.
            _currentMatch.IsGoldenRound = true;
            _currentMatch.BlueHits.Clear();
            _currentMatch.RedHits.Clear();
            _currentMatch.BluePoints = 0;
            _currentMatch.RedPoints = 0;
            _currentMatch.BlueGamJeom = 0;
            _currentMatch.RedGamJeom = 0;

            _currentMatch.OnPropertyChanged("TotalBluePoints");
            _currentMatch.OnPropertyChanged("TotalRedPoints");
            _currentMatch.OnPropertyChanged("GoldenPoint");
        }

        protected override void EndRound()
        {
            VerifyEndRound();
        }

        public override void VerifyEndRound()
        {
            if (_isScoreboard)
            {
                return;
            }

            if (_currentMatch.IsGoldenRound)
            {
                // No Golden Round vence quem atingir os pontos exigidos
                var blueVenceu = _currentMatch.TotalBluePoints >= PontosParaEncerrarGoldenRound;
                var redVenceu = _currentMatch.TotalRedPoints >= PontosParaEncerrarGoldenRound;

                if (DeclararVencedorSePossivel(blueVenceu, redVenceu, MotivoVitoriaEnum.LimiteGoldenRound))
                {
                    return;
                }
            }

            // The red flag goes in the first slot, so Red reaching the penalty limit gives the win
            // to Blue, and the reverse for Blue.
            var redGJ = _currentMatch.RedGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;
            var blueGJ = _currentMatch.BlueGamJeom >= _currentMatch.MatchConfiguration.MaxGamJeom;

            if (DeclararVencedorSePossivel(redGJ, blueGJ, MotivoVitoriaEnum.GamJeomMaximo))
            {
                return;
            }

            // && binds tighter than ||. The gap rule therefore applies during the whole last
            // round, or in the second-to-last round only at 0:00. With Rounds = 3, that means
            // round 3 at any time, or round 2 at 0:00.
            if (_currentMatch.CurrentRound == _currentMatch.MatchConfiguration.Rounds
                    || _currentMatch.CurrentRound == _currentMatch.MatchConfiguration.Rounds - 1 && TempoZerado)
            {
                // The gap must reach DifferentialScore. For example, with a limit of 12, totals of
                // 20 to 8 give the win to Blue.
                var blueVenceu = _currentMatch.TotalBluePoints - _currentMatch.TotalRedPoints
                                    >= _currentMatch.MatchConfiguration.DifferentialScore;
                var redVenceu = _currentMatch.TotalRedPoints - _currentMatch.TotalBluePoints
                                    >= _currentMatch.MatchConfiguration.DifferentialScore;

                if (DeclararVencedorSePossivel(blueVenceu, redVenceu, MotivoVitoriaEnum.DiferencaDePontos))
                {
                    return;
                }
            }

            // No round decisivo com o tempo zerado, aplica os critérios de desempate;
            // um empate total só vai para a arbitragem durante o Golden Round.
            if (EstaNoRoundDecisivo && TempoZerado)
            {
                var decisao = AvaliadorDeDesempate.Decidir(_currentMatch);

                // A total tie in a regular round is not sent to the referees. WinnerRound then
                // opens the golden round instead, and only a tie inside the golden round is
                // confirmed by them.
                if (!decisao.EhEmpateTotal || _currentMatch.IsGoldenRound)
                {
                    ConfirmarDecisaoDoRoundDecisivo(decisao);
                }
            }
        }

        // Athlete Blue
        public override void DeclareBlueWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.NaoInformado)
        {
            // In this mode any declared win also records the round and ends the bout.
            AddMatchLog(LogHistoryEnum.RoundWinner, athlete: AthleteWinnerEnum.Blue, motivo: motivo);

            _currentMatch.BlueRoundsWinList.Add(_currentMatch.CurrentRound);

            AddMatchLog(LogHistoryEnum.MatchWinner, athlete: AthleteWinnerEnum.Blue, motivo: motivo);
            SetWinner(AthleteWinnerEnum.Blue);
            _timer.Stop();
            
            _currentMatch.OnPropertyChanged("Status");
            _currentMatch.OnPropertyChanged("BlueRoundsWin");
        }

        // Athlete Red
        public override void DeclareRedWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.NaoInformado)
        {
            AddMatchLog(LogHistoryEnum.RoundWinner, athlete: AthleteWinnerEnum.Red, motivo: motivo);
            
            _currentMatch.RedRoundsWinList.Add(_currentMatch.CurrentRound);
            
            AddMatchLog(LogHistoryEnum.MatchWinner, athlete: AthleteWinnerEnum.Red, motivo: motivo);
            SetWinner(AthleteWinnerEnum.Red);
            _timer.Stop();
            
            _currentMatch.OnPropertyChanged("Status");
            _currentMatch.OnPropertyChanged("RedRoundsWin");
        }
    }
}
