/*
 * Drives the ServicoDeIntegracao singleton against a ServidorOvr on a free loopback port and
 * checks the JSON messages that server receives, each with a tipo and its dados. The constructor
 * starts the server and applies a configuration pointing at it. Tests then bind a CurrentMatch
 * with DefinirLuta, connect, and drive a match service, while Dados waits for each expected
 * message type. Dispose disconnects before stopping the server, then restores the settings file
 * and runs the base cleanup.
 */
using System.Text.Json.Nodes;
using Domain.Entities;
using Ovr;
using Service;
using Service.Integracao;
using Tests.Partida;

namespace Tests.Integracao;

/// <summary>
/// The overlay link as the program joins it (ServicoDeIntegracao.ConectarAsync) against the
/// panel stand-in on loopback.
/// </summary>
public class PainelOvrTests : TesteDePartida
{
    /// <summary>
    /// Field initializers run before the constructor body, so the settings file is captured before
    /// any configuration is applied.
    /// </summary>
    private readonly ArquivoDeConfiguracao _arquivo = new();
    private readonly ServidorOvr _painel;
    private readonly ServicoDeIntegracao _integracao = ServicoDeIntegracao.Instancia;

    public PainelOvrTests()
    {
        int porta = PortaLivre.Obter();
        _painel = new ServidorOvr(porta, Path.Combine(AppContext.BaseDirectory, "luta.json"));
        _painel.Iniciar();
        _integracao.AplicarConfiguracao(new ConfiguracaoIntegracao
        {
            Host = "127.0.0.1",
            Porta = porta,
            Dispositivo = "quadra-1",
            Habilitado = true
        });
    }

    /// <summary>
    /// The completed ConectarAsync task is not taken as proof of a connection; the loop waits until
    /// the state reports Conectado.
    /// </summary>
    private void Conectar()
    {
        _integracao.ConectarAsync().GetAwaiter().GetResult();
        RodarAte(() => _integracao.Situacao.Estado == EstadoDaIntegracao.Conectado);
    }

    /// <summary>
    /// Message types in the order the server received them.
    /// </summary>
    private List<string> Tipos() => _painel.Recebidas.Select(m => (string)m["tipo"]!).ToList();

    /// <summary>
    /// Waits until a message of this type has arrived, then returns the dados of the first one, so
    /// later messages of the same type are ignored.
    /// </summary>
    private JsonNode Dados(string tipo)
    {
        RodarAte(() => Tipos().Contains(tipo));
        return _painel.Recebidas.First(m => (string?)m["tipo"] == tipo)["dados"]!;
    }

    [Fact]
    public void Luta_ApresentacaoEstadoConfiguracaoEOsLancamentosChegamAoPainel()
    {
        var partida = new CurrentMatch(Configuracao());
        _integracao.DefinirLuta(partida);
        Conectar();
        RodarAte(() => Tipos().Count >= 3);
        // Right after connecting, the first three messages are ola, which carries the device name,
        // then estado, then configuracao_luta, whose rounds come from the match configuration.
        Assert.Equal(["ola", "estado", "configuracao_luta"], Tipos().Take(3));
        Assert.Equal("quadra-1", (string?)_painel.Recebidas[0]["dispositivo"]);
        Assert.Equal(3, (int)Dados("configuracao_luta")["rounds"]!);

        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        servico.AddBlueBodyPoint(false);
        servico.RemoveBlueBodyPoint();
        servico.AddRedGamJeom();
        servico.DeclareBlueWin();

        Assert.Equal(1, (int)Dados("round_iniciado")["round"]!);
        var ponto = Dados("ponto");
        // A blue body point goes out as lado azul, golpe tronco, worth 2, with the score at 2 to
        // 0. Removing it sends 2 removed and blue back at 0. A red gam jeom gives penalty total 1
        // and raises blue to 1, which is the score in the vencedor message.
        Assert.Equal(("azul", "tronco", 2, 2, 0), ((string)ponto["lado"]!, (string)ponto["golpe"]!, (int)ponto["pontos"]!,
            (int)ponto["placar"]!["azul"]!, (int)ponto["placar"]!["vermelho"]!));
        var removido = Dados("ponto_removido");
        Assert.Equal(("azul", 2, 0), ((string)removido["lado"]!, (int)removido["pontos_removidos"]!, (int)removido["placar"]!["azul"]!));
        var penalidade = Dados("penalidade");
        Assert.Equal(("vermelho", 1, 1), ((string)penalidade["lado"]!, (int)penalidade["total"]!, (int)penalidade["placar"]!["azul"]!));
        var vencedor = Dados("vencedor");
        Assert.Equal(("azul", 1, 0), ((string)vencedor["vencedor"]!, (int)vencedor["placar"]!["azul"]!, (int)vencedor["placar"]!["vermelho"]!));
    }

