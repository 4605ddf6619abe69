/*
 * English names for the reasons a bout is won, with Coluna as the heading text. They cover score
 * outcomes, the golden round limit, several tiebreak measures, the referee decision, the life bar
 * and rounds won. Each one is a constant getter.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsMotivoVitoriaEnglish : ILabelsMotivoVitoria
    {
        public string Coluna => "Reason";
        public string MaisPontos => "More points";
        public string DiferencaDePontos => "Point gap";
        public string GamJeomMaximo => "Maximum gam-jeom";
        public string LimiteGoldenRound => "Golden round limit";
        public string DesempatePorTecnica => "Tiebreak: technical kick";
        public string DesempatePorCabeca => "Tiebreak: head kick";
        public string DesempatePorTronco => "Tiebreak: body kick";

        /// <summary>
        /// Property order in this class has no effect at run time. Any ranking among these
        /// tiebreaks comes from the code that picks a reason, not from here.
        /// </summary>
        public string DesempatePorPunho => "Tiebreak: punch";
        public string DesempatePorGamJeom => "Tiebreak: fewer gam-jeom";
        public string DesempatePorGolpes => "Tiebreak: registered hits";
        public string DecisaoDeSuperioridade => "Referee decision";
        public string BarraDeVida => "Life bar";
        public string RoundsVencidos => "Rounds won";
    }
}
