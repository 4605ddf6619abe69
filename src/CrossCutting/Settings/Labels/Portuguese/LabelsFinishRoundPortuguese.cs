/*
 * Supplies the Portuguese wording for the round-winner screen as read-only properties of
 * ILabelsFinishRound. Each getter returns a fixed literal, so repeated reads give the same text
 * and nothing is stored.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese;

public class LabelsFinishRoundPortuguese : ILabelsFinishRound
{
    public string Title => "Vencedor";
    public string Winner => "Selecione o Vencedor do Round";
    public string Blue => "Azul";
    public string Red => "Vermelho";
    public string Apply => "Aplicar";
    public string Match => "Luta";
    public string Round => "Round";
    
    public string BlueGamJeom => "Gam-Jeom Azul";
    public string RedGamJeom => "Gam-Jeom Vermelho";
    public string Points => "pontos";

    /// <summary>
    /// The members from here on have Portuguese names, while the ones above have English names.
    /// ILabelsFinishRound fixes every one of these names, so renaming a member only in this class
    /// stops it from implementing the interface.
    /// </summary>
    public string EmpateTotal => "Empate por todos os critérios. A decisão é do árbitro.";
    public string ResumoDosCriterios => "Resumo dos critérios";
    public string Criterio => "Critério";
    public string MotivoSugerido => "Sugestão do sistema";
    public string MotivoArbitro => "Decisão do árbitro";
    public string MenorVence => "menor vence";
    public string CriterioDecisivo => "Critério que decidiu";
    public string Selecionado => "Selecionado";
    public string SemSelecao => "Selecione o vencedor para aplicar.";
}
