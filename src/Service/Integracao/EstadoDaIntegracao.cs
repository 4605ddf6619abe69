namespace Service.Integracao
{
    /// <summary>
    /// Estado da integração com o painel TLP.
    /// </summary>
    public enum EstadoDaIntegracao
    {
        /// <summary>
        /// Recusado and MalConfigurado are kept apart from Desconectado so that a refusal or a bad
        /// setup is not mistaken for a drop.
        /// </summary>
        Desconectado = 0,
        Conectando = 1,
        Conectado = 2,
        /// <summary>
        /// O painel respondeu à conexão, e negou.
        /// </summary>
        Recusado = 3,
        /// <summary>
        /// Configuração insuficiente ou inválida: a integração está ligada mas não tem para onde
        /// conectar.
        /// </summary>
        MalConfigurado = 4,
    }
}
