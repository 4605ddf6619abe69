/*
 * Holds the shared scoring and timing logic for a blue-versus-red match, all kept in one
 * CurrentMatch object that the UI follows through OnPropertyChanged. Frames from five serial
 * boards arrive through Update and are moved to the dispatcher thread. There they become either
 * judge votes (DevicePressPunch, DevicePressBody, DevicePressHead, DevicePressBodyTech) or sensor
 * hits (AddBlueBodyPoint and its siblings), and both paths reach AddBluePoint or AddRedPoint and
 * then the subclass's VerifyEndRound. A 50 ms DispatcherTimer drives Timer_Tick, which counts down
 * the round, rest or kye-shi period by match status; an expired round runs WinnerRound, EndRound
 * and RestTime, and an expired rest runs NextRound, which waits in ReadyToStart until Run. Short
 * Task.Delay windows, cancelled through _cts in Dispose, reset the debounce and voting flags, and
 * most scoring, penalty and clock actions are recorded by AddMatchLog.
 */
using CrossCutting.Patterns.ObserverPattern;
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Service
{
    /// <summary>
    /// Subclasses supply the round rules: WinnerRound, EndRound, VerifyEndRound, DeclareBlueWin and
    /// DeclareRedWin. Through IObserver, each SerialConnection board this instance attaches to
    /// pushes frames into Update. Dispose must be called to stop the timer, cancel pending delays
    /// and detach from the boards.
    /// </summary>
    public abstract class MatchServiceBase : IObserver, IDisposable
    {
        // Nomes de propriedades
        private const string PROPERTY_CURRENT_ROUND_TIME_STRING = "CurrentRoundTimeString";
        /// <summary>
        /// These strings are passed to CurrentMatch.OnPropertyChanged as property names. A renamed
        /// property on CurrentMatch therefore needs the matching string changed here, or the bound
        /// view stops refreshing.
        /// </summary>
        private const string PROPERTY_STATUS = "Status";
        private const string PROPERTY_TOTAL_BLUE_POINTS = "TotalBluePoints";
        private const string PROPERTY_TOTAL_RED_POINTS = "TotalRedPoints";
        private const string PROPERTY_BLUE_ROUNDS_WIN = "BlueRoundsWin";
        private const string PROPERTY_RED_ROUNDS_WIN = "RedRoundsWin";
        /// <summary>
        /// The Tech names are raised whenever JudgeBlueKick or JudgeRedKick changes, so the kick
        /// vote lists are announced under these names and not under a Kick name.
        /// </summary>
        private const string PROPERTY_JUDGE_BLUE_TECH = "JudgeBlueTech";
        private const string PROPERTY_JUDGE_RED_TECH = "JudgeRedTech";
        private const string PROPERTY_JUDGE_BLUE_PUNCH = "JudgeBluePunch";
        private const string PROPERTY_JUDGE_RED_PUNCH = "JudgeRedPunch";
        private const string PROPERTY_JUDGE_BLUE_BODY = "JudgeBlueBody";
        private const string PROPERTY_JUDGE_RED_BODY = "JudgeRedBody";
        private const string PROPERTY_JUDGE_BLUE_HEAD = "JudgeBlueHead";
        private const string PROPERTY_JUDGE_RED_HEAD = "JudgeRedHead";

        /// <summary>
        /// Cancelled in Dispose. Each Task.Delay continuation checks the token before it queues
        /// work to the dispatcher, so no pending window reopens or clears anything after disposal.
        /// </summary>
        private readonly CancellationTokenSource _cts = new();

        /// <summary>
        /// Length in ms of a judge voting window, and of the time a sensor hit stays paired with
        /// judge tech votes through the _xHeadKick and _xBodyKick flags.
        /// </summary>
        private readonly int delayTimeJoystick = 1500;
        /// <summary>
        /// Debounce in ms for sensor hits: a second frame for the same target within this time is
        /// ignored, so one impact reported twice scores once.
        /// </summary>
        private readonly int delayTimePoint = 50;
        /// <summary>
        /// Frames from these three devices carry button codes in Value; frames from any other
        /// device carry a sensor magnitude.
        /// </summary>
        private static readonly DeviceEnum[] JudgeDevices = [DeviceEnum.Judge1, DeviceEnum.Judge2, DeviceEnum.Judge3];
        /// <summary>
        /// Protected so subclasses and SolicitarVencedorRound can stop the clock, for example while
        /// a referee decision is pending.
        /// </summary>
        protected readonly DispatcherTimer _timer;
        /// <summary>
        /// Replaced only through SetCurrentMatch; every method reads and writes through this field,
        /// so the view bound to the object sees all changes.
        /// </summary>
        protected CurrentMatch _currentMatch;
        /// <summary>
        /// Delay continuations run on thread-pool threads and use this dispatcher to reset flags,
        /// so the flag fields and CurrentMatch collections are only touched on one thread.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Reset to DateTime.Now wherever the timer is (re)started, so the first delta after a
        /// start is measured from the start and not from the last tick before a pause.
        /// </summary>
        private DateTime _lastTickTime;
        /// <summary>
        /// Remaining round time. Timer_Tick decrements it only while the match is running and
        /// copies it into CurrentTime for display.
        /// </summary>
        private TimeSpan _targetTime;
        /// <summary>
        /// Remaining kye-shi time, kept apart from _targetTime so the round clock is not consumed
        /// while kye-shi runs.
        /// </summary>
        private TimeSpan _targetKyeShiTime;
        /// <summary>
        /// Remaining rest time between rounds; its expiry in Timer_Tick calls NextRound.
        /// </summary>
        private TimeSpan _targetRestTime;
        /// <summary>
        /// Starts at the configured round count. NextRound adds one when a golden round follows the
        /// last round, so the check in Timer_Tick still treats that extra round as a scored round.
        /// </summary>
        private int _effectiveRounds;

        /// <summary>
        /// Round number whose outcome has been evaluated; RoundJaDecidido compares it with
        /// CurrentRound, so moving to a new round reopens the check without any reset.
        /// </summary>
        private int _roundComDecisaoAvaliada;
        /// <summary>
        /// Round number for which RestTime already ran; guards against a second rest start in the
        /// same round.
        /// </summary>
        private int _roundComDescansoIniciado;
        /// <summary>
        /// Round number for which the referee was already asked; SolicitarVencedorRound returns
        /// null for any further request in that round.
        /// </summary>
        private int _roundComDecisaoSolicitada;
        /// <summary>
        /// Set when no referee decision was obtained; Timer_Tick then skips EndRound and RestTime.
        /// Only NextRound clears it.
        /// </summary>
        private bool _decisaoDeVencedorPendente;

        // Campos delay — acessados exclusivamente na thread UI (via BeginInvoke)
        private bool _delayBlueBody;

        /// <summary>
        /// Red twin of _delayBlueBody: set by AddRedBodyPoint and cleared 50 ms later.
        /// </summary>
        private bool _delayRedBody;
        /// <summary>
        /// Debounce flags for head sensor hits, set by AddBlueHeadPoint and AddRedHeadPoint for 50
        /// ms.
        /// </summary>
        private bool _delayBlueHead;
        private bool _delayRedHead;
        /// <summary>
        /// True while a punch voting window is open for that athlete; a new first press cannot open
        /// a second window until the 1500 ms expiry clears it.
        /// </summary>
        private bool _delayBluePunch;
        private bool _delayRedPunch;
        /// <summary>
        /// Window flag shared by DevicePressBody and DevicePressHead, so an open body window for an
        /// athlete also routes that athlete's head presses into the "later press" branch, and the
        /// other way round.
        /// </summary>
        private bool _delayBluePoint;
        private bool _delayRedPoint;
        /// <summary>
        /// Set for 1500 ms after a sensor head or body hit. A tech vote reaching quorum while one
        /// of these is set awards the matching tech bonus on top of the sensor point.
        /// </summary>
        private bool _blueHeadKick;
        private bool _blueBodyKick;
        private bool _redHeadKick;
        private bool _redBodyKick;
        /// <summary>
        /// True while a tech (kick) voting window is open; cleared on expiry or as soon as the
        /// votes are matched with a sensor hit.
        /// </summary>
        private bool _delayBlueKick;
        private bool _delayRedKick;

        // Subscriber para logs em tempo real
        public static event Action<MatchLog>? LogAdicionado;

        /// <summary>
        /// Only stored by this class; subclasses read it.
        /// </summary>
        protected bool _isScoreboard;

        /// <summary>
        /// Static sound hooks shared by every instance; each call site uses ?.Invoke, so an unset
        /// hook means no sound.
        /// </summary>
        public static Action? PlayBoong { get; set; }
        public static Action? PlayDeduction { get; set; }
        public static Action? PlayHitBody { get; set; }
        public static Action? PlayHitHead { get; set; }
        public static Action? PlayMboong { get; set; }

        /// <summary>
        /// Disparado ao final da luta (via <see cref="SetWinner"/>), após o estado final
        /// ser gravado.
        /// </summary>
        public static Action<CurrentMatch>? OnMatchFinished { get; set; }

        /// <summary>
        /// Delegate para solicitar a decisão do vencedor do round à arbitragem (árbitro humano).
        /// Se for nulo, a decisão fica pendente — nunca aborta a partida.
        /// </summary>
        public static Func<DecisaoDeDesempate, AthleteWinnerEnum?>? RequestRoundWinner { get; set; }

        /// <summary>
        /// Called by Timer_Tick when the round clock reaches zero and by Timeout while paused; it
        /// may finish the match, ask the referee, or mark the round decided.
        /// </summary>
        protected abstract void WinnerRound();
        /// <summary>
        /// Timer_Tick calls this only when WinnerRound left the match unfinished, with no pending
        /// decision and the round not marked decided.
        /// </summary>
        protected abstract void EndRound();

        // ===== Propriedades expostas =====

        /// <summary>
        /// Indica se a partida está nos últimos segundos do round (aciona indicador visual).
        /// </summary>
        public bool EmUltimosSegundos => this.IsLateRound();

        /// <summary>
        /// Indica se o teste de hardware está ativo.
        /// </summary>
        public bool HardwareTest => _currentMatch.HardwareTest;

        // ===== Input manual =====

        /// <summary>
        /// Verifica se o round deve terminar.
        /// Implementado em cada subclasse.
        /// </summary>
        public abstract void VerifyEndRound();

        /// <summary>
        /// Declara vitória do atleta azul manualmente.
        /// Implementado em cada subclasse que suporta pontuação manual.
        /// </summary>
        /// <param name="motivo">Motivo (DecisaoDeSuperioridade/deducao). Default: DecisaoDeSuperioridade.</param>
        public abstract void DeclareBlueWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.DecisaoDeSuperioridade);

        /// <summary>
        /// Declara vitória do atleta vermelho manualmente.
        /// Implementado em cada subclasse que suporta pontuação manual.
        /// </summary>
        /// <param name="motivo">Motivo (DecisaoDeSuperioridade/deducao). Default: DecisaoDeSuperioridade.</param>
        public abstract void DeclareRedWin(MotivoVitoriaEnum motivo = MotivoVitoriaEnum.DecisaoDeSuperioridade);

        /// <summary>
        /// Sets IsReady so Run can start the first round, copies the configured round count into
        /// _effectiveRounds and attaches to the five serial boards that Dispose later detaches
        /// from.
        /// </summary>
        protected MatchServiceBase(CurrentMatch currentMatch, bool isScoreboard = false)
        {
            _currentMatch = currentMatch;
            // Outside a WPF application the dispatcher of the constructing thread is used, and all
            // delay resets and frame handling are queued there.
            _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            // The tick interval only sets display smoothness; the countdown subtracts measured
            // wall-clock time, so late ticks do not slow the clock.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
            _timer.Tick += this.Timer_Tick;

            // Run checks IsReady and clears it, so it acts as the "may start a round" flag.
            _currentMatch.IsReady = true;
            _currentMatch.OnPropertyChanged(nameof(currentMatch));
            // Read once here; later changes to MatchConfiguration.Rounds are not picked up by this
            // instance.
            _effectiveRounds = _currentMatch.MatchConfiguration.Rounds;
            _isScoreboard = isScoreboard;
            // Each board gets the same observer; a frame from any of them reaches Update.
            SerialConnection.GetInstance(NumberBoardEnum.BoardZero).Attach(this);
            SerialConnection.GetInstance(NumberBoardEnum.BoardOne).Attach(this);
            SerialConnection.GetInstance(NumberBoardEnum.BoardTwo).Attach(this);
            SerialConnection.GetInstance(NumberBoardEnum.BoardThree).Attach(this);
            SerialConnection.GetInstance(NumberBoardEnum.BoardFour).Attach(this);
        }

        /// <summary>
        /// Lê o status atual das conexões de sensor da placa serial e propaga o estado de corpo e cabeça para o modelo da partida (CurrentMatch).
        /// </summary>
        public void CheckSensor()
        {
            // Only board zero is read here. A sensor counts as fine when its kind is disabled or
            // it is connected; for example, with HeadEnabled false both head flags become true
            // whatever the connection state.
            var board = SerialConnection.GetInstance(NumberBoardEnum.BoardZero);
            _currentMatch.BlueBodySensor = !board.BodyEnabled || board.BlueBodyIsConnected;
            _currentMatch.BlueHeadSensor = !board.HeadEnabled || board.BlueHeadIsConnected;
            _currentMatch.RedBodySensor = !board.BodyEnabled || board.RedBodyIsConnected;
            _currentMatch.RedHeadSensor = !board.HeadEnabled || board.RedHeadIsConnected;
        }

        /// <summary>
        /// Verifica se todos os quatro sensores (Blue/Red x Body/Head) da partida estão conectados.
        /// </summary>
        /// <returns>True se tudo estiver conectado, false caso contrário.</returns>
        public bool IsAlldSensorsConnected()
        {
            // Relies on the flags written by CheckSensor; call that first to get a current answer.
            return _currentMatch.BlueBodySensor && _currentMatch.BlueHeadSensor && _currentMatch.RedBodySensor && _currentMatch.RedHeadSensor;
        }

        /// <summary>
        /// Atualiza a referência da CurrentMatch em memória.
        /// Use somente em preparação de nova luta ou quando reabrir o MatchScreen.
        /// EndRound, RestTime, NextRound e SetWinner NÃO devem chamar este método.
        /// </summary>
        public void SetCurrentMatch(CurrentMatch currentMatch)
        {
            // Only the reference changes: the timer state, countdowns, _effectiveRounds and the
            // per-round guard fields keep the values they had before.
            _currentMatch = currentMatch;
        }

        /// <summary>
        /// Código executado durante cada tick do relógio do temporizador (calcula tempo restante, dispara fim de round se necessário).
        /// </summary>
        private void Timer_Tick(object? sender, EventArgs e)
        {
            // Countdown uses real elapsed time. Example: ticks at 10.000 s and 10.050 s give a 50
            // ms delta; a tick 30 s after the previous one removes just 1000 ms because of the
            // clamp below.
            DateTime now = DateTime.Now;
            TimeSpan delta = now - _lastTickTime;
            _lastTickTime = now;
            // Limita delta em 1s para evitar saltos de tempo em hibernação/suspensão
            const double MaxDeltaMs = 1000.0;
            if (delta.TotalMilliseconds > MaxDeltaMs)
                delta = TimeSpan.FromMilliseconds(MaxDeltaMs);

            // The status decides which countdown runs: the round clock while running, otherwise
            // the rest clock, otherwise the kye-shi clock; in any other status the tick changes
            // nothing.
            if (_currentMatch.IsRunning)
            {
                this._targetTime -= delta;

                // Clamped at zero so the display shows 00:00 and not a negative time.
                if (this._targetTime.TotalMilliseconds <= 0)
                {
                    _targetTime = TimeSpan.Zero;
                    // Remaining time is stored as ticks added to DateTime's minimum value, so
                    // CurrentTime.TimeOfDay gives the remaining time back; Run and RunOrPause read
                    // it that way.
                    _currentMatch.CurrentTime = new DateTime(0, DateTimeKind.Unspecified).AddTicks(_targetTime.Ticks);
                    _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);

                    // Once CurrentRound passes _effectiveRounds, an expired clock only shows zero
                    // and no round logic runs.
                    if (_currentMatch.CurrentRound <= _effectiveRounds)
                    {
                        // Round-end sound plays before WinnerRound, so it is heard even when that
                        // call pauses for a referee.
                        PlayMboong?.Invoke();

                        // WinnerRound can finish the match, pause for a referee or mark the round
                        // decided; each of these blocks the EndRound/RestTime step below.
                        WinnerRound();

                        // AguardandoDecisaoDeVencedor and RoundJaDecidido stop the normal round
                        // end from running over a decision that WinnerRound already started.
                        if (!_currentMatch.IsFinished && !this.AguardandoDecisaoDeVencedor && !this.RoundJaDecidido)
                        {
                            this.EndRound();
                            // EndRound may finish the match; rest only follows when it did not.
                            if (_currentMatch.MatchStatus != MatchStatusEnum.Finished)
                                this.RestTime();
                        }
                    }
                }
                else
                {
                    _currentMatch.CurrentTime = new DateTime(0, DateTimeKind.Unspecified).AddTicks(_targetTime.Ticks);
                    _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
                }
            }
            else
            {
                // Rest takes priority over kye-shi when both statuses could apply.
                if (_currentMatch.IsRestTime)
                {
                    this._targetRestTime -= delta;

                    // On expiry NextRound stops the timer and prepares the next round; the rest
                    // clock is shown as zero first.
                    if (this._targetRestTime.TotalMilliseconds <= 0)
                    {
                        _targetRestTime = TimeSpan.Zero;
                        _currentMatch.CurrentTime = new DateTime(0, DateTimeKind.Unspecified).AddTicks(_targetRestTime.Ticks);
                        _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);

                        this.NextRound();
                    }
                    else
                    {
                        _currentMatch.CurrentTime = new DateTime(0, DateTimeKind.Unspecified).AddTicks(_targetRestTime.Ticks);
                        _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
                    }
                }
                else if (_currentMatch.IsKyeShi)
                {
                    // Kye-shi counts its own clock and shows it through CurrentKyeShiTime, leaving
                    // CurrentTime, and so the round clock, as it was.
                    this._targetKyeShiTime -= delta;

                    if (this._targetKyeShiTime.TotalMilliseconds <= 0)
                    {
                        _targetKyeShiTime = TimeSpan.Zero;
                        _currentMatch.CurrentKyeShiTime = new DateTime(0, DateTimeKind.Unspecified).AddTicks(_targetKyeShiTime.Ticks);
                        _currentMatch.OnPropertyChanged(nameof(_currentMatch.CurrentKyeShiTimeString));
                        // When kye-shi ends the match is paused and the timer stopped; RunOrPause
                        // resumes the round from the unchanged CurrentTime.
                        _currentMatch.MatchStatus = MatchStatusEnum.Paused;
                        _timer.Stop();
                        _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
                    }
                    else
                    {
                        _currentMatch.CurrentKyeShiTime = new DateTime(0, DateTimeKind.Unspecified).AddTicks(_targetKyeShiTime.Ticks);
                        _currentMatch.OnPropertyChanged(nameof(_currentMatch.CurrentKyeShiTimeString));
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only the minute and second of a configured time; hours and fractions are dropped.
        /// Example: 00:02:30.500 becomes 2 min 30 s.
        /// </summary>
        private static DateTime GetTime(DateTime dateTime)
        {
            return new DateTime(0, DateTimeKind.Unspecified).AddMinutes(dateTime.Minute).AddSeconds(dateTime.Second);
        }

        /// <summary>
        /// Inicia o cronômetro de round, som de início e registra o início da partida no log.
        /// </summary>
        public void Run()
        {
            // Starting again while a round is already started is ignored, because IsReady stays
            // false until NextRound sets it.
            if (!_currentMatch.IsReady) return;

            PlayBoong?.Invoke();
            _currentMatch.IsReady = false;
            _currentMatch.MatchStatus = MatchStatusEnum.Running;

            // The round starts from whatever CurrentTime holds, which NextRound or the match setup
            // has filled in.
            _targetTime = _currentMatch.CurrentTime.TimeOfDay;
            // Without this reset the first tick would subtract the whole time since the previous
            // timer run, up to the 1 s clamp.
            _lastTickTime = DateTime.Now;

            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            _timer.Start();
            this.AddMatchLog(LogHistoryEnum.RoundStarted);
        }

        /// <summary>
        /// Ativa o teste de hardware.
        /// </summary>
        public void HardwareTestOn()
        {
            // Only flips the flag on the match and announces it; scoring paths in this class do
            // not check it.
            _currentMatch.HardwareTest = true;
            _currentMatch.OnPropertyChanged(nameof(HardwareTest));
        }

        /// <summary>
        /// Desativa o teste de hardware.
        /// </summary>
        public void HardwareTestOff()
        {
            _currentMatch.HardwareTest = false;
            _currentMatch.OnPropertyChanged(nameof(HardwareTest));
        }

        /// <summary>
        /// Inicia o tempo de descanso entre rounds e registra o log.
        /// </summary>
        public void RestTime()
        {
            // Proteção contra disparo duplicado de RestTime para o mesmo round
            // (pode ocorrer quando VerifyEndRound() e o fim do tempo se sobrepõem)
            if (_roundComDescansoIniciado == _currentMatch.CurrentRound) return;
            // Recorded before any other step, so a reentrant call during this method also returns
            // at the guard.
            _roundComDescansoIniciado = _currentMatch.CurrentRound;

            // Marking the round as decided makes RoundJaDecidido true, so Timer_Tick cannot run
            // EndRound and RestTime again for this round.
            this.MarcarDecisaoDoRound();
            // Rest length from the configuration, cut to minutes and seconds; it replaces the
            // round clock on display.
            _currentMatch.CurrentTime = GetTime(_currentMatch.MatchConfiguration.RestTime);
            // Same DateTime encoding as the round clock: TimeOfDay yields the remaining rest time.
            _targetRestTime = _currentMatch.CurrentTime.TimeOfDay;
            _lastTickTime = DateTime.Now;
            // Rest is tracked through the RestTime status, and Timer_Tick then counts _targetRestTime
            // down instead of the round clock.
            _currentMatch.MatchStatus = MatchStatusEnum.RestTime;

            _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            _timer.Start();
            this.AddMatchLog(LogHistoryEnum.MatchRestTime);
        }

        /// <summary>
        /// Inicia a contagem do tempo de kye-shi.
        /// </summary>
        public void KyeShiTime()
        {
            // Starts only from Paused, or restarts while already in kye-shi, which resets the
            // countdown to the full configured length.
            if (_currentMatch.IsPaused || this._currentMatch.IsKyeShi)
            {
                // CurrentKyeShiTime uses the same minimum-DateTime encoding as CurrentTime.
                _currentMatch.CurrentKyeShiTime = GetTime(_currentMatch.MatchConfiguration.KyeShiTime);
                _targetKyeShiTime = _currentMatch.CurrentKyeShiTime.TimeOfDay;
                _lastTickTime = DateTime.Now;
                _currentMatch.MatchStatus = MatchStatusEnum.KyeShiTime;

                _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
                _currentMatch.OnPropertyChanged(nameof(_currentMatch.CurrentKyeShiTimeString));
                _timer.Start();
                this.AddMatchLog(LogHistoryEnum.RoundKyeShiTime);
            }
        }

        /// <summary>
        /// Se pausado, avalia o vencedor do round; se em descanso, avança para o próximo round.
        /// </summary>
        public void Timeout()
        {
            // When paused, the subclass evaluates the round winner at once; during rest the rest
            // is skipped. Other statuses do nothing.
            if (_currentMatch.IsPaused)
            {
                this.WinnerRound();
            }
            else if (_currentMatch.IsRestTime)
            {
                this.NextRound();
            }
        }

        /// <summary>
        /// Avança para o próximo round (incrementando o contador) e zera pontos e marcações dos juízes.
        /// </summary>
        public void NextRound()
        {
            // Golden round extension. Example: Rounds = 3, CurrentRound = 3 and IsGoldenRound true
            // give _effectiveRounds = 4 and CurrentRound = 4, so Timer_Tick still evaluates the
            // extra round.
            if (_currentMatch.CurrentRound == _effectiveRounds)
            {
                if (_currentMatch.IsGoldenRound)
                {
                    _effectiveRounds += 1;
                }
            }

            // Per-round scores and all eight judge vote lists are emptied before the round number
            // changes.
            _currentMatch.ZerarPontos();
            _currentMatch.JudgeBlueHead.Clear();
            _currentMatch.JudgeBlueBody.Clear();
            _currentMatch.JudgeBluePunch.Clear();
            _currentMatch.JudgeBlueKick.Clear();
            _currentMatch.JudgeRedHead.Clear();
            _currentMatch.JudgeRedBody.Clear();
            _currentMatch.JudgeRedPunch.Clear();
            _currentMatch.JudgeRedKick.Clear();
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_HEAD);
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_BODY);
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_PUNCH);
            // The kick lists are announced under the Tech names, matching DevicePressBodyTech.
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_TECH);
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_HEAD);
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_BODY);
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_PUNCH);
            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_TECH);

            // Lets Run start the new round.
            _currentMatch.IsReady = true;
            // A pending decision belongs to the finished round; the other guards are round
            // numbers, so the increment below reopens them.
            _decisaoDeVencedorPendente = false;
            // Incremented before the next round time is chosen, so ObterTempoDoProximoRound sees
            // the new round's golden state.
            _currentMatch.CurrentRound += 1;
            // Round length is cut to minutes and seconds by GetTime, like the rest length.
            _currentMatch.CurrentTime = GetTime(this.ObterTempoDoProximoRound());
            _targetTime = _currentMatch.CurrentTime.TimeOfDay;
            // Rest is over, so the status moves straight to ReadyToStart.
            _currentMatch.MatchStatus = MatchStatusEnum.ReadyToStart;

            // The timer stops and the match waits in ReadyToStart with IsReady set. The new round
            // begins only when Run is called.
            _timer.Stop();
            _currentMatch.OnPropertyChanged(PROPERTY_CURRENT_ROUND_TIME_STRING);
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.CurrentRound));
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
        }

        /// <summary>
        /// A golden round uses GoldenRoundTime, unless its minutes and seconds are both zero; then
        /// the normal round time is used. Non-golden rounds always use RoundTime.
        /// </summary>
        private DateTime ObterTempoDoProximoRound()
        {
            // Golden state is read from the match itself, after CurrentRound has already been
            // advanced by NextRound.
            if (!_currentMatch.IsGoldenRound)
                return _currentMatch.MatchConfiguration.RoundTime;

            DateTime tempoGolden = _currentMatch.MatchConfiguration.GoldenRoundTime;
            // Example: GoldenRoundTime 00:00:00 falls back to RoundTime; 00:01:00 gives a
            // one-minute golden round.
            return GetTime(tempoGolden).TimeOfDay == TimeSpan.Zero
                ? _currentMatch.MatchConfiguration.RoundTime
                : tempoGolden;
        }

        /// <summary>
        /// Alterna entre pausar e retomar o cronômetro do round atual.
        /// </summary>
        public void RunOrPause()
        {
            // Before initialisation or after the end nothing changes, though the status change is
            // still announced at the bottom.
            if (!_currentMatch.IsNotInitialized && !_currentMatch.IsFinished)
            {
                if (_currentMatch.IsPaused)
                {
                    // Resuming always means Running, whatever status led to the pause.
                    _currentMatch.MatchStatus = MatchStatusEnum.Running;
                    // Remaining time is read back from CurrentTime, which Timer_Tick keeps in step
                    // with _targetTime.
                    _targetTime = _currentMatch.CurrentTime.TimeOfDay;
                    _lastTickTime = DateTime.Now;

                    _timer.Start();
                    this.AddMatchLog(LogHistoryEnum.RoundRunning);
                }
                else
                {
                    // Every status other than Paused goes to Paused here, including running, rest
                    // and kye-shi.
                    _currentMatch.MatchStatus = MatchStatusEnum.Paused;
                    _timer.Stop();
                    this.AddMatchLog(LogHistoryEnum.RoundPaused);
                }
            }
            // Raised on every call, even when nothing changed.
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
        }

        /// <summary>
        /// Registra ponto de cabeça para o atleta azul (via hardware).
        /// </summary>
        public void AddBlueHeadPoint(bool hardware = true)
        {
            // Sensor head hit path: a 50 ms debounce, then a 1500 ms pairing flag for judge tech
            // votes, then an immediate tech bonus if the judges already voted before the sensor
            // fired, and finally the base points.
            if (_delayBlueHead) return;
            _delayBlueHead = true;
            // Releases the debounce; the check both before and inside BeginInvoke keeps a disposed
            // instance from writing the flag.
            Task.Delay(delayTimePoint, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() =>
                {
                    if (_cts.Token.IsCancellationRequested) return;
                    _delayBlueHead = false;
                });
            });
            // For 1500 ms a tech vote reaching quorum in DevicePressBodyTech adds
            // AddBlueHeadTechPoint on top of this hit.
            _blueHeadKick = true;
            // Set back only by this timer or by a vote pairing; a later hit sets it again and
            // starts a new 1500 ms timer.
            Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() =>
                {
                    if (_cts.Token.IsCancellationRequested) return;
                    _blueHeadKick = false;
                });
            });
            // Judges voted first: the votes are consumed and the kick window is closed, so the
            // same votes cannot award a second bonus from DevicePressBodyTech.
            if (_currentMatch.JudgeBlueKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
            {
                _currentMatch.JudgeBlueKick.Clear();
                _blueHeadKick = false;
                _delayBlueKick = false;
                this.AddBlueHeadTechPoint();
            }
            
            // The bonus above is added before the base point, and both only count while the match
            // runs; AddBluePoint returns false otherwise.
            bool added = this.AddBluePoint(GlobalRules.GetInstance().HeadPoints);
            if (added)
                PlayHitHead?.Invoke();
            // The hit is logged even when no point was added, for example while paused.
            this.AddMatchLog(
                hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard, 
                HitEnum.Head, 
                athlete: AthleteWinnerEnum.Blue);
            if (added)
                _currentMatch.BlueHits.Add(HitEnum.Head);
            // The subclass checks the updated score after each change, so the round can end on a
            // point difference.
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        /// <summary>
        /// Registra ponto técnico de cabeça para o atleta azul.
        /// </summary>
        public void AddBlueHeadTechPoint(bool judge = true)
        {
            // Reached either from a judge quorum or from a sensor hit after judges voted; the flag
            // only chooses the log type. Outside Running no points are added, but the log is still
            // written.
            bool added = this.AddBluePoint(GlobalRules.GetInstance().HeadTechPoints);
            this.AddMatchLog(
                judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard, 
                HitEnum.HeadTech, 
                athlete: AthleteWinnerEnum.Blue);
            if (added)
                _currentMatch.BlueHits.Add(HitEnum.HeadTech);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        // ===== Métodos de ponto (hardware) =====

        /// <summary>
        /// Registra ponto de corpo para o atleta azul (via hardware).
        /// </summary>
        public void AddBlueBodyPoint(bool hardware = true)
        {
            // Same sensor flow as AddBlueHeadPoint with the body flags and BodyPoints.
            // DevicePressBody also lands here, so judge-scored body points get this debounce.
            if (_delayBlueBody) return;
            _delayBlueBody = true;
            Task.Delay(delayTimePoint, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() => { _delayBlueBody = false; });
            });

            // Pairs this body hit with judge tech votes for 1500 ms, giving AddBlueBodyTechPoint
            // on quorum.
            _blueBodyKick = true;
            Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() => { _blueBodyKick = false; });
            });
            // Judges voted before the sensor fired: the votes are used up here and the body tech
            // bonus is added at once.
            if (_currentMatch.JudgeBlueKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
            {
                _currentMatch.JudgeBlueKick.Clear();
                _blueBodyKick = false;
                _delayBlueKick = false;
                this.AddBlueBodyTechPoint();
            }
            
            // The sound and the BlueHits entry follow only a point that actually counted.
            bool added = this.AddBluePoint(GlobalRules.GetInstance().BodyPoints);
            if (added)
                PlayHitBody?.Invoke();
            this.AddMatchLog(
                hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard, 
                HitEnum.Body, 
                athlete: AthleteWinnerEnum.Blue);
            if (added)
                _currentMatch.BlueHits.Add(HitEnum.Body);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        // ===== Métodos de ponto (input manual) =====

        public void AddBlueHit()
        {
            // Sensor hits at or below BodyLevel end here: they are counted in BlueHits for display
            // but add no points.
            if (!_currentMatch.IsRunning) return;
            _currentMatch.BlueHits.Add(HitEnum.Hit);
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            // Logged with the body sensor device as source, since only the blue body frame in
            // Update calls this.
            this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Hit, DeviceEnum.BlueBody, AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Registra ponto técnico de corpo para o atleta azul.
        /// </summary>
        public void AddBlueBodyTechPoint(bool judge = true)
        {
            // Tech bonus for a body kick; outside Running the log is written but no point or hit
            // entry is added.
            bool added = this.AddBluePoint(GlobalRules.GetInstance().BodyTechPoints);
            this.AddMatchLog(
                judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard, 
                HitEnum.BodyTech, 
                athlete: AthleteWinnerEnum.Blue);
            if (added)
                _currentMatch.BlueHits.Add(HitEnum.BodyTech);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        /// <summary>
        /// Registra ponto de soco técnico para o atleta azul.
        /// </summary>
        public void AddBluePunchPoint(bool judge = true)
        {
            // Punch points come only from judge votes; DevicePressPunch calls this once a quorum
            // agrees.
            bool added = this.AddBluePoint(GlobalRules.GetInstance().PunchPoints);
            this.AddMatchLog(
                judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard, 
                HitEnum.Punch, 
                athlete: AthleteWinnerEnum.Blue);
            if (added)
                PlayHitBody?.Invoke();
            if (added)
                _currentMatch.BlueHits.Add(HitEnum.Punch);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
        }

        // ===== Remoção de pontos (input manual) =====

        /// <summary>
        /// Remove ponto de cabeça anteriormente adicionado ao atleta azul.
        /// </summary>
        public void RemoveBlueHeadPoint()
        {
            // The hit entry and the points are removed separately; the points are subtracted even
            // when BlueHits held no Head entry, as Remove's result is ignored.
            _currentMatch.BlueHits.Remove(HitEnum.Head);
            // RemoveBluePoint also calls VerifyEndRound, so the round end is checked twice on this
            // path.
            this.RemoveBluePoint(GlobalRules.GetInstance().HeadPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Head, athlete: AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto técnico de cabeça anteriormente adicionado ao atleta azul.
        /// </summary>
        public void RemoveBlueHeadTechPoint()
        {
            // Same pattern for a head tech bonus: one HeadTech entry out, HeadTechPoints
            // subtracted with a floor of zero.
            _currentMatch.BlueHits.Remove(HitEnum.HeadTech);
            this.RemoveBluePoint(GlobalRules.GetInstance().HeadTechPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.HeadTech, athlete: AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto de corpo anteriormente adicionado ao atleta azul.
        /// </summary>
        public void RemoveBlueBodyPoint()
        {
            // Undoes one body point: one Body entry removed and BodyPoints subtracted, never going
            // below zero.
            _currentMatch.BlueHits.Remove(HitEnum.Body);
            this.RemoveBluePoint(GlobalRules.GetInstance().BodyPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Body, athlete: AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto técnico de corpo anteriormente adicionado ao atleta azul.
        /// </summary>
        public void RemoveBlueBodyTechPoint()
        {
            // Undoes one body tech bonus: one BodyTech entry and BodyTechPoints.
            _currentMatch.BlueHits.Remove(HitEnum.BodyTech);
            this.RemoveBluePoint(GlobalRules.GetInstance().BodyTechPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.BodyTech, athlete: AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto de soco técnico anteriormente adicionado ao atleta azul.
        /// </summary>
        public void RemoveBluePunchPoint()
        {
            // Undoes one punch point; like the other removals it works in any match status.
            _currentMatch.BlueHits.Remove(HitEnum.Punch);
            this.RemoveBluePoint(GlobalRules.GetInstance().PunchPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Punch, athlete: AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Registra ponto de cabeça para o atleta vermelho (via hardware).
        /// </summary>
        public void AddRedHeadPoint(bool hardware = true)
        {
            // Red mirror of AddBlueHeadPoint, with the red debounce, pairing and kick vote fields.
            if (_delayRedHead) return;
            _delayRedHead = true;
            Task.Delay(delayTimePoint, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() => { _delayRedHead = false; });
            });
            _redHeadKick = true;
            Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() => { _redHeadKick = false; });
            });
            // Red judges voted before the sensor: votes consumed, window closed, head tech bonus
            // added.
            if (_currentMatch.JudgeRedKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
            {
                _currentMatch.JudgeRedKick.Clear();
                _redHeadKick = false;
                _delayRedKick = false;
                this.AddRedHeadTechPoint();
            }
            
            // Points only while running; the log below is written in any status.
            bool added = this.AddRedPoint(GlobalRules.GetInstance().HeadPoints);
            if (added)
                PlayHitHead?.Invoke();
            this.AddMatchLog(
                hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard, 
                HitEnum.Head, 
                athlete: AthleteWinnerEnum.Red);
            if (added)
                _currentMatch.RedHits.Add(HitEnum.Head);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        /// <summary>
        /// Registra ponto técnico de cabeça para o atleta vermelho.
        /// </summary>
        public void AddRedHeadTechPoint(bool judge = true)
        {
            bool added = this.AddRedPoint(GlobalRules.GetInstance().HeadTechPoints);
            this.AddMatchLog(
                judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard, 
                HitEnum.HeadTech, 
                athlete: AthleteWinnerEnum.Red);
            if (added)
                _currentMatch.RedHits.Add(HitEnum.HeadTech);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        /// <summary>
        /// Registra ponto de corpo para o atleta vermelho (via hardware).
        /// </summary>
        public void AddRedBodyPoint(bool hardware = true)
        {
            // Red mirror of AddBlueBodyPoint; DevicePressBody also enters here for judge-scored
            // red body points.
            if (_delayRedBody) return;
            _delayRedBody = true;
            Task.Delay(delayTimePoint, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() => { _delayRedBody = false; });
            });
            _redBodyKick = true;
            Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
            {
                if (_cts.Token.IsCancellationRequested) return;
                _dispatcher.BeginInvoke(() => { _redBodyKick = false; });
            });
            // Red judges voted first: the red body tech bonus is added and the votes cleared.
            if (_currentMatch.JudgeRedKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
            {
                _currentMatch.JudgeRedKick.Clear();
                _redBodyKick = false;
                _delayRedKick = false;
                this.AddRedBodyTechPoint();
            }
            
            bool added = this.AddRedPoint(GlobalRules.GetInstance().BodyPoints);
            if (added)
                PlayHitBody?.Invoke();
            this.AddMatchLog(
                hardware ? LogHistoryEnum.Hardware : LogHistoryEnum.AddScoreboard, 
                HitEnum.Body, 
                athlete: AthleteWinnerEnum.Red);
            if (added)
                _currentMatch.RedHits.Add(HitEnum.Body);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        // ===== Métodos de ponto vermelho (input manual) =====

        public void AddRedHit()
        {
            // Red sub-threshold body hits are counted for display without adding points.
            if (!_currentMatch.IsRunning) return;
            _currentMatch.RedHits.Add(HitEnum.Hit);
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Hit, DeviceEnum.RedBody, AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Registra ponto técnico de corpo para o atleta vermelho.
        /// </summary>
        public void AddRedBodyTechPoint(bool judge = true)
        {
            // Red body tech bonus; no points outside Running, but always logged.
            bool added = this.AddRedPoint(GlobalRules.GetInstance().BodyTechPoints);
            this.AddMatchLog(
                judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard, 
                HitEnum.BodyTech, 
                athlete: AthleteWinnerEnum.Red);
            if (added)
                _currentMatch.RedHits.Add(HitEnum.BodyTech);
            this.VerifyEndRound();
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
        }

        /// <summary>
        /// Registra ponto de soco técnico para o atleta vermelho.
        /// </summary>
        public void AddRedPunchPoint(bool judge = true)
        {
            // Red punch point from a judge quorum; unlike the blue version no total-points change
            // is raised here, so refresh depends on AddRedPoint's own notification.
            bool added = this.AddRedPoint(GlobalRules.GetInstance().PunchPoints);
            this.AddMatchLog(
                judge ? LogHistoryEnum.Joystick : LogHistoryEnum.AddScoreboard, 
                HitEnum.Punch, 
                athlete: AthleteWinnerEnum.Red);
            if (added)
                PlayHitBody?.Invoke();
            if (added)
                _currentMatch.RedHits.Add(HitEnum.Punch);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto de cabeça anteriormente adicionado ao atleta vermelho.
        /// </summary>
        public void RemoveRedHeadPoint()
        {
            // Undoes one red head point; points are subtracted whether or not a Head entry was
            // present.
            _currentMatch.RedHits.Remove(HitEnum.Head);
            this.RemoveRedPoint(GlobalRules.GetInstance().HeadPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Head, athlete: AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto técnico de cabeça anteriormente adicionado ao atleta vermelho.
        /// </summary>
        public void RemoveRedHeadTechPoint()
        {
            _currentMatch.RedHits.Remove(HitEnum.HeadTech);
            this.RemoveRedPoint(GlobalRules.GetInstance().HeadTechPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.HeadTech, athlete: AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto de corpo anteriormente adicionado ao atleta vermelho.
        /// </summary>
        public void RemoveRedBodyPoint()
        {
            _currentMatch.RedHits.Remove(HitEnum.Body);
            this.RemoveRedPoint(GlobalRules.GetInstance().BodyPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Body, athlete: AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto técnico de corpo anteriormente adicionado ao atleta vermelho.
        /// </summary>
        public void RemoveRedBodyTechPoint()
        {
            _currentMatch.RedHits.Remove(HitEnum.BodyTech);
            this.RemoveRedPoint(GlobalRules.GetInstance().BodyTechPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.BodyTech, athlete: AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove ponto de soco técnico anteriormente adicionado ao atleta vermelho.
        /// </summary>
        public void RemoveRedPunchPoint()
        {
            _currentMatch.RedHits.Remove(HitEnum.Punch);
            this.RemoveRedPoint(GlobalRules.GetInstance().PunchPoints);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.Punch, athlete: AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Adiciona pontos ao atleta azul, se a partida estiver em andamento.
        /// </summary>
        private bool AddBluePoint(int point)
        {
            // The only place blue points grow from scoring, and the only check that the match is
            // running; the result tells callers whether to play sounds and record the hit.
            if (!_currentMatch.IsRunning) return false;
            _currentMatch.BluePoints += point;
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            return true;
        }

        /// <summary>
        /// Remove pontos do atleta azul (não desce abaixo de 0) e atualiza o fim de round.
        /// </summary>
        private void RemoveBluePoint(int point)
        {
            // Floor at zero. Example: 1 point, remove 3 gives -2, then 0.
            _currentMatch.BluePoints -= point;
            if (_currentMatch.BluePoints < 0) _currentMatch.BluePoints = 0;
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Adiciona pontos ao atleta vermelho, se a partida estiver em andamento.
        /// </summary>
        private bool AddRedPoint(int point)
        {
            // Red twin of AddBluePoint: points only while running, false otherwise.
            if (!_currentMatch.IsRunning) return false;
            _currentMatch.RedPoints += point;
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            return true;
        }

        /// <summary>
        /// Remove pontos do atleta vermelho (não desce abaixo de 0) e atualiza o fim de round.
        /// </summary>
        private void RemoveRedPoint(int point)
        {
            // Red removal with the same floor at zero and the same round-end check.
            _currentMatch.RedPoints -= point;
            if (_currentMatch.RedPoints < 0) _currentMatch.RedPoints = 0;
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Verifica se o tempo restante do round está dentro da janela configurada de penalidades tardias (ex.: últimos N segundos).
        /// </summary>
        private bool IsLateRound()
        {
            // Late window in whole seconds of the displayed clock. Example: lateSeconds 10 with
            // 00:08 gives true and with 00:11 false; 00:10.9 reads as 10 s and so counts as late.
            int lateSeconds = _currentMatch.MatchConfiguration.GamJeomLateSeconds;
            // A setting of zero or less turns the late rule off.
            if (lateSeconds <= 0) return false;
            // Reads CurrentTime as shown on screen, so during rest it is the rest clock that is
            // compared.
            return (_currentMatch.CurrentTime.Minute * 60) + _currentMatch.CurrentTime.Second <= lateSeconds;
        }

        /// <summary>
        /// Adiciona penalidade (GamJeom) ao atleta azul. 
        /// Em round tardio (últimos X segundos): pontos extras configurados para o adversário.
        /// </summary>
        /// <param name="pontos">Pontos de penalidade: 1 ou 2. Se nulo, aplica a regra de round tardio.</param>
        public void AddBlueGamJeom(int? pontos = null)
        {
            // Only 1 or 2 is allowed when a value is given; null picks the late-round rule below.
            if (pontos.HasValue && pontos.Value < 1 || pontos.HasValue && pontos.Value > 2)
                throw new ArgumentOutOfRangeException(nameof(pontos), "Valor de penalidade deve ser 1 ou 2.");
            // Penalties have no IsRunning check, so they apply in any match status, unlike
            // scoring.
            PlayDeduction?.Invoke();
            _currentMatch.BlueGamJeom++;

            // An explicit 2 gives red one extra point and counts as a late penalty. Example:
            // pontos 2 gives red +1 and BlueLateGamJeomCount +1.
            int pointsToRed = (pontos ?? 1) - 1;
            if (pointsToRed > 0)
            {
                _currentMatch.RedPoints += pointsToRed;
                _currentMatch.BlueLateGamJeomCount++;
            }
            else if (!pontos.HasValue && this.IsLateRound())
            {
                // With no value given in the late window, red gets GamJeomLatePoints − 1 extra.
                // Example: GamJeomLatePoints 3 gives red +2; with 1, nothing extra, yet the late
                // count still grows.
                int extraForRed = _currentMatch.MatchConfiguration.GamJeomLatePoints - 1;
                if (extraForRed > 0)
                    _currentMatch.RedPoints += extraForRed;
                // Counted even when no extra point was given, so RemoveBlueGamJeom later tries to
                // compensate.
                _currentMatch.BlueLateGamJeomCount++;
            }

            _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueGamJeom));
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            this.AddMatchLog(LogHistoryEnum.AddScoreboard, HitEnum.GamJeom, athlete: AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove penalidade do atleta azul.
        /// </summary>
        public void RemoveBlueGamJeom()
        {
            // With no penalty on record only the notifications and the log run.
            if (_currentMatch.BlueGamJeom > 0)
            {
                _currentMatch.BlueGamJeom--;
                // A late penalty is undone one at a time: one from the late count,
                // GamJeomLatePoints − 1 from red, never below zero. Example: late points 3 and red
                // at 1 give red 0.
                if (_currentMatch.BlueLateGamJeomCount > 0)
                {
                    // Uses the configured late points, not the amount the removed penalty actually
                    // added.
                    int pointsCompensate = _currentMatch.MatchConfiguration.GamJeomLatePoints - 1;
                    if (pointsCompensate > 0)
                        _currentMatch.RedPoints = Math.Max(0, _currentMatch.RedPoints - pointsCompensate);
                    _currentMatch.BlueLateGamJeomCount--;
                }
            }
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueGamJeom));
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_RED_POINTS);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.GamJeom, athlete: AthleteWinnerEnum.Blue);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Adiciona penalidade (GamJeom) ao atleta vermelho.
        /// Em round tardio (últimos X segundos): pontos extras configurados para o adversário.
        /// </summary>
        /// <param name="pontos">Pontos de penalidade: 1 ou 2. Se nulo, aplica a regra de round tardio.</param>
        public void AddRedGamJeom(int? pontos = null)
        {
            if (pontos.HasValue && pontos.Value < 1 || pontos.HasValue && pontos.Value > 2)
                throw new ArgumentOutOfRangeException(nameof(pontos), "Valor de penalidade deve ser 1 ou 2.");

            PlayDeduction?.Invoke();
            _currentMatch.RedGamJeom++;

            int pointsToBlue = (pontos ?? 1) - 1;
            if (pointsToBlue > 0)
            {
                _currentMatch.BluePoints += pointsToBlue;
                _currentMatch.RedLateGamJeomCount++;
            }
            else if (!pontos.HasValue && this.IsLateRound())
            {
                int extraForBlue = _currentMatch.MatchConfiguration.GamJeomLatePoints - 1;
                if (extraForBlue > 0)
                    _currentMatch.BluePoints += extraForBlue;
                _currentMatch.RedLateGamJeomCount++;
            }

            _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedGamJeom));
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            this.AddMatchLog(LogHistoryEnum.AddScoreboard, HitEnum.GamJeom, athlete: AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Remove penalidade do atleta vermelho.
        /// </summary>
        public void RemoveRedGamJeom()
        {
            // Red mirror: takes back one red penalty, and for a recorded late one
            // GamJeomLatePoints − 1 from blue, floored at zero.
            if (_currentMatch.RedGamJeom > 0)
            {
                _currentMatch.RedGamJeom--;
                if (_currentMatch.RedLateGamJeomCount > 0)
                {
                    int pointsCompensate = _currentMatch.MatchConfiguration.GamJeomLatePoints - 1;
                    if (pointsCompensate > 0)
                        _currentMatch.BluePoints = Math.Max(0, _currentMatch.BluePoints - pointsCompensate);
                    _currentMatch.RedLateGamJeomCount--;
                }
            }
            _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedGamJeom));
            _currentMatch.OnPropertyChanged(PROPERTY_TOTAL_BLUE_POINTS);
            this.AddMatchLog(LogHistoryEnum.RemoveScoreboard, HitEnum.GamJeom, athlete: AthleteWinnerEnum.Red);
            this.VerifyEndRound();
        }

        /// <summary>
        /// Ends the match directly: winner and Finished status are set before the log and the
        /// OnMatchFinished callback, so both see the final state.
        /// </summary>
        public void SetWinner(AthleteWinnerEnum athleteWinner)
        {
            _currentMatch.AthleteWinner = athleteWinner;
            _currentMatch.MatchStatus = MatchStatusEnum.Finished;
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            _currentMatch.OnPropertyChanged(nameof(CurrentMatch.IsFinished));
            // Logged after Finished is set, so the log entry carries the final totals and clock.
            this.AddMatchLog(LogHistoryEnum.EndMatch);
            // Static callback, shared by all instances; it is called on the thread that called
            // SetWinner.
            OnMatchFinished?.Invoke(_currentMatch);
        }

        /// <summary>
        /// Marca o atleta azul como vencedor do round 1 (e remove a marca do vermelho).
        /// </summary>
        /// <param name="notify">Se true, notifica a alteração na contagem de rounds vencidos.</param>
        public void AddBlueRound1(bool notify = true)
        {
            // The round number goes into blue's list and leaves red's, so a corrected decision
            // moves the round from one athlete to the other.
            _currentMatch.BlueRoundsWinList.Add(1);
            // Removing an absent number does nothing, so this is safe to call before red ever won
            // round 1.
            _currentMatch.RedRoundsWinList.Remove(1);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        /// <summary>
        /// Marca o atleta azul como vencedor do round 2 (e remove a marca do vermelho).
        /// </summary>
        /// <param name="notify">Se true, notifica a alteração na contagem de rounds vencidos.</param>
        public void AddBlueRound2(bool notify = true)
        {
            // Same move for round 2 toward blue.
            _currentMatch.BlueRoundsWinList.Add(2);
            _currentMatch.RedRoundsWinList.Remove(2);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        /// <summary>
        /// Marca o atleta vermelho como vencedor do round 1 (e remove a marca do azul).
        /// </summary>
        /// <param name="notify">Se true, notifica a alteração na contagem de rounds vencidos.</param>
        public void AddRedRound1(bool notify = true)
        {
            // Round 1 moves to red; notify false lets callers batch several changes and announce
            // once.
            _currentMatch.RedRoundsWinList.Add(1);
            _currentMatch.BlueRoundsWinList.Remove(1);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        /// <summary>
        /// Marca o atleta vermelho como vencedor do round 2 (e remove a marca do azul).
        /// </summary>
        /// <param name="notify">Se true, notifica a alteração na contagem de rounds vencidos.</param>
        public void AddRedRound2(bool notify = true)
        {
            // Round 2 moves to red and leaves blue's list.
            _currentMatch.RedRoundsWinList.Add(2);
            _currentMatch.BlueRoundsWinList.Remove(2);
            if (notify)
            {
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        /// <summary>
        /// Atualiza o número do round atual e limpa as marcas de round vencido >= round.
        /// </summary>
        /// <param name="round">O novo round atual.</param>
        /// <param name="notify">Se true, notifica a alteração de rounds.</param>
        public void SetCurrentRound(int round, bool notify = true)
        {
            // Moves the round counter directly, without the golden-round extension or clock reset
            // of NextRound.
            _currentMatch.CurrentRound = round;

            // Wins for the new round and every later one are dropped. Example: round 2 keeps a win
            // in round 1 but removes wins in rounds 2 and 3.
            _currentMatch.RedRoundsWinList.RemoveAll(x => x >= round);
            _currentMatch.BlueRoundsWinList.RemoveAll(x => x >= round);

            if (notify)
            {
                _currentMatch.OnPropertyChanged(nameof(_currentMatch.CurrentRound));
                _currentMatch.OnPropertyChanged(PROPERTY_BLUE_ROUNDS_WIN);
                _currentMatch.OnPropertyChanged(PROPERTY_RED_ROUNDS_WIN);
            }
        }

        /// <summary>
        /// Solicita à arbitragem (via <see cref="RequestRoundWinner"/>) a decisão do vencedor
        /// do round fora do relógio. Retorna o vencedor escolhido, ou <c>default</c>
        /// se a arbitragem não estiver disponível/decidido.
        /// </summary>
        protected AthleteWinnerEnum? SolicitarVencedorRound(DecisaoDeDesempate decisao)
        {
            // One request per round: a repeated call in the same round returns null without asking
            // again.
            if (this._roundComDecisaoSolicitada == _currentMatch.CurrentRound)
                return null;

            // Set before the callback runs, so a reentrant call from inside it also returns null.
            this._roundComDecisaoSolicitada = _currentMatch.CurrentRound;
            // Marks the round decided, which keeps Timer_Tick from running EndRound and RestTime
            // over this decision.
            this.MarcarDecisaoDoRound();

            // Without a callback the round is left pending instead of ending the match; NextRound
            // clears the pending state.
            if (RequestRoundWinner == null)
            {
                this._decisaoDeVencedorPendente = true;
                return null;
            }

            // The clock stops and the match pauses before asking, so no time runs while the
            // referee decides.
            _timer.Stop();
            _currentMatch.MatchStatus = MatchStatusEnum.Paused;
            _currentMatch.OnPropertyChanged(PROPERTY_STATUS);
            // Synchronous call: this method and the dispatcher thread wait until the callback
            // returns.
            AthleteWinnerEnum? vencedor = RequestRoundWinner(decisao);

            // No answer or None leaves the decision pending; callers then see null or None and
            // declare nothing.
            if (!vencedor.HasValue || vencedor.Value == AthleteWinnerEnum.None)
                this._decisaoDeVencedorPendente = true;

            return vencedor;
        }

        /// <summary>
        /// Pede à arbitragem o vencedor, e, se houver decisão, declara a vitória.
        /// Retorna <c>false</c> se a arbitragem não estiver disponível (aguardando manual).
        /// O motivo segue <see cref="DecisaoDeDesempate.Motivo"/> — DecisaoDeSuperioridade por padrão.
        /// </summary>
        protected bool ConfirmarVencedorComArbitro(DecisaoDeDesempate decisao)
        {
            // A null decision throws before any guard field is touched.
            ArgumentNullException.ThrowIfNull(decisao);

            // Returns null on a repeated request, a missing callback or a referee who picked none;
            // all of these give false.
            var vencedor = this.SolicitarVencedorRound(decisao);
            if (!vencedor.HasValue || vencedor.Value == AthleteWinnerEnum.None)
                return false;

            // If the referee picks someone other than the proposed winner, the reason recorded
            // becomes DecisaoDeSuperioridade instead of the reason proposed.
            var motivo = vencedor == decisao.Vencedor
                ? decisao.Motivo
                : MotivoVitoriaEnum.DecisaoDeSuperioridade;

            // Any answer other than Blue, after the None check, is treated as red.
            if (vencedor == AthleteWinnerEnum.Blue)
                this.DeclareBlueWin(motivo);
            else
                this.DeclareRedWin(motivo);

            return true;
        }

        /// <summary>
        /// True once this round was marked by RestTime or SolicitarVencedorRound; subclasses use it
        /// to avoid deciding a round twice.
        /// </summary>
        protected bool RoundJaDecidido => this._roundComDecisaoAvaliada == _currentMatch.CurrentRound;
        /// <summary>
        /// True from an unanswered referee request until NextRound.
        /// </summary>
        protected bool AguardandoDecisaoDeVencedor => this._decisaoDeVencedorPendente;

        /// <summary>
        /// Called before any decision work, so even a failed request blocks a second automatic end
        /// for this round.
        /// </summary>
        private void MarcarDecisaoDoRound()
        {
            this._roundComDecisaoAvaliada = _currentMatch.CurrentRound;
        }

        /// <summary>
        /// Declara vencedor do round se os critérios forem decisivos.
        /// </summary>
        protected bool DeclararVencedorSePossivel(bool azulVence, bool vermelhoVence, MotivoVitoriaEnum motivo)
        {
            // Both true or both false means no decision; nothing is declared and false is
            // returned, leaving the next criterion to the caller.
            if (azulVence == vermelhoVence) return false;
            if (azulVence)
                this.DeclareBlueWin(motivo);
            else
                this.DeclareRedWin(motivo);
            return true;
        }

        // ===== Métodos padrão de input de device =====

        /// <summary>
        /// Processa pressão de técnica de chute/corpo no dispositivo.
        /// </summary>
        /// <param name="deviceEnum">Dispositivo pressionado.</param>
        /// <param name="athleteWinnerEnum">Atleta vencedor selecionado.</param>
        public void DevicePressBodyTech(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            // Tech votes pair with a recent sensor hit. Example with quorum 2: a head sensor hit
            // sets _blueHeadKick; judge 1 opens the window, judge 2 brings the count to 2,
            // AddBlueHeadTechPoint runs and the window closes. Without a sensor hit the votes
            // expire after 1500 ms.
            if (athleteWinnerEnum == AthleteWinnerEnum.Blue)
            {
                // The first press opens a 1500 ms window; later presses in that window go to the
                // else branch.
                if (!_delayBlueKick)
                {
                    _delayBlueKick = true;
                    _currentMatch.JudgeBlueKick.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.BodyTech, deviceEnum, AthleteWinnerEnum.Blue);

                    // With a quorum of one the first press alone awards the bonus for each sensor
                    // flag still set.
                    if (_currentMatch.JudgeBlueKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                    {
                        if (_blueHeadKick)
                        {
                            this.AddBlueHeadTechPoint();
                        }
                        if (_blueBodyKick)
                        {
                            this.AddBlueBodyTechPoint();
                        }
                    }

                    // Expiry always closes the window and drops the votes, whether or not a bonus
                    // was awarded.
                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayBlueKick = false;
                            _currentMatch.JudgeBlueKick.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_TECH);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_TECH);
                }
                else
                {
                    // A device votes at most once per window; repeated presses from the same judge
                    // are ignored.
                    if (!_currentMatch.JudgeBlueKick.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeBlueKick.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.BodyTech, deviceEnum, AthleteWinnerEnum.Blue);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_TECH);

                        // Reaching quorum on a later press pairs with whichever sensor flags are
                        // still set; each matched flag closes the window at once.
                        if (_currentMatch.JudgeBlueKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            if (_blueHeadKick)
                            {
                                // With a quorum of one the opening press already awarded the
                                // bonus, so this press must not award it again.
                                if (GlobalRules.GetInstance().JudgesCountToConfirm > 1)
                                    this.AddBlueHeadTechPoint();
                                _blueHeadKick = false;
                                _delayBlueKick = false;
                                _currentMatch.JudgeBlueKick.Clear();
                            }
                            if (_blueBodyKick)
                            {
                                if (GlobalRules.GetInstance().JudgesCountToConfirm > 1)
                                    this.AddBlueBodyTechPoint();
                                _blueBodyKick = false;
                                _delayBlueKick = false;
                                _currentMatch.JudgeBlueKick.Clear();
                            }
                        }
                        
                        // With all three judges voted and no sensor match, the list stays filled
                        // and the view is refreshed a second later.
                        if (_currentMatch.JudgeBlueKick.Count == 3)
                        {
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_TECH);
                                });
                            });
                        }
                    }
                }
            }
            else if (athleteWinnerEnum == AthleteWinnerEnum.Red)
            {
                // Red mirror of the blue tech vote: the first press opens the red kick window.
                if (!_delayRedKick)
                {
                    _delayRedKick = true;
                    _currentMatch.JudgeRedKick.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.BodyTech, deviceEnum, AthleteWinnerEnum.Red);

                    // Quorum of one on the first red press awards a bonus for each red sensor flag
                    // set.
                    if (_currentMatch.JudgeRedKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                    {
                        if (_redHeadKick)
                        {
                            this.AddRedHeadTechPoint();
                        }
                        if (_redBodyKick)
                        {
                            this.AddRedBodyTechPoint();
                        }
                    }

                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayRedKick = false;
                            _currentMatch.JudgeRedKick.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_TECH);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_TECH);
                }
                else
                {
                    // Later red presses count once per device; the same judge pressing again is
                    // ignored.
                    if (!_currentMatch.JudgeRedKick.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeRedKick.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.BodyTech, deviceEnum, AthleteWinnerEnum.Red);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_TECH);

                        // Later quorum pairs with the red head or body sensor flag and closes the
                        // window for each match.
                        if (_currentMatch.JudgeRedKick.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            if (_redHeadKick)
                            {
                                if (GlobalRules.GetInstance().JudgesCountToConfirm > 1)
                                    this.AddRedHeadTechPoint();
                                _redHeadKick = false;
                                _delayRedKick = false;
                                _currentMatch.JudgeRedKick.Clear();
                            }
                            if (_redBodyKick)
                            {
                                if (GlobalRules.GetInstance().JudgesCountToConfirm > 1)
                                    this.AddRedBodyTechPoint();
                                _redBodyKick = false;
                                _delayRedKick = false;
                                _currentMatch.JudgeRedKick.Clear();
                            }

                        }
                        
                        if (_currentMatch.JudgeRedKick.Count == 3)
                        {
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_TECH);
                                });
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Processa pressão de soco no dispositivo.
        /// </summary>
        /// <param name="deviceEnum">Dispositivo pressionado.</param>
        /// <param name="athleteWinnerEnum">Atleta vencedor selecionado.</param>
        public void DevicePressPunch(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            // Punch points need no sensor: enough distinct judges pressing within one 1500 ms
            // window award AddBluePunchPoint once.
            if (athleteWinnerEnum == AthleteWinnerEnum.Blue)
            {
                // First press opens the window and casts the first vote.
                if (!_delayBluePunch)
                {
                    _delayBluePunch = true;
                    _currentMatch.JudgeBluePunch.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Punch, deviceEnum, AthleteWinnerEnum.Blue);

                    // With a quorum of one the point is awarded on the opening press.
                    if (_currentMatch.JudgeBluePunch.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                    {
                        this.AddBluePunchPoint();
                    }

                    // The window always ends after 1500 ms, clearing the votes even when a point
                    // was awarded.
                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayBluePunch = false;
                            _currentMatch.JudgeBluePunch.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_PUNCH);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_PUNCH);
                }
                else
                {
                    // Once quorum was reached, further presses are ignored until the window
                    // expires, so one punch cannot score twice.
                    if (_currentMatch.JudgeBluePunch.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                        return;
                    if (!_currentMatch.JudgeBluePunch.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeBluePunch.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Punch, deviceEnum, AthleteWinnerEnum.Blue);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_PUNCH);

                        // The quorum > 1 check keeps a quorum of one from awarding again on a
                        // second press.
                        if (_currentMatch.JudgeBluePunch.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            if (GlobalRules.GetInstance().JudgesCountToConfirm > 1)
                                this.AddBluePunchPoint();
                        }
                        else if (_currentMatch.JudgeBluePunch.Count == 3)
                        {
                            // Reached only when the quorum exceeds three and all three judges
                            // voted; the window is reset so voting can start over.
                            _delayBluePunch = false;
                            _currentMatch.JudgeBluePunch.Clear();
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_PUNCH);
                                });
                            });
                        }
                    }
                }
            }
            else if (athleteWinnerEnum == AthleteWinnerEnum.Red)
            {
                // Red punch mirror: first press opens the red window and may award at a quorum of
                // one.
                if (!_delayRedPunch)
                {
                    _delayRedPunch = true;
                    _currentMatch.JudgeRedPunch.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Punch, deviceEnum, AthleteWinnerEnum.Red);

                    if (_currentMatch.JudgeRedPunch.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                    {
                        this.AddRedPunchPoint();
                    }

                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayRedPunch = false;
                            _currentMatch.JudgeRedPunch.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_PUNCH);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_PUNCH);
                }
                else
                {
                    // After the red quorum is met later presses are dropped until expiry.
                    if (_currentMatch.JudgeRedPunch.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                        return;
                    if (!_currentMatch.JudgeRedPunch.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeRedPunch.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Punch, deviceEnum, AthleteWinnerEnum.Red);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_PUNCH);

                        if (_currentMatch.JudgeRedPunch.Count >= GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            if (GlobalRules.GetInstance().JudgesCountToConfirm > 1)
                                this.AddRedPunchPoint();
                        }
                        else if (_currentMatch.JudgeRedPunch.Count == 3)
                        {
                            _delayRedPunch = false;
                            _currentMatch.JudgeRedPunch.Clear();
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_PUNCH);
                                });
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Processa pressão de corpo no dispositivo.
        /// </summary>
        /// <param name="deviceEnum">Dispositivo pressionado.</param>
        /// <param name="athleteWinnerEnum">Atleta vencedor selecionado.</param>
        public void DevicePressBody(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            // Used when body sensors are disabled on every board, so judges score the body point
            // themselves; the point then goes through AddBlueBodyPoint like a sensor hit.
            if (athleteWinnerEnum == AthleteWinnerEnum.Blue)
            {
                // The opening press records a vote only; a point needs a later press from another
                // device whose count equals the quorum.
                if (!_delayBluePoint)
                {
                    _delayBluePoint = true;
                    _currentMatch.JudgeBlueBody.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Body, deviceEnum, AthleteWinnerEnum.Blue);

                    // Ends the window after 1500 ms and drops the collected votes.
                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayBluePoint = false;
                            _currentMatch.JudgeBlueBody.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_BODY);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_BODY);
                }
                else
                {
                    // Each device votes once per window; the quorum check uses equality, so it
                    // fires once as the count passes through the quorum.
                    if (!_currentMatch.JudgeBlueBody.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeBlueBody.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Body, deviceEnum, AthleteWinnerEnum.Blue);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_BODY);

                        if (_currentMatch.JudgeBlueBody.Count == GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            // The point goes through the sensor path, so it is debounced for 50 ms
                            // and logged as a Hardware entry. Unlocking right away lets the next
                            // kick start a new window.
                            this.AddBlueBodyPoint();
                            _delayBluePoint = false;
                            _currentMatch.JudgeBlueBody.Clear();
                            // The one-second refresh only re-announces the already cleared vote
                            // list to the view.
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_BODY);
                                });
                            });
                        }
                    }
                }
            }
            else if (athleteWinnerEnum == AthleteWinnerEnum.Red)
            {
                // Red body voting mirrors blue, using _delayRedPoint and JudgeRedBody.
                if (!_delayRedPoint)
                {
                    _delayRedPoint = true;
                    _currentMatch.JudgeRedBody.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Body, deviceEnum, AthleteWinnerEnum.Red);

                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayRedPoint = false;
                            _currentMatch.JudgeRedBody.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_BODY);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_BODY);
                }
                else
                {
                    if (!_currentMatch.JudgeRedBody.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeRedBody.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Body, deviceEnum, AthleteWinnerEnum.Red);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_BODY);

                        // At exactly the quorum the red body point goes through AddRedBodyPoint
                        // and the window reopens.
                        if (_currentMatch.JudgeRedBody.Count == GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            this.AddRedBodyPoint();
                            _delayRedPoint = false;
                            _currentMatch.JudgeRedBody.Clear();
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_BODY);
                                });
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Processa pressão de cabeça no dispositivo.
        /// </summary>
        /// <param name="deviceEnum">Dispositivo pressionado.</param>
        /// <param name="athleteWinnerEnum">Atleta vencedor selecionado.</param>
        public void DevicePressHead(DeviceEnum deviceEnum, AthleteWinnerEnum athleteWinnerEnum)
        {
            // Head voting, used when head sensors are disabled on every board, follows the body
            // voting flow but fills JudgeBlueHead and scores through AddBlueHeadPoint.
            if (athleteWinnerEnum == AthleteWinnerEnum.Blue)
            {
                // Shares _delayBluePoint with body voting, so an open body window puts head
                // presses in the later-press branch.
                if (!_delayBluePoint)
                {
                    _delayBluePoint = true;
                    _currentMatch.JudgeBlueHead.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Head, deviceEnum, AthleteWinnerEnum.Blue);

                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayBluePoint = false;
                            _currentMatch.JudgeBlueHead.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_HEAD);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_HEAD);
                }
                else
                {
                    if (!_currentMatch.JudgeBlueHead.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeBlueHead.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Head, deviceEnum, AthleteWinnerEnum.Blue);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_HEAD);

                        // At exactly the quorum the head point goes through the sensor method,
                        // which also adds a tech bonus if enough kick votes are pending.
                        if (_currentMatch.JudgeBlueHead.Count == GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            this.AddBlueHeadPoint();
                            _delayBluePoint = false;
                            _currentMatch.JudgeBlueHead.Clear();
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_BLUE_HEAD);
                                });
                            });
                        }
                    }
                }
            }
            else if (athleteWinnerEnum == AthleteWinnerEnum.Red)
            {
                // Red head voting mirrors blue with JudgeRedHead and _delayRedPoint.
                if (!_delayRedPoint)
                {
                    _delayRedPoint = true;
                    _currentMatch.JudgeRedHead.Add(deviceEnum);
                    this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Head, deviceEnum, AthleteWinnerEnum.Red);

                    Task.Delay(delayTimeJoystick, _cts.Token).ContinueWith(task =>
                    {
                        if (_cts.Token.IsCancellationRequested) return;
                        _dispatcher.BeginInvoke(() =>
                        {
                            _delayRedPoint = false;
                            _currentMatch.JudgeRedHead.Clear();
                            _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_HEAD);
                        });
                    });

                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_HEAD);
                }
                else
                {
                    if (!_currentMatch.JudgeRedHead.Contains(deviceEnum))
                    {
                        _currentMatch.JudgeRedHead.Add(deviceEnum);
                        this.AddMatchLog(LogHistoryEnum.Joystick, HitEnum.Head, deviceEnum, AthleteWinnerEnum.Red);
                        _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_HEAD);

                        // Quorum reached: AddRedHeadPoint scores and the red window reopens at
                        // once.
                        if (_currentMatch.JudgeRedHead.Count == GlobalRules.GetInstance().JudgesCountToConfirm)
                        {
                            this.AddRedHeadPoint();
                            _delayRedPoint = false;
                            _currentMatch.JudgeRedHead.Clear();
                            Task.Delay(1000, _cts.Token).ContinueWith(task =>
                            {
                                if (_cts.Token.IsCancellationRequested) return;
                                _dispatcher.BeginInvoke(() =>
                                {
                                    _currentMatch.OnPropertyChanged(PROPERTY_JUDGE_RED_HEAD);
                                });
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Processa frames recebidos das placas seriais (botões dos juízes e sensores eletrônicos).
        /// Atualiza CurrentMatch.BlueHit/RedHit para a UI.
        /// </summary>
        public void Update(FrameRecept frameRecept)
        {
            // Frames arrive on a background thread; they are ignored unless the match is running
            // when they arrive.
            if (frameRecept == null) return;
            if (!_currentMatch.IsRunning) return;

            // Decided before marshalling so the queued action only reads values already taken from
            // the frame.
            bool isJudgeDevice = JudgeDevices.Contains(frameRecept.Device);
            // Sensor frames of zero or less are dropped early; judge frames may carry 0, which is
            // a valid button code.
            if (!isJudgeDevice && frameRecept.Value <= 0) return;

            // Marshal para thread UI para manipular ObservableCollection (CurrentMatch.BlueHits/RedHits).
            // Sem isso, CrossThreadException é lançada quando BlueHits.Add executa em thread do pooled IO.
            _dispatcher.BeginInvoke(DispatcherPriority.Send, () =>
            {
                // Checked again on the dispatcher thread, since the match may have paused between
                // queuing and running.
                if (!_currentMatch.IsRunning) return;

                if (isJudgeDevice)
                {
                    // Button codes: 0 blue punch, 1 blue body, 2 red body, 3 red punch, 4 blue
                    // head, 5 red head; any other value is ignored.
                    switch (frameRecept.Value)
                    {
                        case 0:
                            this.DevicePressPunch(frameRecept.Device, AthleteWinnerEnum.Blue);
                            break;
                        case 1:
                            // With body sensors off on every board judges score body points
                            // directly; otherwise the body button is a tech vote paired with
                            // sensor hits.
                            if (SerialConnection.GetAllInstance().All(x => !x.BodyEnabled))
                                this.DevicePressBody(frameRecept.Device, AthleteWinnerEnum.Blue);
                            else
                                this.DevicePressBodyTech(frameRecept.Device, AthleteWinnerEnum.Blue);
                            break;
                        case 2:
                            if (SerialConnection.GetAllInstance().All(x => !x.BodyEnabled))
                                this.DevicePressBody(frameRecept.Device, AthleteWinnerEnum.Red);
                            else
                                this.DevicePressBodyTech(frameRecept.Device, AthleteWinnerEnum.Red);
                            break;
                        case 3:
                            this.DevicePressPunch(frameRecept.Device, AthleteWinnerEnum.Red);
                            break;
                        case 4:
                            // Head buttons count only when every board has head sensors off;
                            // otherwise the press is ignored.
                            if (SerialConnection.GetAllInstance().All(x => !x.HeadEnabled))
                                this.DevicePressHead(frameRecept.Device, AthleteWinnerEnum.Blue);
                            break;
                        case 5:
                            if (SerialConnection.GetAllInstance().All(x => !x.HeadEnabled))
                                this.DevicePressHead(frameRecept.Device, AthleteWinnerEnum.Red);
                            break;
                    }
                }
                else
                {
                    // Always true here, since non-positive sensor values were dropped before
                    // queuing.
                    if (frameRecept.Value > 0)
                    {
                        switch (frameRecept.Device)
                        {
                            // Azul body — frameRecept.Value carrega a magnitude
                            case DeviceEnum.BlueBody:
                                // Magnitude is shown first, then compared with BodyLevel. Example:
                                // BodyLevel 20 makes 25 a point, while 20 is only recorded as a
                                // hit.
                                _currentMatch.BlueHit = frameRecept.Value;
                                _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueHit));
                                if (frameRecept.Value > _currentMatch.MatchConfiguration.BodyLevel)
                                    this.AddBlueBodyPoint();
                                else
                                    this.AddBlueHit();
                                break;
                            
                            // Vermelho body
                            case DeviceEnum.RedBody:
                                _currentMatch.RedHit = frameRecept.Value;
                                _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedHit));
                                if (frameRecept.Value > _currentMatch.MatchConfiguration.BodyLevel)
                                    this.AddRedBodyPoint();
                                else
                                    this.AddRedHit();
                                break;

                            // Azul headpoints
                            case DeviceEnum.BlueHead:
                                _currentMatch.BlueHit = frameRecept.Value;
                                _currentMatch.OnPropertyChanged(nameof(_currentMatch.BlueHit));
                                // A head impact at or below HeadLevel is shown but neither scored
                                // nor recorded as a hit.
                                if (frameRecept.Value > _currentMatch.MatchConfiguration.HeadLevel)
                                    this.AddBlueHeadPoint();
                                break;

                            // Vermelho headpoints
                            case DeviceEnum.RedHead:
                                _currentMatch.RedHit = frameRecept.Value;
                                _currentMatch.OnPropertyChanged(nameof(_currentMatch.RedHit));
                                // Red head mirrors blue: magnitude shown, scored only above
                                // HeadLevel.
                                if (frameRecept.Value > _currentMatch.MatchConfiguration.HeadLevel)
                                    this.AddRedHeadPoint();
                                break;
                        }
                    }
                }
            });
        }

        // ===== Log da partida =====

        /// <summary>
        /// Adiciona um log de evento da partida (pontuação, aviso, fim de round) para rastreabilidade e cross-screen sync.
        /// </summary>
        /// <param name="logHistory">Tipo do evento registrado.</param>
        /// <param name="hit">Tipo de acerto (opcional).</param>
        /// <param name="device">Dispositivo que originou o acerto (opcional).</param>
        /// <param name="athlete">Atleta de origem do evento (opcional).</param>
        /// <param name="motivo">Motivo da vitória (opcional).</param>
        protected void AddMatchLog(LogHistoryEnum logHistory, HitEnum? hit = null,
            DeviceEnum? device = null, AthleteWinnerEnum? athlete = null, MotivoVitoriaEnum? motivo = null)
        {
            // A snapshot: totals, round and clock are copied when the event happens, so later
            // changes do not alter the entry; PointsAdded is always 0.
            var matchLog = new MatchLog
            {
                Device = device,
                Hit = hit,
                MotivoVitoria = motivo,
                Time = DateTime.Now,
                Round = _currentMatch.CurrentRound,
                RoundTime = _currentMatch.CurrentTime,
                History = logHistory,
                Athlete = athlete,
                TotalBluePoints = _currentMatch.TotalBluePoints,
                TotalRedPoints = _currentMatch.TotalRedPoints,
                PointsAdded = 0
            };

            // The in-memory log gets every entry; LogAdicionado then runs synchronously on the
            // calling thread.
            _currentMatch.MatchLogs.Add(matchLog);
            // Static event shared by every instance; subscribers receive entries from whichever
            // match logged them.
            LogAdicionado?.Invoke(matchLog);

            // Only matches with a FightId are saved to the database.
            if (_currentMatch.FightId.HasValue)
            {
                // FightId is set only after LogAdicionado was raised.
                matchLog.FightId = _currentMatch.FightId.Value;
                // The save runs in the background and is not awaited, so saves can finish in any
                // order and the caller never waits on the database.
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    try
                    {
                        // A new context per entry keeps concurrent saves from sharing one context;
                        // any exception from the save is caught and discarded.
                        using var db = new Data.BaseContext();
                        db.MatchLogs.Add(matchLog);
                        await db.SaveChangesAsync();
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Stops the clock, cancels the delay tasks and detaches from all five boards, in that
        /// order, so no new frames or window resets reach this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Stop();
                _timer.Tick -= Timer_Tick;

                // Cancela tasks de delay antes de desanexar observers
                _cts.Cancel();

                // Detaching stops boards from calling Update on a disposed instance.
                SerialConnection.GetInstance(NumberBoardEnum.BoardZero).Detach(this);
                SerialConnection.GetInstance(NumberBoardEnum.BoardOne).Detach(this);
                SerialConnection.GetInstance(NumberBoardEnum.BoardTwo).Detach(this);
                SerialConnection.GetInstance(NumberBoardEnum.BoardThree).Detach(this);
                SerialConnection.GetInstance(NumberBoardEnum.BoardFour).Detach(this);
            }
        }

        /// <summary>
        /// Public entry for the dispose pattern; subclasses extend cleanup by overriding
        /// Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
