/*
 * Checks how MatchByPointsService ends a points match in three ways: by point gap during the
 * round, by the referee's answer at the end of the last round, and by the golden-round limit after
 * a full tie. RequestRoundWinner is a static delegate on MatchServiceBase that the tests set to
 * play the referee; it receives a DecisaoDeDesempate carrying the suggested winner.
 * MotivoDaVitoria reads the reason from the single MatchWinner log.
 */
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
using Service;

namespace Tests.Partida;

public class LutaPorPontosTests : TesteDePartida
{
    private static MotivoVitoriaEnum? MotivoDaVitoria(CurrentMatch partida) =>
        partida.MatchLogs.Single(log => log.History == LogHistoryEnum.MatchWinner).MotivoVitoria;

    [Fact]
    public void DiferencaDePontos_EncerraOUltimoRound()
    {
        var configuracao = Configuracao(rounds: 1);
        configuracao.DifferentialScore = 4;
        var partida = new CurrentMatch(configuracao);
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        // With DifferentialScore 4, a red head point of 3 does not end the round. The body point
        // makes the gap 5, which does.
        servico.AddRedHeadPoint(false);
        Assert.False(partida.IsFinished);
        servico.AddRedBodyPoint(false);

        Assert.True(partida.IsFinished);
        Assert.Equal(AthleteWinnerEnum.Red, partida.AthleteWinner);
        Assert.Equal(MotivoVitoriaEnum.DiferencaDePontos, MotivoDaVitoria(partida));
        Assert.Equal(LogHistoryEnum.EndMatch, partida.MatchLogs.Last().History);
    }

    [Fact]
    public void DiferencaDePontos_SocoETecnicaDeCorpoDoAzulTambemEncerram()
    {
        var configuracao = Configuracao(rounds: 1);
        configuracao.DifferentialScore = 1;
        var partida = new CurrentMatch(configuracao);
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        // With DifferentialScore 1, a single punch worth 1 ends the match, so a gap equal to the
        // setting is enough.
        servico.AddBluePunchPoint(false);

        Assert.True(partida.IsFinished);
        Assert.Equal(AthleteWinnerEnum.Blue, partida.AthleteWinner);

        var outra = new CurrentMatch(configuracao);
        var outroServico = Servico<MatchByPointsService>(outra);
        outroServico.Run();
        outroServico.AddBlueBodyTechPoint(false);
        Assert.True(outra.IsFinished);
        Assert.Equal(MotivoVitoriaEnum.DiferencaDePontos, MotivoDaVitoria(outra));
    }

    [Fact]
    public void FimDoUltimoRound_DesempateSugereEArbitroConfirma()
    {
        DecisaoDeDesempate? perguntada = null;
        MatchServiceBase.RequestRoundWinner = decisao => { perguntada = decisao; return decisao.Vencedor; };
        var partida = new CurrentMatch(Configuracao(rounds: 1, segundosDeRound: 1));
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        servico.AddBluePunchPoint(false);

        // Blue leads 1 to 0 when the one-second round runs out. The suggested winner is Blue and
        // the referee accepts it, so the reason is MaisPontos and no golden round opens.
        RodarAte(() => partida.IsFinished);
        Rodar(300);

        Assert.True(partida.IsFinished);
        Assert.False(partida.IsGoldenRound);
        Assert.Equal(1, partida.CurrentRound);
        Assert.Equal(AthleteWinnerEnum.Blue, perguntada!.Vencedor);
        Assert.Equal(AthleteWinnerEnum.Blue, partida.AthleteWinner);
        Assert.Equal(MotivoVitoriaEnum.MaisPontos, MotivoDaVitoria(partida));
    }

    [Fact]
    public void FimDoUltimoRound_ArbitroQueEscolheOOutroLadoGravaDecisaoDeSuperioridade()
    {
        // Overriding the suggestion gives the match to the chosen side and records
        // DecisaoDeSuperioridade.
        MatchServiceBase.RequestRoundWinner = _ => AthleteWinnerEnum.Red;
        var partida = new CurrentMatch(Configuracao(rounds: 1, segundosDeRound: 1));
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        servico.AddBluePunchPoint(false);

        RodarAte(() => partida.IsFinished);

        Assert.Equal(AthleteWinnerEnum.Red, partida.AthleteWinner);
        Assert.Equal(MotivoVitoriaEnum.DecisaoDeSuperioridade, MotivoDaVitoria(partida));
    }

    [Fact]
    public void EmpateTotal_AbreOGoldenRoundZeradoEQuemAtingePontosGoldenRoundVence()
    {
        var perguntas = 0;
        // Counts referee calls and returns null. The count stays 0 because a full tie goes
        // straight to the golden round without asking.
        MatchServiceBase.RequestRoundWinner = _ => { perguntas++; return null; };
        var partida = new CurrentMatch(Configuracao(rounds: 1, segundosDeRound: 1));
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        servico.AddBluePunchPoint(false);
        servico.AddRedPunchPoint(false);

        RodarAte(() => partida.IsRestTime);
        Assert.Equal(0, perguntas);
        Assert.True(partida.IsGoldenRound);
        Assert.Equal(0, partida.TotalBluePoints);
        Assert.Equal(0, partida.TotalRedPoints);
        Assert.Empty(partida.BlueHits);

        // The golden round is round 2 and starts with 2 seconds on the clock. In it one red punch
        // is not enough, and the second ends the match with LimiteGoldenRound.
        RodarAte(() => partida.IsReadyToStart);
        Assert.Equal(2, partida.CurrentRound);
        Assert.Equal(TimeSpan.FromSeconds(2), partida.CurrentTime.TimeOfDay);
        servico.Run();
        servico.AddRedPunchPoint(false);
        Assert.False(partida.IsFinished);
        servico.AddRedPunchPoint(false);

        Assert.True(partida.IsFinished);
        Assert.Equal(AthleteWinnerEnum.Red, partida.AthleteWinner);
        Assert.Equal(MotivoVitoriaEnum.LimiteGoldenRound, MotivoDaVitoria(partida));
    }
}
