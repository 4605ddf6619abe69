/*
 * Holds the live state of one match: scores, penalties, hit and judge-vote lists, round clock,
 * status, athlete identity and sensor readiness. The constructor seeds it from a
 * MatchConfiguration and, when the serial link reports a connection, from that link's sensor
 * flags. Properties are plain auto-properties that raise no notification, so callers change them
 * and then call OnPropertyChanged. ZerarPontos resets scoring within a match, and Clone produces a
 * snapshot whose lists can change independently of the original.
 */
using CrossCutting.Settings;
using Domain.Enums;
using System.ComponentModel;

namespace Domain.Entities
{
    public class CurrentMatch : INotifyPropertyChanged, ICloneable
    {
        public List<MatchLog> MatchLogs { get; set; }

        public MatchConfiguration MatchConfiguration { get; set; }

        #region Atleta Azul log data
        public List<HitEnum> BlueHits { get; set; }

        #endregion

        #region Atleta Vermelho log data
        public List<HitEnum> RedHits { get; set; }

        #endregion

        #region Juizes log data
        /// <summary>
        /// Setters are private, so only the constructor and Clone replace these lists; other code
        /// changes only their contents.
        /// </summary>
        public List<DeviceEnum> JudgeBluePunch { get; private set; }
        public List<DeviceEnum> JudgeRedPunch { get; private set; }
        public List<DeviceEnum> JudgeBlueHead { get; private set; }
        public List<DeviceEnum> JudgeRedHead { get; private set; }
        public List<DeviceEnum> JudgeBlueBody { get; private set; }
        public List<DeviceEnum> JudgeRedBody { get; private set; }
        public List<DeviceEnum> JudgeBlueKick { get; private set; }
        public List<DeviceEnum> JudgeRedKick { get; private set; }

        #endregion
        public bool IsConfigured { get; set; }
        public string? BlueName { get; set; }
        public string? RedName { get; set; }
        public string? BlueSigla { get; set; }
        public string? RedSigla { get; set; }
        public byte[]? BlueLogoAcademia { get; set; }
        public byte[]? RedLogoAcademia { get; set; }
        public string? MatchNumber { get; set; }

        // Luta(row) em curso.
        public int? FightId { get; set; }

        public int BluePoints { get; set; }
        public int RedPoints { get; set; }
        public int BlueGamJeom { get; set; }
        public int RedGamJeom { get; set; }
        public int BlueLateGamJeomCount { get; set; }
        public int RedLateGamJeomCount { get; set; }

        // 12.5.a — total de pontos = pontos efetivos + GamJeom recebidos do adversário
        // (regra ITTF 12.5.b: GamJeom do adversário entra na soma do próprio atleta).
        public int TotalBluePoints => BluePoints + RedGamJeom;
        /// <summary>
        /// Example: RedPoints 5 and BlueGamJeom 2 give TotalRedPoints 7.
        /// </summary>
        public int TotalRedPoints => RedPoints + BlueGamJeom;

        public int BlueHit { get; set; }
        public int RedHit { get; set; }

        public int CurrentRound { get; set; }

        public DateTime CurrentTime { get; set; }

        // 12.6.d — Indica se a luta esta em Golden Round
        public bool IsGoldenRound { get; set; }

        public MatchStatusEnum MatchStatus { get; set; }
        public bool IsReady { get; set; }

        /// <summary>
        /// These flags are read from MatchStatus, so they change only when MatchStatus is assigned.
        /// </summary>
        public bool IsPaused => MatchStatus == MatchStatusEnum.Paused;
        public bool IsKyeShi => MatchStatus == MatchStatusEnum.KyeShiTime;
        public bool IsRunning => MatchStatus == MatchStatusEnum.Running;
        public bool IsNotInitialized => MatchStatus == MatchStatusEnum.NotInitialized;
        public bool IsRestTime => MatchStatus == MatchStatusEnum.RestTime;
        public bool IsFinished => MatchStatus == MatchStatusEnum.Finished;
        public bool IsReadyToStart => MatchStatus == MatchStatusEnum.ReadyToStart;

        public DateTime CurrentKyeShiTime { get; set; }
        /// <summary>
        /// Minutes and seconds become one total-seconds count with at least two digits, e.g. 1:05
        /// gives "65" and 0:07 gives "07"; any hour part is ignored.
        /// </summary>
        public string CurrentKyeShiTimeString => $"{CurrentKyeShiTime.Minute * 60 + CurrentKyeShiTime.Second:00}";
        /// <summary>
        /// From 10 seconds up the clock reads m:ss (2:05 gives "2:05"); below 10 seconds it reads
        /// seconds and hundredths (9.45 s gives "9:45").
        /// </summary>
        public string CurrentRoundTimeString =>
            CurrentTime.TimeOfDay >= TimeSpan.FromSeconds(10) ? $"{CurrentTime.Minute:0}:{CurrentTime.Second:00}" : $"{CurrentTime.Second:0}:{CurrentTime.Millisecond / 10:00}";

        public AthleteWinnerEnum AthleteWinner { get; set; }
        public AthleteWinnerEnum AthleteWinning { get; set; }

