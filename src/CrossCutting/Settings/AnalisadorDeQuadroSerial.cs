using System.Text;
using Domain.Enums;

namespace CrossCutting.Settings;

/// <summary>
/// Analisa o texto serial cru em leituras estruturadas. O analisador mantem um
/// buffer interno para remontar linhas parciais que so se completam no proximo
/// pedaco entregue pela porta serial; apenas as linhas completas sao retornadas.
/// </summary>
public class AnalisadorDeQuadroSerial
{
    /// <summary>Limite do buffer interno para evitar crescimento sem controle.</summary>
    public const int LimiteDeBuffer = 4096;

    /// <summary>
    /// A line containing this marker anywhere is a handshake. It is checked before comma parsing,
    /// so a line with both the marker and commas is never a frame.
    /// </summary>
    private const string MarcaDeHandshake = "v1s10n";
    private readonly StringBuilder _buffer = new StringBuilder();
    private readonly object _trava = new object();

    /// <summary>
    /// Acrescenta o pedaco recebido ao buffer interno, remonta as linhas completas e
    /// as traduz em leituras estruturadas. Linhas invalidas ou incompletas sao ignoradas.
    /// Linhas validas ficam disponiveis na lista retornada; o buffer mantem apenas
    /// o ultimo trecho sem fim de linha para a proxima chamada.
    /// </summary>
    public IReadOnlyList<LeituraSerial> Analisar(string trecho)
    {
        List<LeituraSerial> leituras = new List<LeituraSerial>();

        // Null or empty input returns an empty list without taking the lock or touching the
        // buffer.
        if (string.IsNullOrEmpty(trecho))
            return leituras;

        lock (_trava)
        {
            _buffer.Append(trecho);

            string conteudo = _buffer.ToString();
            int ultimoFimDeLinha = conteudo.LastIndexOf('\n');

            // With no line end yet, keep accumulating. Past the limit the whole buffer is dropped,
            // so that partial line is lost.
            if (ultimoFimDeLinha < 0)
            {
                if (_buffer.Length > LimiteDeBuffer)
                    _buffer.Clear();

                return leituras;
            }

            string completo = conteudo.Substring(0, ultimoFimDeLinha);
            // Text after the last newline is an unfinished line kept for the next call. Example:
            // buffer "5,1,80\n7,2" yields "5,1,80" and keeps "7,2".
            string pendente = conteudo.Substring(ultimoFimDeLinha + 1);

            _buffer.Clear();

            // A pending tail longer than the limit is discarded, so the line it began arrives
            // without its start and normally fails parsing.
            if (pendente.Length <= LimiteDeBuffer)
                _buffer.Append(pendente);

            string[] linhas = completo.Split('\n');

            foreach (string bruta in linhas)
            {
                // Trimming '\r' and spaces lets CRLF and LF line endings parse alike.
                LeituraSerial? leitura = AnalisarLinha(bruta.Trim('\r', ' '));

                if (leitura != null)
                    leituras.Add(leitura);
            }
        }

        return leituras;
    }

    /// <summary>
    /// Descarta qualquer trecho pendente que tenha ficado no buffer interno.
    /// </summary>
    public void Limpar()
    {
        lock (_trava)
        {
            _buffer.Clear();
        }
    }

    /// <summary>
    /// Traduz uma linha isolada do polling v1s10n para o formato estruturado. Linhas
    /// vazias, que contem apenas espacos, retornam <c>null</c> porque uma linha valida
    /// carrega conteudo real (o handshake do polling ou o pacote numerico de um botao).
    /// </summary>
    private static LeituraSerial? AnalisarLinha(string linha)
    {
        if (string.IsNullOrWhiteSpace(linha))
            return null;

        if (linha.Contains(MarcaDeHandshake))
            return new LeituraSerial { Tipo = TipoDeLeituraSerial.Handshake };

        string[] partes = linha.Split(',');

        // Fields beyond the third are ignored.
        if (partes.Length < 3)
            return null;

        if (!int.TryParse(partes[0].Trim(), out int value))
            return null;

        if (!int.TryParse(partes[1].Trim(), out int valorDispositivo))
            return null;

        if (!int.TryParse(partes[2].Trim(), out int battery))
            return null;

        // Unknown device numbers are rejected here rather than cast into the enum.
        if (!Enum.IsDefined(typeof(DeviceEnum), valorDispositivo))
            return null;

        FrameRecept quadro = new FrameRecept
        {
            Value = value,
            Device = (DeviceEnum)valorDispositivo,
            Battery = battery
        };

        return new LeituraSerial
        {
            Tipo = TipoDeLeituraSerial.Quadro,
            Quadro = quadro
        };
    }
}
