namespace Service.Integracao
{
    /// <summary>Fase em que uma luta se encontra.</summary>
    public enum FaseDaLuta
    {
        /// <summary>
        /// Ociosa is zero, so a default phase has no transition type and is sent as "ociosa".
        /// </summary>
        Ociosa = 0,
        Preparada,
        EmAndamento,
        Pausada,
        KyeShi,
        Descanso,
        GoldenRound,
        Encerrada,
    }
}
