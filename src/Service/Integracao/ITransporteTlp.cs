namespace Service.Integracao
{
    /// <summary>
    /// Canal de troca de mensagens com o painel TLP.
    /// </summary>
    public interface ITransporteTlp : System.IAsyncDisposable
    {
        /// <summary>Verdadeiro depois de <see cref="ConectarAsync"/> completar e enquanto a conexão estiver aberta.</summary>
        bool Conectado { get; }
        /// <summary>Conecta no painel.</summary>
        System.Threading.Tasks.Task ConectarAsync(System.Uri endereco, System.Threading.CancellationToken cancelamento = default);
        /// <summary>Envia um texto. Devolve falso se não der para enviar.</summary>
        System.Threading.Tasks.Task<bool> EnviarAsync(string texto, System.Threading.CancellationToken cancelamento = default);
        /// <summary>Encerra a conexão, se aberta.</summary>
        System.Threading.Tasks.Task FecharAsync();
        /// <summary>Levanta toda mensagem recebida do painel.</summary>
        event System.Action<string> MensagemRecebida;
        /// <summary>Levanta quando a conexão é encerrada.</summary>
        event System.Action Encerrado;
    }
}
