namespace Service;

/// <summary>
/// Andamento do download da atualização, entregue a quem quer exibir a barra.
/// </summary>
public sealed class ProgressoDownload
{
    /// <summary>Bytes já gravados no arquivo parcial.</summary>
    public long BytesBaixados { get; set; }

    /// <summary>
    /// Tamanho total, ou o que a API declarou quando o servidor não diz nada.
    /// <c>null</c> libera a indicação indefinida.
    /// </summary>
    public long? TotalBytes { get; set; }

    /// <summary>Percentual calculado; <c>null</c> quando não há total conhecido.</summary>
    public double? Percentual =>
        TotalBytes is > 0 and var total ? BytesBaixados / (double)total * 100d : null;
}
