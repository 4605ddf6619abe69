/*
 * English text for the round-finishing dialog: the winner prompt, corner names, gam-jeom and point
 * captions, and the summary of tie-breaking criteria. Each property is a get-only expression body
 * that returns a constant literal. The class holds no state, so any instance can stand in for any
 * other.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsFinishRoundEnglish : ILabelsFinishRound
    {
        public string Title => "Winner";
        public string Winner => "Select the Round Winner";
        public string Blue => "Blue";
        public string Red => "Red";
        public string Apply => "Apply";
        public string Match => "Match";
        public string Round => "Round";
        public string BlueGamJeom => "Blue Gam-Jeom";
        public string RedGamJeom => "Red Gam-Jeom";
        public string Points => "points";
        /// <summary>
        /// EmpateTotal is the text for the case where every criterion is level and the choice
        /// passes to the referee.
        /// </summary>
        public string EmpateTotal => "Tied on every criterion. The referee decides.";
        public string ResumoDosCriterios => "Criteria summary";
        public string Criterio => "Criterion";
        public string MotivoSugerido => "System suggestion";
        public string MotivoArbitro => "Referee decision";
        public string MenorVence => "lower wins";
        public string CriterioDecisivo => "Deciding criterion";
        public string Selecionado => "Selected";
        public string SemSelecao => "Select the winner to apply.";
    }
}
