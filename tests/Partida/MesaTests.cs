/*
 * Checks table entries on MatchByPointsService: adding and removing each hit type for both sides,
 * scores that never go below zero, gam jeom penalties that score for the opponent, late gam jeom
 * points, the rule that a count must be 1 or 2, and the loss at the maximum number of penalties.
 * Each test builds a fresh CurrentMatch from the base configuration, and most call Run before
 * entering anything.
 */
using Domain.Entities;
using Domain.Enums;
using Service;

namespace Tests.Partida;

/// <summary>Entries made at the table: points, corrections and penalties.</summary>
public class MesaTests : TesteDePartida
{
    [Fact]
    public void LancamentosDaMesa_SomamERemovemCadaGolpeDosDoisLados()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        servico.AddBlueHeadPoint(false);
        servico.AddBlueHeadTechPoint(false);
        servico.AddBlueBodyPoint(false);
        servico.AddBlueBodyTechPoint(false);
        servico.AddBluePunchPoint(false);
        servico.AddRedHeadPoint(false);
        servico.AddRedHeadTechPoint(false);
        servico.AddRedBodyPoint(false);
        servico.AddRedBodyTechPoint(false);
        servico.AddRedPunchPoint(false);
        // The five hit types add up to 11 on each side, and the hit list keeps the order in which
        // they were entered.
        Assert.Equal(11, partida.TotalBluePoints);
        Assert.Equal(11, partida.TotalRedPoints);
        Assert.Equal([HitEnum.Head, HitEnum.HeadTech, HitEnum.Body, HitEnum.BodyTech, HitEnum.Punch], partida.RedHits);
        Assert.All(partida.MatchLogs.Skip(1), log => Assert.Equal(LogHistoryEnum.AddScoreboard, log.History));

        servico.RemoveBlueHeadPoint();
        // Removing the head point takes 3 off blue, from 11 to 8.
        Assert.Equal(8, partida.TotalBluePoints);
        servico.RemoveBlueHeadTechPoint();
        servico.RemoveBlueBodyPoint();
        servico.RemoveBlueBodyTechPoint();
        servico.RemoveBluePunchPoint();
        servico.RemoveRedHeadPoint();
        servico.RemoveRedHeadTechPoint();
        servico.RemoveRedBodyPoint();
        servico.RemoveRedBodyTechPoint();
        // Only red's punch, worth 1, is left. Removing it empties both sides, and the last log is
        // RemoveScoreboard.
        Assert.Equal(1, partida.TotalRedPoints);
        servico.RemoveRedPunchPoint();

        Assert.Equal(0, partida.TotalBluePoints);
        Assert.Equal(0, partida.TotalRedPoints);
        Assert.Empty(partida.BlueHits);
        Assert.Empty(partida.RedHits);
        Assert.Equal(LogHistoryEnum.RemoveScoreboard, partida.MatchLogs.Last().History);
    }

    [Fact]
    public void Remocao_NuncaDeixaOPlacarAbaixoDeZero()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        servico.AddBluePunchPoint(false);
        servico.AddRedBodyPoint(false);

        // These removals ask for hit types the sides do not have. BluePoints and RedPoints still
        // end at 0 rather than going negative, and the punch stays in BlueHits.
        servico.RemoveBlueHeadPoint();
        servico.RemoveRedHeadTechPoint();

        Assert.Equal(0, partida.BluePoints);
        Assert.Equal(0, partida.RedPoints);
        Assert.Equal([HitEnum.Punch], partida.BlueHits); // só remove o golpe do tipo pedido
    }

    [Fact]
    public void GamJeom_ContaParaOTotalDoAdversarioEODoisDaUmPontoAMais()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        servico.AddBlueGamJeom();
        // A blue gam jeom counts 1 toward red's total and nothing toward blue's, and its log
        // carries HitEnum.GamJeom.
        Assert.Equal(1, partida.BlueGamJeom);
        Assert.Equal(1, partida.TotalRedPoints);
        Assert.Equal(0, partida.TotalBluePoints);
        Assert.Equal(HitEnum.GamJeom, partida.MatchLogs.Last().Hit);

        // A count of 2 gives Blue 2 points at once.
        servico.AddRedGamJeom(2);
        Assert.Equal(2, partida.TotalBluePoints);

        // Blue had one gam jeom, so the second removal leaves the count at 0 rather than below it.
        servico.RemoveBlueGamJeom();
        servico.RemoveBlueGamJeom();
        Assert.Equal(0, partida.BlueGamJeom);
        Assert.Equal(0, partida.TotalRedPoints);
    }

    [Fact]
    public void GamJeomTardio_DaOsPontosConfiguradosERemoverDevolve()
    {
        var configuracao = Configuracao();
        // With GamJeomLateSeconds 10 and GamJeomLatePoints 3, a red gam jeom right after Run
        // raises Blue's total to 3 and RedLateGamJeomCount to 1. Removing it brings both back to
        // 0.
        configuracao.GamJeomLateSeconds = 10;
        configuracao.GamJeomLatePoints = 3;
        var partida = new CurrentMatch(configuracao);
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        servico.AddRedGamJeom();
        Assert.Equal(1, partida.RedGamJeom);
        Assert.Equal(2, partida.BluePoints);
        Assert.Equal(3, partida.TotalBluePoints);
        Assert.Equal(1, partida.RedLateGamJeomCount);

        servico.RemoveRedGamJeom();
        Assert.Equal(0, partida.TotalBluePoints);
        Assert.Equal(0, partida.RedLateGamJeomCount);
    }

    [Fact]
    public void GamJeom_AceitaSoUmOuDois()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);

        // Counts of 0 and 3 throw ArgumentOutOfRangeException and leave both counts at 0. Run is
        // not needed for this check.
        Assert.Throws<ArgumentOutOfRangeException>(() => servico.AddBlueGamJeom(0));
        Assert.Throws<ArgumentOutOfRangeException>(() => servico.AddRedGamJeom(3));
        Assert.Equal(0, partida.BlueGamJeom);
        Assert.Equal(0, partida.RedGamJeom);
    }

    [Fact]
    public void GamJeomMaximo_DaALutaAoAdversario()
    {
        var configuracao = Configuracao();
        // With MaxGamJeom 2, the second blue gam jeom ends the match for Red with GamJeomMaximo.
        configuracao.MaxGamJeom = 2;
        var partida = new CurrentMatch(configuracao);
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        servico.AddBlueGamJeom();
        Assert.False(partida.IsFinished);
        servico.AddBlueGamJeom();

        Assert.True(partida.IsFinished);
        Assert.Equal(AthleteWinnerEnum.Red, partida.AthleteWinner);
        var vencedor = partida.MatchLogs.Single(log => log.History == LogHistoryEnum.MatchWinner);
        Assert.Equal(MotivoVitoriaEnum.GamJeomMaximo, vencedor.MotivoVitoria);
    }
}
