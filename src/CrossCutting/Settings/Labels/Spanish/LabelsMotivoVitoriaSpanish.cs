/*
 * Spanish names of victory reasons for ILabelsMotivoVitoria, each a fixed literal.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsMotivoVitoriaSpanish : ILabelsMotivoVitoria
{
    /// <summary>
    /// The member names stay in Portuguese because the interface defines them; only the returned
    /// text is Spanish. Coluna therefore yields the same word in both languages.
    /// </summary>
    public string Coluna => "Motivo";
    public string MaisPontos => "Más puntos";
    public string DiferencaDePontos => "Diferencia de puntos";
    public string GamJeomMaximo => "Gam-jeom máximo";
    /// <summary>
    /// LimiteGoldenRound keeps "golden round" untranslated, as the Portuguese text does, while
    /// RoundsVencidos is translated.
    /// </summary>
    public string LimiteGoldenRound => "Límite del golden round";
    public string DesempatePorTecnica => "Desempate: golpe técnico";
    public string DesempatePorCabeca => "Desempate: patada a la cabeza";
    public string DesempatePorTronco => "Desempate: patada al tronco";
    public string DesempatePorPunho => "Desempate: puño";
    public string DesempatePorGamJeom => "Desempate: menos gam-jeom";
    public string DesempatePorGolpes => "Desempate: golpes registrados";
    public string DecisaoDeSuperioridade => "Decisión del árbitro";
    public string BarraDeVida => "Barra de vida";
    public string RoundsVencidos => "Rounds ganados";
}
