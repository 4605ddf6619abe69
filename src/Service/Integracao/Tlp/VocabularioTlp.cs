/*
 * Turns the timer's internal side, victory-criterion and fight-phase enums into the lowercase
 * snake_case terms of the TLP protocol, and turns a phase into its transition type name. Every
 * member is a static switch expression with no shared state, so call order does not matter.
 */
namespace Service.Integracao.Tlp
{
    /// <summary>
    /// Tradução do vocabulário interno do cronômetro para os termos do protocolo TLP.
    /// </summary>
    public static class VocabularioTlp
    {
        /// <summary>
        /// Any value other than Azul or Vermelho, including Indefinido or an integer cast to the
        /// enum, yields "indefinido".
        /// </summary>
        public static string DeLado(LadoDaLuta lado) => lado switch
        {
            LadoDaLuta.Azul => "azul",
            LadoDaLuta.Vermelho => "vermelho",
            _ => "indefinido",
        };

        /// <summary>
        /// LifeBar becomes "life_bar"; Indefinido and any unnamed value fall through to
        /// "indefinido".
        /// </summary>
        public static string DeCriterio(CriterioDeVitoria criterio) => criterio switch
        {
            CriterioDeVitoria.Pontos => "pontos",
            CriterioDeVitoria.Rounds => "rounds",
            CriterioDeVitoria.LifeBar => "life_bar",
            _ => "indefinido",
        };

        /// <summary>
        /// Ociosa has no arm of its own: it and any out-of-range value reach the default and yield
        /// "ociosa", whereas TipoDeTransicao returns null for those same inputs.
        /// </summary>
        public static string DeFase(FaseDaLuta fase) => fase switch
        {
            FaseDaLuta.Preparada => "preparada",
            FaseDaLuta.EmAndamento => "em_andamento",
            FaseDaLuta.Pausada => "pausada",
            FaseDaLuta.KyeShi => "kye_shi",
            FaseDaLuta.Descanso => "descanso",
            FaseDaLuta.GoldenRound => "golden_round",
            FaseDaLuta.Encerrada => "encerrada",
            _ => "ociosa",
        };

        /// <summary>Tipo de transição correspondente a uma fase, ou nulo quando a fase não é uma transição.</summary>
        public static string? TipoDeTransicao(FaseDaLuta fase) => fase switch
        {
            FaseDaLuta.Preparada => "round_preparado",
            FaseDaLuta.EmAndamento => "round_iniciado",
            FaseDaLuta.Pausada => "luta_pausada",
            FaseDaLuta.KyeShi => "kye_shi_iniciado",
            FaseDaLuta.Descanso => "descanso_iniciado",
            FaseDaLuta.GoldenRound => "golden_round_iniciado",
            FaseDaLuta.Encerrada => "luta_encerrada",
            _ => null,
        };
    }
}
