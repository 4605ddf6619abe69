namespace Service.Integracao
{
    /// <summary>O que decide a vitória de uma luta.</summary>
    public enum CriterioDeVitoria
    {
        /// <summary>
        /// Indefinido is zero, so a default criterion translates to "indefinido" for the panel.
        /// </summary>
        Indefinido = 0,
        Pontos,
        Rounds,
        LifeBar,
    }
}
