namespace Service.Integracao;

/// O resumo do que o computador esta fazendo e com quem, para o operador: conectado,
/// tentando, recusado, ou nao configurado. <para>Imutavel e comparavel por valor: o
/// painel e as telas observam este resumo apos cada mudanca, e nao poucas vezes chega
/// um igual ao anterior - o reconexao volta a dizer "desconectado" a cada rodada e a
/// cada tentativa. Como o tipo e um registro, a igualdade estrutural dispara o evento
/// uma vez por mudanca de fato, sem conta no chamador.</para>
public sealed record SituacaoDaIntegracao(
    EstadoDaIntegracao Estado,
    string? Codigo = null,
    string? Motivo = null,
    long LancamentosDescartados = 0)
{
    /// Desconectado; <paramref name="motivo" /> diz por que (a integracao ainda nao
    /// comecou, caiu, esperando nova tentativa...).
    public static SituacaoDaIntegracao Desconectada(string? motivo = null) =>
        new(EstadoDaIntegracao.Desconectado, Motivo: motivo);

    /// <summary>
    /// Takes no motive, so every call gives an equal record and observers see no change on a
    /// repeat.
    /// </summary>
    public static SituacaoDaIntegracao Conectando() =>
        new(EstadoDaIntegracao.Conectando);

    public static SituacaoDaIntegracao Conectada() =>
        new(EstadoDaIntegracao.Conectado);

    /// <summary>
    /// Descricao shows Motivo before Codigo, so the code appears in the text only when the motive
    /// is null. It still counts for equality.
    /// </summary>
    public static SituacaoDaIntegracao Recusada(string codigo, string motivo) =>
        new(EstadoDaIntegracao.Recusado, Codigo: codigo, Motivo: motivo);

    /// <summary>
    /// Descricao always appends Motivo here, so pass the missing field or setting the operator has
    /// to fix.
    /// </summary>
    public static SituacaoDaIntegracao MalConfigurada(string motivo) =>
        new(EstadoDaIntegracao.MalConfigurado, Motivo: motivo);

    /// O texto para o operador: uma frase curta, o estado, e quando ha, o motivo. As
    /// telas usam este texto e nao montam o seu.
    public string Descricao => Estado switch
    {
        EstadoDaIntegracao.Conectado => "Conectado",
        EstadoDaIntegracao.Conectando => "Conectando...",
        EstadoDaIntegracao.Recusado => "Recusado pelo OVR: " + (Motivo ?? Codigo),
        EstadoDaIntegracao.MalConfigurado => "Configuracao incompleta: " + Motivo,
        _ => Motivo is null ? "Desconectado" : "Desconectado: " + Motivo,
    };
}
