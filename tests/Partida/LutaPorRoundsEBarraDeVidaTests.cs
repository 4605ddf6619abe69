/*
 * Checks two kinds of match. In MatchByRoundsService each round's winner comes from
 * RequestRoundWinner. In MatchByLifeBarService points drain the opponent's life bar from 100. A
 * rounds match ends once one side holds a majority of the rounds. A life-bar match ends when a bar
 * is empty or, when time runs out, in favour of the fuller bar.
 */
using Domain.Entities;
using Domain.Enums;
using Service;

namespace Tests.Partida;

public class LutaPorRoundsEBarraDeVidaTests : TesteDePartida
{
    [Fact]
    public void LutaPorRounds_ArbitroDaCadaRoundEAMaioriaEncerraComRoundsVencidos()
    {
        MatchServiceBase.RequestRoundWinner = _ => AthleteWinnerEnum.Red;
        var partida = new CurrentMatch(Configuracao(rounds: 3, segundosDeRound: 1));
        var servico = Servico<MatchByRoundsService>(partida);
        servico.Run();
        // Blue scores, but the referee returns Red, so round 1 goes to Red with
        // DecisaoDeSuperioridade.
        servico.AddBlueHeadPoint(false);

        RodarAte(() => partida.IsRestTime);
        Assert.Equal([1], partida.RedRoundsWinList);
        var round = partida.MatchLogs.Single(log => log.History == LogHistoryEnum.RoundWinner);
        Assert.Equal(MotivoVitoriaEnum.DecisaoDeSuperioridade, round.MotivoVitoria);

        RodarAte(() => partida.IsReadyToStart);
        servico.Run();
        // The second round won by Red makes 2 of 3, a majority, so the match ends at round 2 with
        // RoundsVencidos.
        RodarAte(() => partida.IsFinished);

        Assert.Equal(2, partida.CurrentRound);
        Assert.Equal([1, 2], partida.RedRoundsWinList);
        Assert.Equal(AthleteWinnerEnum.Red, partida.AthleteWinner);
        var luta = partida.MatchLogs.Single(log => log.History == LogHistoryEnum.MatchWinner);
        Assert.Equal(MotivoVitoriaEnum.RoundsVencidos, luta.MotivoVitoria);
    }

    [Fact]
    public void LutaPorRounds_SemArbitroORoundFicaPendenteESegueODescanso()
    {
        // This test does not set RequestRoundWinner. No round winner is recorded, yet the rest
        // period and round 2 still follow.
        var partida = new CurrentMatch(Configuracao(rounds: 3, segundosDeRound: 1));
        var servico = Servico<MatchByRoundsService>(partida);
        servico.Run();
        servico.AddBluePunchPoint(false);

        RodarAte(() => partida.IsRestTime);

        Assert.Empty(partida.BlueRoundsWinList);
        Assert.Empty(partida.RedRoundsWinList);
        Assert.DoesNotContain(partida.MatchLogs, log => log.History == LogHistoryEnum.RoundWinner);
        RodarAte(() => partida.IsReadyToStart);
        Assert.Equal(2, partida.CurrentRound);
    }

    [Fact]
    public void BarraDeVida_PontosDrenamABarraDoOutroEBarraVaziaVence()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByLifeBarService>(partida);
        servico.Run();

        servico.AddRedBodyPoint(false);
        // A red body point of 2 takes Blue's bar from 100 to 98 and leaves Red's bar untouched.
        Assert.Equal(98, partida.BlueLifePoints);
        Assert.Equal(100, partida.RedLifePoints);

        // Blue head tech points repeat until Red's bar reaches 0, which ends the match.
        while (!partida.IsFinished)
            servico.AddBlueHeadTechPoint(false);

        Assert.Equal(0, partida.RedLifePoints);
        Assert.Equal(AthleteWinnerEnum.Blue, partida.AthleteWinner);
        var luta = partida.MatchLogs.Single(log => log.History == LogHistoryEnum.MatchWinner);
        Assert.Equal(MotivoVitoriaEnum.BarraDeVida, luta.MotivoVitoria);
    }

    [Fact]
    public void BarraDeVida_NoFimDoTempoABarraMaiorVence()
    {
        var partida = new CurrentMatch(Configuracao(segundosDeRound: 1));
        var servico = Servico<MatchByLifeBarService>(partida);
        servico.Run();
        // Red's body tech point leaves Red with the fuller bar when the one-second round expires.
        servico.AddRedBodyTechPoint(false);

        RodarAte(() => partida.IsFinished);

        Assert.Equal(AthleteWinnerEnum.Red, partida.AthleteWinner);
        Assert.Equal(MotivoVitoriaEnum.BarraDeVida,
            partida.MatchLogs.Single(log => log.History == LogHistoryEnum.MatchWinner).MotivoVitoria);
    }
}
