namespace Service.Integracao;

/// <summary>Lançamento tipado para persistência, DTO HTTP e logs.</summary>
public sealed record LancamentoDeLuta
{
    /// <summary>Tipo do evento normalizado.</summary>
    public required TipoDeLancamento Tipo { get; init; }

    /// <summary>Round em que o evento ocorreu.</summary>
    public int Round { get; init; }

    /// <summary>Lado do atleta no scoreboard físico.</summary>
    public LadoDaLuta Lado { get; init; }

    /// <summary>Nome após <c>KIA</c> quando o evento anuncia um golpe técnico.</summary>
    public string? Golpe { get; init; }

    /// <summary>Valor da pontuação no evento.</summary>
    public int Pontos { get; init; }

    /// <summary>Total anunciado naquele lado, quando a linha traz o campo 6.</summary>
    public int TotalDoLado { get; init; }

    /// <summary>Total azul registrado naquele ponto.</summary>
    public int PontosAzul { get; init; }

    /// <summary>Total vermelho registrado naquele ponto.</summary>
    public int PontosVermelho { get; init; }

    /// <summary>Tempo do cronómetro anunciado com o evento.</summary>
    public TimeSpan TempoDoEvento { get; init; }

    /// <summary>Lado afetado por decisão do árbitro. Também é a posição contestada em pedido de revisão.</summary>
    public LadoDaLuta Alvo { get; init; }

    /// <summary>Indica se o pedido de revisão foi aceito.</summary>
    public bool Aceito { get; init; }

    /// <summary>Gam-jeom transferido pelo pedido de revisão quando aceito.</summary>
    public int PontosTransferidos { get; init; }

    /// <summary>Lado vencedor do round informado nativamente pelo Ponto. O estado continua sendo a fonte de verdade.</summary>
    public LadoDaLuta VencedorDoRound { get; init; }
}
