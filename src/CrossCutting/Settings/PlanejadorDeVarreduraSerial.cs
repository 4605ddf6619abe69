namespace CrossCutting.Settings;

/// <summary>
/// Uma atribuicao de porta a uma instancia de leitura. Carrega o indice da instancia
/// e o nome/numero da porta serial escolhida pelo planejador.
/// </summary>
public class AtribuicaoDeReceptor
{
    public int IndiceDaInstancia { get; init; }
    public string NomeDaPorta { get; init; } = string.Empty;
    public int NumeroDaPorta { get; init; }
}

/// <summary>
/// Calcula a atribuicao de portas seriais as instancias de leitura.
///
/// O planejador aceita a relacao de portas presentes na maquina (nome e numero)
/// e um conjunto de portas que ja estao em uso, que sao descartadas.
///
/// A saida e uma sequencia estavel: cada instancia livre recebe uma porta
/// distinta em ordem deterministica (porta de menor numero primeiro). Assim, duas
/// sessoes consecutivas com o mesmo conjunto de portas resultam na mesma atribuicao.
/// </summary>
public static class PlanejadorDeVarreduraSerial
{
    /// <summary>
    /// Descarta as portas em uso, mantem a primeira porta de cada numero e ordena
    /// o resultado pelo numero da porta.
    /// </summary>
    public static IReadOnlyList<(string Nome, int Numero)> SelecionarCandidatas(
        IEnumerable<(string Nome, int Numero)>? portasPresentes,
        IEnumerable<int>? portasEmUso)
    {
        // A null list of present ports gives no candidates. A null in-use set excludes nothing.
        if (portasPresentes == null)
            return new List<(string, int)>();

        HashSet<int> ocupadas = portasEmUso != null
            ? portasEmUso.ToHashSet()
            : new HashSet<int>();

        // For duplicate port numbers the first in input order is kept. Example: in use {3},
        // present COM5, COM3, COM1 gives COM1, COM5.
        return portasPresentes
            .Where(x => !ocupadas.Contains(x.Numero))
            .GroupBy(x => x.Numero)
            .Select(x => x.First())
            .OrderBy(x => x.Numero)
            .ToList();
    }

    /// <summary>
    /// Distribui cada porta candidata em ordem ao primeiro indice de instancia ainda
    /// livre. O metodo recebe o delegado <paramref name="tentarConectar"/> que tenta
    /// abrir a porta para aquele indice e reporta se a conexao foi aceita; portas falhas
    /// sao puladas e o proximo candidato assume o indice. O resultado contem apenas as
    /// atribuicoes que efetivamente conectaram.
    ///
    /// <para><paramref name="cancelamento"/> permite interromper a distribuicao; o padrao
    /// e <see cref="CancellationToken.None"/>.</para>
    /// </summary>
    public static IReadOnlyList<AtribuicaoDeReceptor> Distribuir(
        IReadOnlyList<(string Nome, int Numero)>? candidatas,
        IReadOnlyList<int>? instanciasLivres,
        Func<int, string, bool>? tentarConectar,
        CancellationToken cancelamento = default)
    {
        List<AtribuicaoDeReceptor> resultado = new List<AtribuicaoDeReceptor>();

        if (candidatas == null || instanciasLivres == null || tentarConectar == null)
            return resultado;

        // Free instances are deduplicated and sorted, so the lowest index receives the first port
        // that connects.
        List<int> ordemDasInstancias = instanciasLivres.Distinct().OrderBy(x => x).ToList();

        int indiceDaPorta = 0;

        foreach ((string Nome, int Numero) candidata in candidatas)
        {
            // Stops once every free instance has a port; the remaining candidates are never tried.
            if (indiceDaPorta >= ordemDasInstancias.Count)
                break;

            // Checked before each attempt. An attempt already running is not interrupted, and the
            // assignments made so far are returned.
            if (cancelamento.IsCancellationRequested)
                break;

            int indice = ordemDasInstancias[indiceDaPorta];

            // On failure the instance index does not advance, so the next candidate tries the same
            // instance. Example: instances {2,0}, with COM1 failing and COM4 succeeding, gives
            // instance 0 COM4.
            if (tentarConectar(indice, candidata.Nome))
            {
                resultado.Add(new AtribuicaoDeReceptor
                {
                    IndiceDaInstancia = indice,
                    NomeDaPorta = candidata.Nome,
                    NumeroDaPorta = candidata.Numero
                });

                indiceDaPorta++;
            }
        }

        return resultado;
    }
}
