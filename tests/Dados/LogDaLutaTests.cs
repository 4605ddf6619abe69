/*
 * Runs points matches against the program's database and checks the fight log. A match with a
 * FightId has its events written and read back in order, while one without a FightId adds no rows.
 * Each test records the ids of the Fight rows it adds, and Dispose deletes the logs and fights
 * with those ids after the base cleanup.
 */
using Data;
using Domain.Entities;
using Domain.Enums;
using Microsoft.EntityFrameworkCore;
using Service;
using Tests.Partida;

namespace Tests.Dados;

/// <summary>
/// The fight log in the program's own database (the default BaseContext path); each test removes
/// the rows it made.
/// </summary>
public class LogDaLutaTests : TesteDePartida
{
    private readonly List<int> _lutas = new();

    private int NovaLuta()
    {
        using var db = new BaseContext();
        // Numbering by the count of fights made so far keeps the two fights of one test apart.
        var luta = new Fight
        {
            MatchNumber = "T" + _lutas.Count,
            BlueAthleteName = "Azul",
            RedAthleteName = "Vermelho",
            CreatedAt = DateTime.Now,
            IsActive = true
        };
        db.Fights.Add(luta);
        db.SaveChanges();
        _lutas.Add(luta.Id);
        return luta.Id;
    }

    private static int LogsNoBanco()
    {
        using var db = new BaseContext();
        return db.MatchLogs.Count();
    }

    [Fact]
    public void LogDaLuta_EventosGravadosVoltamEmOrdemComHistoricoGolpeEAtleta()
    {
        int lutaId = NovaLuta();
        // A second fight with no events shows that ObterLutasComLog returns only fights that have
        // logs.
        var outraLuta = NovaLuta();
        var partida = new CurrentMatch(Configuracao()) { FightId = lutaId };
        var servico = Servico<MatchByPointsService>(partida);

        servico.Run();
        Rodar(20);
        servico.AddBlueBodyPoint(false);
        Rodar(20);
        servico.AddRedGamJeom();
        Rodar(20);
        servico.RunOrPause();

        var logService = new MatchLogService();
        // The dispatcher keeps running until four rows are stored: the start, the body point, the
        // red gam-jeom and the pause.
        RodarAte(() => logService.ObterLogsDaLuta(lutaId).Count == 4);
        var logs = logService.ObterLogsDaLuta(lutaId);

        Assert.Equal(
            [LogHistoryEnum.RoundStarted, LogHistoryEnum.AddScoreboard, LogHistoryEnum.AddScoreboard, LogHistoryEnum.RoundPaused],
            logs.Select(log => log.History));
        Assert.Equal([null, HitEnum.Body, HitEnum.GamJeom, null], logs.Select(log => log.Hit));
        Assert.Equal([null, AthleteWinnerEnum.Blue, AthleteWinnerEnum.Red, null], logs.Select(log => log.Athlete));
        Assert.Equal(3, logs[2].TotalBluePoints);

        // Duplicate ids give one entry, and an empty or null list gives an empty result.
        Assert.Equal([lutaId], logService.ObterLutasComLog([lutaId, outraLuta, lutaId]));
        Assert.Empty(logService.ObterLutasComLog([]));
        Assert.Empty(logService.ObterLutasComLog(null!));
    }

    [Fact]
    public void PartidaSemFightId_NaoGravaNada()
    {
        int antes = LogsNoBanco();
        var partida = new CurrentMatch(Configuracao());
        var servico = Servico<MatchByPointsService>(partida);

        servico.Run();
        servico.AddBluePunchPoint(false);
        Rodar(300);

        // The match still holds its two events in memory; only the database count stays the same.
        Assert.Equal(2, partida.MatchLogs.Count);
        Assert.Equal(antes, LogsNoBanco());
    }

    public override void Dispose()
    {
        base.Dispose();
        using var db = new BaseContext();
        db.MatchLogs.Where(log => _lutas.Contains(log.FightId)).ExecuteDelete();
        db.Fights.Where(luta => _lutas.Contains(luta.Id)).ExecuteDelete();
    }
}
