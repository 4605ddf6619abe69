/*
 * Supplies the Portuguese names of victory reasons for ILabelsMotivoVitoria. They run from more
 * points and point gap, through the tie-break steps, to rounds won, and each getter returns a
 * fixed literal.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese;

public class LabelsMotivoVitoriaPortuguese : ILabelsMotivoVitoria
{
    public string Coluna => "Motivo";
    public string MaisPontos => "Mais pontos";
    public string DiferencaDePontos => "Diferença de pontos";
    public string GamJeomMaximo => "Gam-jeom máximo";
    public string LimiteGoldenRound => "Limite do golden round";
    public string DesempatePorTecnica => "Desempate: golpe técnico";
    public string DesempatePorCabeca => "Desempate: chute na cabeça";
    public string DesempatePorTronco => "Desempate: chute no tronco";
    public string DesempatePorPunho => "Desempate: soco";
    public string DesempatePorGamJeom => "Desempate: menos gam-jeom";
    public string DesempatePorGolpes => "Desempate: golpes registrados";
    /// <summary>
    /// DecisaoDeSuperioridade uses the same wording as MotivoArbitro in the finish-round labels,
    /// but the two are separate members and can drift apart.
    /// </summary>
    public string DecisaoDeSuperioridade => "Decisão do árbitro";
    public string BarraDeVida => "Barra de vida";
    public string RoundsVencidos => "Rounds vencidos";
}
