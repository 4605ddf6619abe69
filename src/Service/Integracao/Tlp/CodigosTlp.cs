namespace Service.Integracao.Tlp
{
    /// <summary>
    /// Códigos e situações do vocabulário TLP usados ao sintetizar os acks e os erros das
    /// mensagens.
    /// </summary>
    public static class CodigosTlp
    {
        /// <summary>
        /// These strings are written into synthesized acks and errors, so changing a value changes
        /// what the panel receives.
        /// </summary>
        public const string MensagemMalformada = "mensagem_malformada";
        public const string TipoDesconhecido = "tipo_desconhecido";
        public const string ComandoNaoSuportado = "nao_suportado";
        public const string ComandoInvalido = "invalido";
        public const string SituacaoAceito = "aceito";
    }
}
