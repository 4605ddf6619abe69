namespace Service
{
    /// <summary>
    /// Classificação da falha ao obter o instalador, para orientar o operador.
    /// </summary>
    public enum FalhaAtualizacaoEnum
    {
        /// <summary>O servidor não foi alcançado (provável ausência de internet ou erro de rede).</summary>
        Conexao,
        /// <summary>Permissão negada ao gravar o instalador em disco.</summary>
        Disco,
        /// <summary>O executável do instalador não foi encontrado após a obtenção.</summary>
        Instalador,
        /// <summary>O endereço de autoatualização é inválido ou inacessível.</summary>
        UrlIndisponivel,
        /// <summary>Falha não classificada.</summary>
        Desconhecida
    }
}
