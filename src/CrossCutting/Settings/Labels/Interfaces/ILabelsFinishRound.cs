/*
 * Declares the read-only text entries for a round-finishing screen: titles, athlete colours,
 * gam-jeom and point captions, and the captions for a summary of tie-breaking criteria.
 */
namespace CrossCutting.Settings.Labels.Interfaces
{
    public interface ILabelsFinishRound
    {
        string Title { get; }
        string Winner { get; }
        string Blue { get; }
        string Red { get; }
        string Apply { get; }
        string Match { get; }
        string Round { get; }
        string BlueGamJeom { get; }
        string RedGamJeom { get; }
        string Points { get; }
        // Display do Match Log no FinishRoundForm
        string EmpateTotal { get; }
        string ResumoDosCriterios { get; }
        string Criterio { get; }
        string MotivoSugerido { get; }
        string MotivoArbitro { get; }
        string MenorVence { get; }
        string CriterioDecisivo { get; }
        // Dropdown de seleção de vencedor quando A==B
        string Selecionado { get; }
        string SemSelecao { get; }
    }
}
