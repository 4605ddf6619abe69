namespace Service;

/// <summary>
/// Indica qual parte do ciclo de atualização falhou, para a tela traduzir
/// em mensagem sem precisar olhar o tipo da exceção interna.
/// </summary>
public sealed class FalhaAtualizacaoException(
    FalhaAtualizacaoEnum falha,
    Exception? interna = null)
    : Exception(falha.ToString(), interna)
{
    /// <summary>Categoria da falha.</summary>
    public FalhaAtualizacaoEnum Falha { get; } = falha;
}
