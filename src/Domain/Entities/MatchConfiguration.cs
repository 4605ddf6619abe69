using Domain.Enums;
using System;

namespace Domain.Entities
{
    /// <summary>
    /// Match rules set for one fight; times are stored as DateTime, so only their time-of-day part
    /// is meaningful as a duration.
    /// </summary>
    public class MatchConfiguration
    {
        public int Id { get; set; }
        public int DifferentialScore { get; set; }
        public int MaxGamJeom { get; set; }
        public int Rounds { get; set; }
        public DateTime RoundTime { get; set; }
        public DateTime KyeShiTime { get; set; }
        public DateTime RestTime { get; set; }
        public DateTime GoldenRoundTime { get; set; }
        public int BodyLevel { get; set; }
        public int HeadLevel { get; set; }
        public VictoryCriteriaEnum VictoryCriteria { get; set; }

        // Gam-jeom por tempo
        public int GamJeomLateSeconds { get; set; } = 10;   // limiar de atraso em segundos
        /// <summary>
        /// The defaults below apply only when a loaded configuration does not set these fields.
        /// </summary>
        public int GamJeomLatePoints { get; set; } = 2;     // pontos por gam-jeom

        // Golden Round
        public int PontosGoldenRound { get; set; } = 2;     // pontos para encerrar o GR por diferença
    }
}
