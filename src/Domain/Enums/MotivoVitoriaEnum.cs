namespace Domain.Enums
{
    /// <summary>
    /// Motivos de vitória da regra FIGWU 9.5.3.
    /// Definem o valor gravado na coluna MotivoVitoria de MatchLog.
    /// </summary>
    public enum MotivoVitoriaEnum
    {
        /// <summary>
        /// Zero is the unset reason; the rest are implicitly numbered in declaration order, so
        /// inserting a member shifts every stored value after it.
        /// </summary>
        NaoInformado = 0,

        // 9.5.3.a
        MaisPontos,

        // 9.5.3.b
        DiferencaDePontos,

        // 9.5.3.c
        GamJeomMaximo,

        // 9.5.3.d
        LimiteGoldenRound,

        // 9.5.3.e – Desempates
        DesempatePorTecnica,
        DesempatePorCabeca,
        DesempatePorTronco,
        DesempatePorPunho,
        DesempatePorGamJeom,
        DesempatePorGolpes,

        // 9.5.3.f/g – Decisões da mesa/árbitro
        DecisaoDeSuperioridade,

        // 9.5.3.h
        BarraDeVida,

        // 9.5.3.i
        RoundsVencidos
    }
}
