namespace CrossCutting.Settings
{
    /// <summary>
    /// Pontos padrão atribuídos a cada tipo de golpe.
    /// </summary>
    public static class PontuacaoPadrao
    {
        /// <summary>
        /// Cabeca plus AdicionalDeCabeca is 6 points for a head technique; Tronco plus
        /// AdicionalDeTronco is 4 for a body technique.
        /// </summary>
        public const int Cabeca = 3;
        public const int AdicionalDeCabeca = 3;
        public const int Tronco = 2;
        public const int AdicionalDeTronco = 2;
        public const int Soco = 1;
        public const int ConfirmacaoDeJuizes = 2;
    }
}
