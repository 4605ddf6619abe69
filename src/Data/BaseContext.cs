/*
 * Builds the Entity Framework context over a local SQLite file. The first time a parameterless
 * instance is created in the process, it brings an existing database up to the shape the mappings
 * expect. The first step creates the database. Next comes a probe of Fights, which can repair that
 * table or set the whole file aside and start a new one. Raw SQL steps then create MatchLogs, add
 * columns that older files lack and fill in default values. The default-filling step runs last
 * because its updates name columns added just before it. A static flag guarded by a lock keeps the
 * whole sequence to one run per process.
 */
using Data.Mapping;
using Domain.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;

namespace Data
{
    public class BaseContext : DbContext
    {
        /// <summary>
        /// Uses the supplied options as they are and skips every schema step, so a context built
        /// this way relies on the database already having the expected shape.
        /// </summary>
        public BaseContext(DbContextOptions<BaseContext> options)
            : base(options)
        {
        }

        /// <summary>
        /// The schema steps run inside this constructor. An error rethrown by the Fights probe or
        /// the backup step escapes from new BaseContext() and leaves the static flag false, so the
        /// next construction tries again.
        /// </summary>
        public BaseContext()
        {
            if (!_schemaInitialized)
            {
                lock (_schemaLock)
                {
                    if (!_schemaInitialized)
                    {
                        // EnsureCreated builds the mapped tables only while the database has no
                        // tables. Once any table exists it adds nothing, which is why the repair
                        // and ALTER steps below follow.
                        Database.EnsureCreated();
                        // Comes before the other steps because it may replace the whole file with
                        // a new one. The later CREATE, ALTER and UPDATE steps then act on the file
                        // that stays in use.
                        EnsureFightsTableExists();
                        EnsureMatchLogsTableExists();
                        EnsureJudgesCountToConfirmColumnExists();
                        EnsureAcademiaLogoColumnsExist();
                        EnsureGamJeomLateColumnsExist();
                        EnsureJoystickConfigColumnExists();
                        EnsureGoldenRoundColumnsExist();
                        EnsureMotivoVitoriaColumnExists();
                        // Must follow the column steps above. Its UPDATE statements name
                        // GamJeomLateSeconds and PontosGoldenRound, and a missing column makes the
                        // first failing statement skip every update after it.
                        EnsureNovasRegrasDefaultsExist();
                        // Set only after every step has returned. Steps that swallow their own
                        // errors still count as done.
                        _schemaInitialized = true;
                    }
                }
            }
        }

