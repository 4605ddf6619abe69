namespace CrossCutting.Settings.Labels.Interfaces
{
    /// <summary>
    /// Rótulos da coluna "Motivo da Vitória" do Match Log (regra FIGWU 9.5.3).
    /// Loaded por Language.GetInstance(idioma).GetLabelsMotivoVitoria.
    /// </summary>
    public interface ILabelsMotivoVitoria
    {
        /// <summary>
        /// Header of the victory reason column; the members that follow map to MotivoVitoriaEnum
        /// values.
        /// </summary>
        string Coluna { get; }

        // 9.5.3.a
        string MaisPontos { get; }

        // 9.5.3.b
        string DiferencaDePontos { get; }

        // 9.5.3.c – Gam-jeom máximo
        string GamJeomMaximo { get; }

        // 9.5.3.d – Limite Golden Round
        string LimiteGoldenRound { get; }

        // 9.5.3.e – Desempates
        string DesempatePorTecnica { get; }
        string DesempatePorCabeca { get; }
        string DesempatePorTronco { get; }
        string DesempatePorPunho { get; }
        string DesempatePorGamJeom { get; }
        string DesempatePorGolpes { get; }

        // 9.5.3.f/g
        string DecisaoDeSuperioridade { get; }

        // 9.5.3.h – Barra de Vida
        string BarraDeVida { get; }

        // 9.5.3.i
        string RoundsVencidos { get; }
    }
}
