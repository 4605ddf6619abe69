/*
 * Tracks a life bar for each athlete that starts at the match's MaxLife and drops as the opponent
 * scores. The class listens to the match's PropertyChanged event, and each points notification
 * recomputes the opposing athlete's life through a setter. That setter clamps the value at zero,
 * copies it into the match and raises a notification. VerifyEndRound decides the match: a bar at
 * zero wins, two empty bars are a tie, and otherwise at 0:00 on the clock the fuller bar wins or
 * the match is a tie.
 */
using Domain.Entities;
using Domain.Enums;

namespace Service
{
    public class MatchByLifeBarService : MatchServiceBase
    {
        /// <summary>
        /// This starting value is replaced in the constructor by the match's MaxLife.
        /// </summary>
        private int _blueLifePoints = 100;
        public int BlueLifePoints
        {
            get => _blueLifePoints;
            private set
            {
                _blueLifePoints = value;
                // Clamps negative life to zero: with MaxLife 20 and 25 opposing points, the result
                // is 0 rather than -5.
                if (_blueLifePoints < 0)
                    _blueLifePoints = 0;

                // Update the CurrentMatch to reflect the change
                _currentMatch.BlueLifePoints = _blueLifePoints;
                // Mirrors the value into the shared match so that listeners of the match see the
                // new life.
                _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueLifePoints));
            }
        }
        private int _redLifePoints = 100;
        public int RedLifePoints
        {
            get => _redLifePoints;
            private set
            {
                // Same clamp and mirroring as the blue setter.
                _redLifePoints = value;
                if (_redLifePoints < 0)
                    _redLifePoints = 0;

                // Update the CurrentMatch to reflect the change
                _currentMatch.RedLifePoints = _redLifePoints;
                _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedLifePoints));
            }
        }

        // Constructor initializing CurrentMatch
        public MatchByLifeBarService(CurrentMatch currentMatch, bool isScoreboard) : base(currentMatch, isScoreboard)
        {
            // These setters write into _currentMatch, which works here because the base
            // constructor runs first.
            BlueLifePoints = currentMatch.MaxLife;
            RedLifePoints = currentMatch.MaxLife;
            
            // Subscribes only after both bars are set.
            SubscribeToPointEvents();
        }

        private void SubscribeToPointEvents()
        {
            _currentMatch.PropertyChanged += OnMatchPropertyChanged;
        }
        /// <summary>
        /// Only the two total-points names are handled. The life notifications raised by the
        /// setters fall through the switch, so the handler does not re-enter itself.
        /// </summary>
        private void OnMatchPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_currentMatch.TotalBluePoints):
                    // Blue's points reduce red's life: MaxLife 10 and BluePoints 4 gives red a
                    // life of 6.
                    RedLifePoints = _currentMatch.MaxLife - _currentMatch.BluePoints;
                    _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedLifePoints));
                    break;

                case nameof(_currentMatch.TotalRedPoints):
                    BlueLifePoints = _currentMatch.MaxLife - _currentMatch.RedPoints;
                    _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueLifePoints));
                    break;
            }
        }

        /// <summary>
        /// Strips the minute and second from CurrentTime, so 1:23 becomes 0:23 and then 0:00. This
        /// lets VerifyEndRound pass its clock check and compare the bars.
        /// </summary>
        protected override void WinnerRound()
        {
            // Zerar o timer todo para proximo round
            _currentMatch.CurrentTime = _currentMatch.CurrentTime.AddMinutes(-_currentMatch.CurrentTime.Minute);
            _currentMatch.CurrentTime = _currentMatch.CurrentTime.AddSeconds(-_currentMatch.CurrentTime.Second);

            VerifyEndRound();
        }

        protected override void EndRound()
        {
            VerifyEndRound();
        }

        public override void VerifyEndRound()
        {
            // A scoreboard instance never declares an outcome.
            if (_isScoreboard)
            {
                return;
            }

            var redLifeZerado = RedLifePoints <= 0;
            var blueLifeZerado = BlueLifePoints <= 0;

            // An empty bar decides first. The red flag is passed in the first position.
            if (DeclararVencedorSePossivel(redLifeZerado, blueLifeZerado, MotivoVitoriaEnum.BarraDeVida))
            {
                return;
            }

            // Reached only when the previous call declared nothing with both bars empty.
            if (redLifeZerado && blueLifeZerado)
            {
                DeclararEmpate();
                return;
            }

            // While the clock still shows time, a match with both bars above zero keeps going.
            if (_currentMatch.CurrentTime.Minute != 0 || _currentMatch.CurrentTime.Second != 0)
            {
                return;
            }

            // With blue at 7 and red at 3, only the blue flag is true.
            var blueMaisVida = BlueLifePoints > RedLifePoints;
            var redMaisVida = RedLifePoints > BlueLifePoints;

            if (DeclararVencedorSePossivel(blueMaisVida, redMaisVida, MotivoVitoriaEnum.BarraDeVida))
            {
                return;
            }

            // Equal bars at 0:00 end in a tie.
            DeclararEmpate();
        }

        private void DeclararEmpate()
        {
            // Raises a property named "Empate", then hands a decision with no criteria to referee
            // confirmation.
            _currentMatch.OnPropertyChanged("Empate");
            ConfirmarVencedorComArbitro(Domain.Rules.DecisaoDeDesempate.SemCriterios());
        }

        // Athlete Blue
        public override void DeclareBlueWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.NaoInformado)
        {
            // Logs the win with its reason, records the winner, stops the timer and then notifies.
            AddMatchLog(LogHistoryEnum.MatchWinner, athlete: AthleteWinnerEnum.Blue, motivo: motivo);
            SetWinner(AthleteWinnerEnum.Blue);
            _timer.Stop();

            _currentMatch.OnPropertyChanged("AthleteWinner");
        }

        // Athlete Red
        public override void DeclareRedWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.NaoInformado)
        {
            AddMatchLog(LogHistoryEnum.MatchWinner, athlete: AthleteWinnerEnum.Red, motivo: motivo);
            SetWinner(AthleteWinnerEnum.Red);
            _timer.Stop();

            _currentMatch.OnPropertyChanged("AthleteWinner");
        }
    }
}