        /// <summary>
        /// MaxLife has a private setter and nothing here assigns it, so it stays 100.
        /// </summary>
        public int MaxLife { get; private set; } = 100;
        public int BlueLifePoints { get; set; } = 100;
        public int RedLifePoints { get; set; } = 100;

        public List<int> BlueRoundsWinList { get; set; }
        /// <summary>
        /// Rounds won are counted from the lists, so adding a round number to a list is what raises
        /// the count.
        /// </summary>
        public int BlueRoundsWin => BlueRoundsWinList.Count;
        public List<int> RedRoundsWinList { get; set; }
        public int RedRoundsWin => RedRoundsWinList.Count;

        public bool HardwareTest { get; set; }

        public bool BlueBodySensor { get; set; }
        public bool BlueHeadSensor { get; set; }

        public bool RedBodySensor { get; set; }
        public bool RedHeadSensor { get; set; }

        /// <summary>
        /// Throws ArgumentNullException on a null configuration. The clock starts on DateTime's
        /// default day with only RoundTime's minutes and seconds added, so a 2:00 RoundTime gives a
        /// TimeOfDay of 2:00 and any hour part is dropped.
        /// </summary>
        public CurrentMatch(MatchConfiguration matchConfiguration)
        {
            ArgumentNullException.ThrowIfNull(matchConfiguration);

            MatchConfiguration = matchConfiguration;
            MatchStatus = MatchStatusEnum.NotInitialized;
            CurrentRound = 1;

            BlueHits = [];
            RedHits = [];
            JudgeBluePunch = [];
            JudgeRedPunch = [];
            JudgeBlueHead = [];
            JudgeRedHead = [];
            JudgeBlueBody = [];
            JudgeRedBody = [];
            JudgeBlueKick = [];
            JudgeRedKick = [];
            BlueRoundsWinList = [];
            RedRoundsWinList = [];

            CurrentTime = default(DateTime).AddMinutes(matchConfiguration.RoundTime.Minute).AddSeconds(matchConfiguration.RoundTime.Second);

            MatchLogs = [];

            SerialConnection serialConnection = SerialConnection.GetInstance(0);

            // When the serial link is not connected, the four sensor flags keep their default of
            // false.
            if (serialConnection.IsConnected)
            {
                // Sensor desabilitado conta como pronto; habilitado, exige conexão.
                BlueBodySensor = !serialConnection.BodyEnabled || serialConnection.BlueBodyIsConnected;
                BlueHeadSensor = !serialConnection.HeadEnabled || serialConnection.BlueHeadIsConnected;
                RedBodySensor = !serialConnection.BodyEnabled || serialConnection.RedBodyIsConnected;
                RedHeadSensor = !serialConnection.HeadEnabled || serialConnection.RedHeadIsConnected;
            }
        }

        /// <summary>
        /// Clears points, GamJeom, late GamJeom counts, hit lists and the current leader; rounds
        /// won, clock, status, life points, judge lists and logs stay as they are. A single
        /// notification named "currentMatch" is raised rather than one per property.
        /// </summary>
        public void ZerarPontos()
        {
            BluePoints = 0;
            RedPoints = 0;
            BlueGamJeom = 0;
            RedGamJeom = 0;
            BlueLateGamJeomCount = 0;
            RedLateGamJeomCount = 0;

            BlueHits.Clear();
            RedHits.Clear();

            AthleteWinning = AthleteWinnerEnum.None;

            OnPropertyChanged("currentMatch");
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// No auto-property here calls this, so bindings refresh only when callers raise it with a
        /// matching name.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// MemberwiseClone also copies the PropertyChanged delegate, so the clone notifies the same
        /// subscribers. MatchConfiguration, the logo arrays and the MatchLog items stay shared with
        /// the original; only the list containers below are new.
        /// </summary>
        public object Clone()
        {
            CurrentMatch currentMatch = (CurrentMatch)MemberwiseClone();

            // Listas serao apenas clonadas. Para que o objeto altere a lista clonada,
            // reatribuimos o valor da lista setada por MemberwiseClone.
            currentMatch.BlueHits = new List<HitEnum>(BlueHits);
            currentMatch.RedHits = new List<HitEnum>(RedHits);
            currentMatch.JudgeBluePunch = new List<DeviceEnum>(JudgeBluePunch);
            currentMatch.JudgeRedPunch = new List<DeviceEnum>(JudgeRedPunch);
            currentMatch.JudgeBlueHead = new List<DeviceEnum>(JudgeBlueHead);
            currentMatch.JudgeRedHead = new List<DeviceEnum>(JudgeRedHead);
            currentMatch.JudgeBlueBody = new List<DeviceEnum>(JudgeBlueBody);
            currentMatch.JudgeRedBody = new List<DeviceEnum>(JudgeRedBody);
            currentMatch.JudgeBlueKick = new List<DeviceEnum>(JudgeBlueKick);
            currentMatch.JudgeRedKick = new List<DeviceEnum>(JudgeRedKick);
            currentMatch.BlueRoundsWinList = new List<int>(BlueRoundsWinList);
            currentMatch.RedRoundsWinList = new List<int>(RedRoundsWinList);
            currentMatch.MatchLogs = new List<MatchLog>(MatchLogs);

            return currentMatch;
        }
    }
}