    [Fact]
    public void GoldenRound_PublicaOTempoRestante()
    {
        var partida = new CurrentMatch(Configuracao(rounds: 1, segundosDeRound: 1));
        _integracao.DefinirLuta(partida);
        Conectar();
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        // No points are scored in a single one-second round, so the match moves to the golden
        // round. The second Run starts it, and a tempo message for round 2 is awaited.
        RodarAte(() => partida.IsReadyToStart && partida.IsGoldenRound);

        servico.Run();

        RodarAte(() => _painel.Recebidas.Any(m => (string?)m["tipo"] == "tempo" && (int)m["dados"]!["round"]! == 2));
    }

    [Fact]
    public void ConectarDuasVezesAoMesmoTempo_DeixaUmSoPublicador()
    {
        var partida = new CurrentMatch(Configuracao());
        _integracao.DefinirLuta(partida);
        Conectar();

        // Two concurrent connects follow an existing connection. The pauses give any extra
        // publisher time to send, and Assert.Single with a value requires exactly one ponto among
        // the received types.
        Task.WhenAll(_integracao.ConectarAsync(), _integracao.ConectarAsync()).GetAwaiter().GetResult();
        RodarAte(() => _integracao.Situacao.Estado == EstadoDaIntegracao.Conectado);
        Rodar(500);
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        servico.AddBlueBodyPoint(false);
        Dados("ponto");
        Rodar(300);

        Assert.Single(Tipos(), "ponto");
    }

    [Fact]
    public void SolicitarLuta_DevolveALutaDoPainelESemPainelNullNaHora()
    {
        Conectar();

        // Returns the fight offered by the server with typed values: names, country, the round
        // count, and times as TimeSpan. A luta_carregada message with situacao aceito also reaches
        // the server.
        var luta = _integracao.SolicitarLutaAsync(TimeSpan.FromSeconds(5)).GetAwaiter().GetResult();

        Assert.NotNull(luta);
        Assert.Equal(("L-17", "Ana Souza", "Lucia Perez", "ARG"), (luta.Luta, luta.NomeAzul, luta.NomeVermelho, luta.PaisVermelho));
        Assert.Equal((3, TimeSpan.FromSeconds(90), TimeSpan.FromSeconds(45)), (luta.Rounds, luta.TempoRound, luta.TempoDescanso));
        Assert.Equal("aceito", (string?)Dados("luta_carregada")["situacao"]);

        _integracao.DesconectarAsync().GetAwaiter().GetResult();
        // Once disconnected, the request returns null at once instead of waiting out the 5-second
        // timeout; the check allows under one second.
        var inicio = DateTime.Now;
        Assert.Null(_integracao.SolicitarLutaAsync(TimeSpan.FromSeconds(5)).GetAwaiter().GetResult());
        Assert.True(DateTime.Now - inicio < TimeSpan.FromSeconds(1));
    }

    [Fact]
    public void VideoReplay_ChegaAoPainel()
    {
        Conectar();

        _integracao.PublicarVideoReplayAsync(2, LadoDaLuta.Vermelho, LadoDaLuta.Azul, true).GetAwaiter().GetResult();

        var replay = Dados("video_replay");
        Assert.Equal((2, "vermelho", "azul", true), ((int)replay["round"]!, (string)replay["lado"]!, (string)replay["alvo"]!, (bool)replay["aceito"]!));
    }

    public override void Dispose()
    {
        // The singleton outlives this instance, so it is disconnected before the server it points
        // at is stopped.
        _integracao.DesconectarAsync().GetAwaiter().GetResult();
        _painel.Dispose();
        _arquivo.Dispose();
        base.Dispose();
    }
}
