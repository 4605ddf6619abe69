namespace Service.Integracao
{
    /// <summary>Lado da luta a que se refere o ponto ou a penalidade.</summary>
    public enum LadoDaLuta
    {
        /// <summary>
        /// Indefinido is zero, so a side that was never set translates to "indefinido" for the
        /// panel.
        /// </summary>
        Indefinido = 0,
        Azul,
        Vermelho,
    }
}
