/*
 * Feeds frames through the inherited Quadro helper, each a value and a DeviceEnum, and checks the
 * score. Sensor values count only above a level and only while the clock runs. Judge codes confirm
 * a body point, a punch or a head tech once enough different judges agree. Settings changed here
 * on GlobalRules and Placa change how judge presses are counted.
 */
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;
using Service;

namespace Tests.Partida;

/// <summary>Sensor frames and judge presses, through the board's Notify as a receiver frame takes.</summary>
public class QuadrosTests : TesteDePartida
{
    [Fact]
    public void QuadroDeSensor_AcimaDoNivelPontuaParaOLado()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        // 21 on BlueBody scores 2 for blue, and 35 on RedHead scores 3 for red. Each is logged as
        // Hardware for that side.
        Quadro(21, DeviceEnum.BlueBody);
        Quadro(35, DeviceEnum.RedHead);

        Assert.Equal(2, partida.TotalBluePoints);
        Assert.Equal(3, partida.TotalRedPoints);
        Assert.Equal([HitEnum.Body], partida.BlueHits);
        Assert.Equal([HitEnum.Head], partida.RedHits);
        var sensor = partida.MatchLogs.Where(log => log.History == LogHistoryEnum.Hardware).ToList();
        Assert.Equal([AthleteWinnerEnum.Blue, AthleteWinnerEnum.Red], sensor.Select(log => log.Athlete));
    }

    [Fact]
    public void QuadroDeSensor_NoNivelOuComRelogioParadoNaoPontua()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);

        Quadro(40, DeviceEnum.BlueBody); // relógio ainda não rodou
        Assert.Empty(partida.MatchLogs);

        servico.Run();
        // A value of 20 sits at the level and scores nothing. On RedBody it still records a
        // HitEnum.Hit, but on BlueHead it records no hit at all.
        Quadro(20, DeviceEnum.RedBody);
        Quadro(20, DeviceEnum.BlueHead);
        Assert.Equal(0, partida.TotalRedPoints);
        Assert.Equal(0, partida.TotalBluePoints);
        Assert.Equal([HitEnum.Hit], partida.RedHits);
        Assert.Empty(partida.BlueHits);

        // Once RunOrPause has paused the clock, a strong head frame is ignored and RoundPaused
        // stays the last log.
        servico.RunOrPause();
        Quadro(40, DeviceEnum.RedHead);
        Assert.Equal(0, partida.TotalRedPoints);
        Assert.Equal(LogHistoryEnum.RoundPaused, partida.MatchLogs.Last().History);
    }

    [Fact]
    public void JuizesSemSensorDeCorpo_DoisJuizesDiferentesConfirmamOCorpo()
    {
        Placa.SetBodyEnabled(false);
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        // With the body sensor off, the same judge pressing twice counts once. A second, different
        // judge sending code 1 gives blue a body point of 2 and clears JudgeBlueBody.
        Quadro(1, DeviceEnum.Judge1);
        Quadro(1, DeviceEnum.Judge1);
        Assert.Equal(0, partida.TotalBluePoints);
        Assert.Equal([DeviceEnum.Judge1], partida.JudgeBlueBody);

        Quadro(1, DeviceEnum.Judge2);
        Assert.Equal(2, partida.TotalBluePoints);
        Assert.Equal([HitEnum.Body], partida.BlueHits);
        Assert.Empty(partida.JudgeBlueBody);

        // Code 2 from two different judges does the same for red.
        Quadro(2, DeviceEnum.Judge3);
        Quadro(2, DeviceEnum.Judge2);
        Assert.Equal(2, partida.TotalRedPoints);
    }

    [Fact]
    public void JuizesSoco_PontuaAoAtingirJudgesCountToConfirm()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        // Code 0 scores a blue punch only after the third judge presses. Once JudgesCountToConfirm
        // is set to 1 on the GlobalRules singleton, code 3 from a single judge scores a red punch.
        Quadro(0, DeviceEnum.Judge1);
        Assert.Equal(0, partida.TotalBluePoints);
        Quadro(0, DeviceEnum.Judge2);
        Quadro(0, DeviceEnum.Judge3);
        Assert.Equal(1, partida.TotalBluePoints);

        GlobalRules.GetInstance().JudgesCountToConfirm = 1;
        Quadro(3, DeviceEnum.Judge2);
        Assert.Equal(1, partida.TotalRedPoints);
        Assert.Equal([HitEnum.Punch], partida.RedHits);
    }

    [Fact]
    public void JuizesComSensores_TecnicaConfirmadaSobreAcertoDeCabecaSomaHeadTech()
    {
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);
        servico.Run();

        // With the sensors on, a head hit of 3 followed by code 1 from two judges counts as head
        // tech, adding 3 more for a total of 6, rather than a body point.
        Quadro(30, DeviceEnum.BlueHead);
        Quadro(1, DeviceEnum.Judge1);
        Assert.Equal(3, partida.TotalBluePoints);
        Quadro(1, DeviceEnum.Judge3);

        Assert.Equal(6, partida.TotalBluePoints);
        Assert.Equal([HitEnum.Head, HitEnum.HeadTech], partida.BlueHits);
        Assert.Empty(partida.JudgeBlueBody);
    }
}
