/*
 * Supplies the Spanish texts for the round-finish screen through ILabelsFinishRound, with each
 * property returning a fixed literal that is the same on every call.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsFinishRoundSpanish : ILabelsFinishRound
{
    public string Title => "Ganador";
    public string Winner => "Seleccione el Ganador del Round";
    public string Blue => "Azul";
    public string Red => "Rojo";
    public string Apply => "Aplicar";
    public string Match => "Pelea";
    /// <summary>
    /// Round keeps the English word, the same literal as the Round column of the Spanish match log
    /// labels.
    /// </summary>
    public string Round => "Round";
    public string BlueGamJeom => "Gam-Jeom Azul";
    public string RedGamJeom => "Gam-Jeom Rojo";
    public string Points => "puntos";
    /// <summary>
    /// Full sentence ending in a period: every criterion tied, so the referee decides.
    /// </summary>
    public string EmpateTotal => "Empate en todos los criterios. La decisión es del árbitro.";
    public string ResumoDosCriterios => "Resumen de criterios";
    public string Criterio => "Criterio";
    public string MotivoSugerido => "Sugerencia del sistema";
    public string MotivoArbitro => "Decisión del árbitro";
    /// <summary>
    /// Lowercase like Points, so it reads as a fragment next to other text rather than as a
    /// heading.
    /// </summary>
    public string MenorVence => "menor gana";
    public string CriterioDecisivo => "Criterio que decidió";
    public string Selecionado => "Seleccionado";
    public string SemSelecao => "Seleccione el ganador para aplicar.";
}
