namespace Service.Integracao;

/// <summary>Estado transacional da luta montado a partir dos comandos recebidos pelo Ponto.</summary>
public sealed record EstadoDaLuta
{
    /// <summary>Luta próxima informada por LUT após o estado inicial.</summary>
    public string Luta { get; init; }

    /// <summary>Fase do scoreboard.</summary>
    public FaseDaLuta Fase { get; init; }

    /// <summary>Round atual. O estado inicial nasce no round 0 e o primeiro round ativo é o 1.</summary>
    public int Round { get; init; }

    /// <summary>Cronómetro restante do round.</summary>
    public TimeSpan Restante { get; init; }

    /// <summary>Pontos azuis no round atual.</summary>
    public int PontosAzul { get; init; }

    /// <summary>Pontos vermelhos no round atual.</summary>
    public int PontosVermelho { get; init; }

    /// <summary>Gam-jeom azuis no round atual.</summary>
    public int GamJeomAzul { get; init; }

    /// <summary>Gam-jeom vermelhos no round atual.</summary>
    public int GamJeomVermelho { get; init; }

    /// <summary>Vencedor definitivo da luta.</summary>
    public LadoDaLuta Vencedor { get; init; }

    /// <summary>Configuração usada pelo painel.</summary>
    public ConfiguracaoDaLuta Configuracao { get; init; }

    /// <summary>Estado inicial.</summary>
    public static EstadoDaLuta Vazio() => new();
}
