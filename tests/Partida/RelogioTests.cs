/*
 * Drives a points-based match service through the round clock and checks the match state, the time
 * shown and the log entries. Each test builds a CurrentMatch from the base class configuration and
 * wraps it in a service. Every test then calls Run, since the clock only moves once a round has
 * started. Time passes by pumping the dispatcher loop for a set number of milliseconds with Rodar,
 * or until a condition holds with RodarAte. Timed asserts use ranges because the pumped time is
 * wall-clock time.
 */
using Domain.Entities;
using Domain.Enums;
using Service;

namespace Tests.Partida;

public class RelogioTests : TesteDePartida
{
    [Fact]
    public void Run_ContaORoundERunOrPausePausaERetomaDoTempoMostrado()
    {
        // A 3-second round counts down, so after 400 ms the clock should read about 3 − 0.4 = 2.6
        // s; the 2.3–2.8 range absorbs timer jitter.
        var partida = new CurrentMatch(Configuracao(segundosDeRound: 3));
        var servico = Servico<MatchByPointsService>(partida);

        servico.Run();
        Assert.True(partida.IsRunning);
        Rodar(400);
        var contado = partida.CurrentTime.TimeOfDay;
        Assert.InRange(contado, TimeSpan.FromSeconds(2.3), TimeSpan.FromSeconds(2.8));

        servico.RunOrPause();
        Assert.True(partida.IsPaused);
        var pausado = partida.CurrentTime;
        Rodar(300);
        // The paused value must be identical after 300 ms, so pausing freezes the countdown
        // exactly rather than slowing it.
        Assert.Equal(pausado, partida.CurrentTime);

        servico.RunOrPause();
        Assert.True(partida.IsRunning);
        Rodar(300);
        // Resuming continues from the frozen value: after 300 ms it should be about pausado − 0.3
        // s, accepted anywhere from 0.15 to 0.5 s below.
        Assert.InRange(partida.CurrentTime.TimeOfDay, pausado.TimeOfDay - TimeSpan.FromSeconds(0.5), pausado.TimeOfDay - TimeSpan.FromSeconds(0.15));
        // The log holds exactly these three entries in this order, one for each transition the
        // test made.
        Assert.Equal(
            [LogHistoryEnum.RoundStarted, LogHistoryEnum.RoundPaused, LogHistoryEnum.RoundRunning],
            partida.MatchLogs.Select(log => log.History));
    }

    [Fact]
    public void KyeShiTime_ContaOKyeShiETerminaPausado()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        Rodar(100);

        servico.KyeShiTime();
        Assert.True(partida.IsRunning); // kye-shi só parte de uma pausa
        servico.RunOrPause();
        // The round clock is captured after pausing so the test can show that kye-shi leaves it
        // untouched.
        var tempoDoRound = partida.CurrentTime;
        servico.KyeShiTime();
        Assert.True(partida.IsKyeShi);
        Rodar(400);
        // Kye-shi is configured to 1 s and counts down, so after 400 ms about 0.6 s remains.
        Assert.InRange(partida.CurrentKyeShiTime.TimeOfDay, TimeSpan.FromSeconds(0.3), TimeSpan.FromSeconds(0.8));

        // When kye-shi runs out, the match returns to paused with its own clock at zero and the
        // round clock unchanged.
        RodarAte(() => partida.IsPaused);
        Assert.Equal(TimeSpan.Zero, partida.CurrentKyeShiTime.TimeOfDay);
        Assert.Equal(tempoDoRound, partida.CurrentTime);
        Assert.Equal(LogHistoryEnum.RoundKyeShiTime, partida.MatchLogs.Last().History);
    }

    [Fact]
    public void FimDoRound_DescansoEProximoRoundEsperaRunComPontosEJuizesLimpos()
    {
        // A 1-second round is scored during round 1 so the test can check that round 2 starts with
        // everything cleared.
        var partida = new CurrentMatch(Configuracao(segundosDeRound: 1));
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();
        servico.AddBlueBodyPoint(false);
        servico.AddRedGamJeom();
        partida.JudgeBluePunch.Add(DeviceEnum.Judge1);

        // During rest the round number still reads 1, and rest is the last logged event.
        RodarAte(() => partida.IsRestTime);
        Assert.Equal(1, partida.CurrentRound);
        Assert.Equal(LogHistoryEnum.MatchRestTime, partida.MatchLogs.Last().History);
        Rodar(300);
        // Rest is 1 s and counts down, so after 300 ms about 0.7 s is left.
        Assert.InRange(partida.CurrentTime.TimeOfDay, TimeSpan.FromSeconds(0.3), TimeSpan.FromSeconds(0.8));

        // After rest the match moves to round 2 but only becomes ready, not running.
        RodarAte(() => partida.IsReadyToStart);
        Assert.Equal(2, partida.CurrentRound);
        Assert.True(partida.IsReady);
        Assert.Equal(0, partida.TotalBluePoints);
        Assert.Equal(0, partida.RedGamJeom);
        Assert.Empty(partida.BlueHits);
        Assert.Empty(partida.JudgeBluePunch);
        // The clock is reset to the full round time and stays there for 200 ms, until Run is
        // called again.
        Assert.Equal(TimeSpan.FromSeconds(1), partida.CurrentTime.TimeOfDay);
        Rodar(200);
        Assert.Equal(TimeSpan.FromSeconds(1), partida.CurrentTime.TimeOfDay);

        servico.Run();
        Assert.True(partida.IsRunning);
        Rodar(200);
        Assert.True(partida.CurrentTime.TimeOfDay < TimeSpan.FromSeconds(1));
    }
}
