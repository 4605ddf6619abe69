/*
 * Checks the database layer against a private in-memory SQLite database. One connection is opened
 * in the constructor and held until Dispose, because an in-memory SQLite database lasts only as
 * long as its connection. Raw SQL through Consultar and Entity Framework contexts from Contexto
 * share that connection, so rows written by one are visible to the other. xUnit builds a new
 * instance for each test, so each test starts from an empty database.
 */
using CrossCutting.Settings;
using Data;
using Domain.Entities;
using Domain.Settings;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Tests.Dados;

/// <summary>Schema and settings on databases of their own, in memory.</summary>
public class SchemaTests : IDisposable
{
    private readonly SqliteConnection _conexao = new("Data Source=:memory:");

    public SchemaTests() => _conexao.Open();

    /// <summary>
    /// Every context is built over the already open shared connection rather than a connection
    /// string, so it sees the tables the test itself created.
    /// </summary>
    private BaseContext Contexto() =>
        new(new DbContextOptionsBuilder<BaseContext>().UseSqlite(_conexao).Options);

    /// <summary>
    /// Returns the first column of the first row. SQLite hands integers back as long, which is why
    /// the asserts compare with 1L.
    /// </summary>
    private object? Consultar(string sql)
    {
        using var comando = _conexao.CreateCommand();
        comando.CommandText = sql;
        return comando.ExecuteScalar();
    }

    [Fact]
    public void RepararFights_AcrescentaAsColunasQueFaltamEMantemAsLinhas()
    {
        // Builds a Fights table with only Id and MatchNumber plus one row, so the repair has
        // columns to add and data to keep.
        Consultar("CREATE TABLE Fights (Id INTEGER PRIMARY KEY AUTOINCREMENT, MatchNumber TEXT NOT NULL); INSERT INTO Fights (MatchNumber) VALUES ('12')");

        ReparadorSchema.RepararFights(_conexao);

        var colunas = ReparadorSchema.ObterColunas(_conexao, "Fights");
        Assert.Superset(new HashSet<string> { "BlueAthleteName", "RedSigla", "BlueLogoAcademia", "CreatedAt", "IsActive" }, colunas);
        Assert.Equal("12", Consultar("SELECT MatchNumber FROM Fights"));
        // The row that existed before the repair reads IsActive as 1 afterwards.
        Assert.Equal(1L, Consultar("SELECT IsActive FROM Fights"));
    }

    [Fact]
    public void GlobalRulesModel_ComMatchConfigurationEJoystickGravaELeNasTabelasDoSchema()
    {
        var joystick = new JoystickConfiguration();
        joystick.Joystick2BodyRed.Value = 9000;
        using (var db = Contexto())
        {
            db.Database.EnsureCreated();
            db.GlobalRules.Add(new GlobalRulesModel
            {
                Language = LanguageEnum.Spanish,
                HeadPoints = 4,
                JudgesCountToConfirm = 3,
                JoystickConfig = JoystickConfigSerializer.Serializar(joystick),
                MatchConfiguration = new MatchConfiguration
                {
                    Rounds = 5,
                    DifferentialScore = 20,
                    RoundTime = default(DateTime).AddMinutes(2),
                    GamJeomLateSeconds = 15,
                    GamJeomLatePoints = 0,
                    PontosGoldenRound = 3
                }
            });
            db.SaveChanges();
        }

        // Checks the physical names: JudgesCountToConfirm is stored in JUDGES_COUNT_REQUIRED, and
        // the match configuration lands in a table of its own.
        Assert.Equal(1L, Consultar("SELECT COUNT(*) FROM TBL_GLOBAL_RULES WHERE JUDGES_COUNT_REQUIRED = 3"));
        Assert.Equal(1L, Consultar("SELECT COUNT(*) FROM TBL_MATCH_CONFIGURATION WHERE ROUNDS = 5 AND GamJeomLateSeconds = 15 AND GamJeomLatePoints = 0"));

        // A second context makes the values come back from the database rather than from entities
        // the first context was tracking.
        using var leitura = Contexto();
        var regras = leitura.GlobalRules.Include(x => x.MatchConfiguration).Single();
        Assert.Equal(LanguageEnum.Spanish, regras.Language);
        Assert.Equal(4, regras.HeadPoints);
        Assert.Equal(20, regras.MatchConfiguration.DifferentialScore);
        // RoundTime is stored as a DateTime offset from default(DateTime), so only its time of day
        // is compared: 2 minutes in, 2 minutes out.
        Assert.Equal(TimeSpan.FromMinutes(2), regras.MatchConfiguration.RoundTime.TimeOfDay);
        Assert.Equal(3, regras.MatchConfiguration.PontosGoldenRound);
        Assert.Equal(9000, JoystickConfigSerializer.Desserializar(regras.JoystickConfig!).Joystick2BodyRed.Value);
    }

    public void Dispose() => _conexao.Dispose();
}