        // Detecta ausência/corrupção da tabela Fights e redefine o banco se necessário.
        private void EnsureFightsTableExists()
        {
            // Fights.Count() sends a COUNT query to the table, so a missing or damaged table shows
            // up here as an exception rather than at first use.
            try
            {
                _ = Fights.Count();
            }
            catch (Exception ex)
            {
                // Only errors that look like schema problems lead to repair. For example, a
                // message containing "no such table: Fights" goes to repair, while any other error
                // is rethrown with its original stack.
                if (IsSchemaRelatedException(ex))
                {
                    RepararEstruturaFights();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Repair happens in two stages. First comes an in-place repair through ReparadorSchema. If
        /// that repair or the second probe throws for any reason, the file is moved aside and a new
        /// database is created.
        /// </summary>
        private void RepararEstruturaFights()
        {
            try
            {
                // Oferece uma chance de reparar o schema sem apagar o arquivo em uso.
                ReparadorSchema.RepararFights(Database.GetDbConnection());

                _ = Fights.Count(); // valida se o schema foi criado com sucesso
            }
            catch (Exception)
            {
                // Passo definitivo: preservar o arquivo problemático para análise e
                // permitir que o sistema suba com banco limpo (desde que o arquivo substituído não esteja travado).
                PreservarBancoIlegivel();
            }
        }

        /// <summary>
        /// Frees the database file, renames it to a timestamped .bak file in the same folder, and
        /// lets EnsureCreated make an empty database at the original path.
        /// </summary>
        private void PreservarBancoIlegivel()
        {
            try
            {
                var dbConnection = Database.GetDbConnection();
                // Prefers the path the connection reports and falls back to the default path when
                // the connection gives none.
                var dbPath = string.IsNullOrEmpty(dbConnection.DataSource)
                    ? ObterCaminhoBanco()
                    : dbConnection.DataSource;

                // Fecha conexões e limpa o pool para liberar o arquivo
                dbConnection.Close();
                SqliteConnection.ClearAllPools();

                if (File.Exists(dbPath))
                {
                    // The name always starts with "Database." whatever the original file was
                    // called. A move made at 14:05:09 gives a name ending in -140509.bak.
                    var backupPath = Path.Combine(
                        Path.GetDirectoryName(dbPath)!,
                        $"Database.{DateTime.Now:yyyyMMdd-HHmmss}.bak");

                    File.Move(dbPath, backupPath);
                    CaminhoBackupBanco = backupPath;
                }

                // Runs on the same connection settings after the move, so it creates the full
                // mapped schema in a new file at the old path.
                Database.EnsureCreated();
                // Não estouramos exceção: o sistema pode iniciar com banco novo.
            }
            catch (Exception)
            {
                // Se mesmo assim falhar, propaga para que possamos ver o erro real.
                throw;
            }
        }

        /// <summary>
        /// Static, so any code in the process can read the path after startup. It stays null unless
        /// a file was actually moved.
        /// </summary>
        public static string CaminhoBackupBanco { get; private set; }

        /// <summary>
        /// Default location used by both OnConfiguring and the backup step. It is Database.db
        /// inside a fixed subfolder of the machine-wide application data folder, and the subfolder
        /// is created on demand.
        /// </summary>
        private static string ObterCaminhoBanco()
        {
            var diretorio = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "ZenlaNor");

            if (!Directory.Exists(diretorio))
            {
                Directory.CreateDirectory(diretorio);
            }

            return Path.Combine(diretorio, "Database.db");
        }

        private static bool IsSchemaRelatedException(Exception ex)
        {
            if (ex == null)
            {
                return false;
            }

            // Joins the outer and inner messages and lowercases them, so the text checks ignore
            // case. A missing inner exception contributes nothing to the joined text.
            var message = (ex.Message + " " + ex.InnerException?.Message)?.ToLowerInvariant() ?? string.Empty;

            // Any InvalidOperationException counts as schema-related regardless of its message, so
            // such errors from the probe also go to repair.
            return ex is InvalidOperationException ||
                   message.Contains("no such table") ||
                   message.Contains("no such column");
        }

        /// <summary>
        /// Creates MatchLogs and its FightId index only when they are absent. Every error is
        /// swallowed, so a failure leaves the table missing without stopping startup.
        /// </summary>
        private void EnsureMatchLogsTableExists()
        {
            try
            {
                var connection = Database.GetDbConnection();
                // This method opens the connection but does not close it, so the later raw SQL
                // steps find it already open.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }

                using (var command = connection.CreateCommand())
                {
                    // MotivoVitoria is not part of this definition.
                    // EnsureMotivoVitoriaColumnExists adds it afterwards to both new and old
                    // tables.
                    command.CommandText = @"
                CREATE TABLE IF NOT EXISTS MatchLogs (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    FightId INTEGER NOT NULL,
                    Time TEXT NOT NULL,
                    Round INTEGER NOT NULL,
                    RoundTime TEXT NOT NULL,
                    Device INTEGER NULL,
                    Hit INTEGER NULL,
                    History INTEGER NOT NULL,
                    Athlete INTEGER NULL,
                    TotalBluePoints INTEGER NOT NULL,
                    TotalRedPoints INTEGER NOT NULL,
                    PointsAdded INTEGER NOT NULL,
                    FOREIGN KEY(FightId) REFERENCES Fights(Id) ON DELETE CASCADE
                );
                CREATE INDEX IF NOT EXISTS IX_MatchLogs_FightId ON MatchLogs(FightId);
            ";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
            }
        }

        // Adiciona a coluna JUDGES_COUNT_REQUIRED se não existir
        private void EnsureJudgesCountToConfirmColumnExists()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }

                using (var command = connection.CreateCommand())
                {
                    // table_info returns one row per column, with the column name at index 1. The
                    // match below is exact and case-sensitive.
                    command.CommandText = "PRAGMA table_info(TBL_GLOBAL_RULES)";

                    using (var reader = command.ExecuteReader())
                    {
                        bool hasColumn = false;
                        while (reader.Read())
                        {
                            if (reader.GetString(1) == "JUDGES_COUNT_REQUIRED")
                            {
                                hasColumn = true;
                            }
                        }
                        reader.Close();

                        if (!hasColumn)
                        {
                            using (var addColCommand = connection.CreateCommand())
                            {
                                // ADD COLUMN with a DEFAULT gives every existing row the value 2.
                                addColCommand.CommandText = "ALTER TABLE TBL_GLOBAL_RULES ADD COLUMN JUDGES_COUNT_REQUIRED INTEGER DEFAULT 2";
                                addColCommand.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // Atualizar registros com valor 0 ou NULL para valor válido
                            using (var updateCommand = connection.CreateCommand())
                            {
                                // When the column already exists, rows holding 0 or NULL become 2
                                // at each startup. For example, a stored 0 reads as 2 after the
                                // next run, while 1 or 3 stays unchanged.
                                updateCommand.CommandText = "UPDATE TBL_GLOBAL_RULES SET JUDGES_COUNT_REQUIRED = 2 WHERE JUDGES_COUNT_REQUIRED IS NULL OR JUDGES_COUNT_REQUIRED = 0";
                                updateCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void EnsureJoystickConfigColumnExists()
        {
            TryAddColumn("TBL_GLOBAL_RULES", "JOYSTICK_CONFIG", "TEXT");
        }

        /// <summary>
        /// Each column is tried on both MatchConfiguration and TBL_MATCH_CONFIGURATION. The mapping
        /// uses TBL_MATCH_CONFIGURATION, and an attempt on a table that doesn't exist just fails
        /// inside TryAddColumn.
        /// </summary>
        private void EnsureGamJeomLateColumnsExist()
        {
            TryAddColumn("MatchConfiguration", "GamJeomLateSeconds", "INTEGER DEFAULT 0");
            TryAddColumn("MatchConfiguration", "GamJeomLatePoints", "INTEGER DEFAULT 2");
            TryAddColumn("TBL_MATCH_CONFIGURATION", "GamJeomLateSeconds", "INTEGER DEFAULT 0");
            TryAddColumn("TBL_MATCH_CONFIGURATION", "GamJeomLatePoints", "INTEGER DEFAULT 2");
        }

        private void EnsureMotivoVitoriaColumnExists()
        {
            TryAddColumn("MatchLogs", "MotivoVitoria", "INTEGER NULL");
        }

        private void EnsureGoldenRoundColumnsExist()
        {
            TryAddColumn("MatchConfiguration", "PontosGoldenRound", "INTEGER DEFAULT 2");
            TryAddColumn("TBL_MATCH_CONFIGURATION", "PontosGoldenRound", "INTEGER DEFAULT 2");
        }

        /// <summary>
        /// Adds the column without checking table_info first. A duplicate column, a missing table
        /// and any other error are all ignored, so repeating the call on every startup has no
        /// effect once the column exists.
        /// </summary>
        private void TryAddColumn(string table, string column, string definition)
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != ConnectionState.Open)
                    connection.Open();

                using var cmd = connection.CreateCommand();
                cmd.CommandText = $"ALTER TABLE {table} ADD COLUMN {column} {definition}";
                cmd.ExecuteNonQuery();
            }
            catch
            {
                // coluna pode já existir — ignora
            }
        }

        /// <summary>
        /// Looks for both logo columns in one table_info pass and adds each missing one as BLOB.
        /// The two adds are independent, so a file that has only one of them gains just the other.
        /// </summary>
        private void EnsureAcademiaLogoColumnsExist()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA table_info(Fights)";

                    using (var reader = command.ExecuteReader())
                    {
                        bool hasBlue = false;
                        bool hasRed = false;

                        while (reader.Read())
                        {
                            var columnName = reader.GetString(1);
                            if (columnName == "BlueLogoAcademia")
                            {
                                hasBlue = true;
                            }

                            if (columnName == "RedLogoAcademia")
                            {
                                hasRed = true;
                            }
                        }

                        reader.Close();

                        if (!hasBlue)
                        {
                            using (var addBlue = connection.CreateCommand())
                            {
                                addBlue.CommandText = "ALTER TABLE Fights ADD COLUMN BlueLogoAcademia BLOB";
                                addBlue.ExecuteNonQuery();
                            }
                        }

                        if (!hasRed)
                        {
                            using (var addRed = connection.CreateCommand())
                            {
                                addRed.CommandText = "ALTER TABLE Fights ADD COLUMN RedLogoAcademia BLOB";
                                addRed.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs four UPDATE statements in order inside a single try. An error in any of them, such
        /// as a missing column, silently skips the rest.
        /// </summary>
        private void EnsureNovasRegrasDefaultsExist()
        {
            try
            {
                var connection = Database.GetDbConnection();
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }

                // Garante valores padrão para as novas linhas de pontuação
                using (var command = connection.CreateCommand())
                {
                    // Raises any HEAD_POINTS below 3 to 3, so 2 becomes 3 while 4 stays. NULL is
                    // left alone because NULL < 3 is not true in SQL.
                    command.CommandText = "UPDATE TBL_GLOBAL_RULES SET HEAD_POINTS = 3 WHERE HEAD_POINTS < 3";
                    command.ExecuteNonQuery();

                    // Garantir padrões para novos campos (diferencial 15, gamjeom atraso 10s)
                    using (var preferenciasCmd = connection.CreateCommand())
                    {
                        preferenciasCmd.CommandText = "UPDATE TBL_MATCH_CONFIGURATION SET DIFFERENTIAL_SCORE = 15 WHERE DIFFERENTIAL_SCORE = 0 OR DIFFERENTIAL_SCORE IS NULL";
                        preferenciasCmd.ExecuteNonQuery();

                        using (var gamJeomCmd = connection.CreateCommand())
                        {
                            // Only 0 is replaced, not NULL. Because this runs at every startup, a
                            // delay of 0 saved through the app reads as 10 after a restart.
                            gamJeomCmd.CommandText = "UPDATE TBL_MATCH_CONFIGURATION SET GamJeomLateSeconds = 10 WHERE GamJeomLateSeconds = 0";
                            gamJeomCmd.ExecuteNonQuery();

                            using (var gcCommand = connection.CreateCommand())
                            {
                                gcCommand.CommandText = "UPDATE TBL_MATCH_CONFIGURATION SET PontosGoldenRound = 2 WHERE PontosGoldenRound IS NULL OR PontosGoldenRound <= 0";
                                gcCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Fills in the provider only when no options were supplied, as with the parameterless
            // constructor. The file path then comes from ObterCaminhoBanco.
            if (!optionsBuilder.IsConfigured)
            {
                optionsBuilder.UseSqlite($"Data Source={ObterCaminhoBanco()};");
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<GlobalRulesModel>(new GlobalRulesModelMap().Configure);
            modelBuilder.Entity<Fight>(new FightMap().Configure);
            modelBuilder.Entity<MatchLog>(new MatchLogMap().Configure);
            // MatchConfiguration has no DbSet of its own but is mapped here, which makes it
            // reachable through the MatchConfiguration navigation of GlobalRulesModel.
            modelBuilder.Entity<MatchConfiguration>(new MatchConfigurationMap().Configure);
        }

        public DbSet<GlobalRulesModel> GlobalRules { get; set; }
        public DbSet<Fight> Fights { get; set; }
        public DbSet<MatchLog> MatchLogs { get; set; }

        /// <summary>
        /// Shared by every instance in the process. It is read outside the lock as a fast path and
        /// written only inside the lock.
        /// </summary>
        private static bool _schemaInitialized = false;
        private static readonly object _schemaLock = new object();
    }
}
