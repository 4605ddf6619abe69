/*
 * Looks up localized text for a MotivoVitoriaEnum value by switching to the matching
 * ILabelsMotivoVitoria property.
 */
using CrossCutting.Settings.Labels.Interfaces;
using Domain.Enums;

namespace Domain.Rules;

// Tradução MotivoVitoriaEnum → label localizado. Motivo ausente, não informado
// ou sem label correspondente resulta em texto vazio.
public static class TradutorDeMotivoVitoria
{
    public static string Traduzir(MotivoVitoriaEnum? motivo, ILabelsMotivoVitoria labels)
    {
        // This check runs before the labels argument is checked, so a null or NaoInformado reason
        // returns empty text even when labels is null.
        if (motivo is null or MotivoVitoriaEnum.NaoInformado)
        {
            return string.Empty;
        }

        // Any other reason with null labels throws ArgumentNullException.
        ArgumentNullException.ThrowIfNull(labels);

        // Thirteen reasons map one-to-one to label properties of the same name, and an unlisted
        // enum value falls to the default and yields empty text. A new reason needs both a label
        // property and an arm here.
        return motivo switch
        {
            MotivoVitoriaEnum.MaisPontos => labels.MaisPontos,
            MotivoVitoriaEnum.DiferencaDePontos => labels.DiferencaDePontos,
            MotivoVitoriaEnum.GamJeomMaximo => labels.GamJeomMaximo,
            MotivoVitoriaEnum.LimiteGoldenRound => labels.LimiteGoldenRound,
            MotivoVitoriaEnum.DesempatePorTecnica => labels.DesempatePorTecnica,
            MotivoVitoriaEnum.DesempatePorCabeca => labels.DesempatePorCabeca,
            MotivoVitoriaEnum.DesempatePorTronco => labels.DesempatePorTronco,
            MotivoVitoriaEnum.DesempatePorPunho => labels.DesempatePorPunho,
            MotivoVitoriaEnum.DesempatePorGamJeom => labels.DesempatePorGamJeom,
            MotivoVitoriaEnum.DesempatePorGolpes => labels.DesempatePorGolpes,
            MotivoVitoriaEnum.DecisaoDeSuperioridade => labels.DecisaoDeSuperioridade,
            MotivoVitoriaEnum.BarraDeVida => labels.BarraDeVida,
            MotivoVitoriaEnum.RoundsVencidos => labels.RoundsVencidos,
            _ => string.Empty,
        };
    }
}
