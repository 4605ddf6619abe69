using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Data;

/// <summary>
/// Reparador de schema focado nas tabelas principais que sofreram alterações
/// de colunas em versões distintas. Mantém a integridade mínima esperada pelo EF,
/// apenas criando tabelas ausentes e adicionando colunas que faltam.
/// </summary>
public static class ReparadorSchema
{
    /// <summary>
    /// The NOT NULL entries carry a DEFAULT because SQLite rejects ADD COLUMN for a NOT NULL column
    /// without a non-null default. Existing rows receive '' or 1.
    /// </summary>
    private static readonly (string Name, string TypeDefinition)[] ColunasFights =
    {
        ("MatchNumber", "TEXT NOT NULL DEFAULT ''"),
        ("BlueAthleteName", "TEXT NOT NULL DEFAULT ''"),
        ("RedAthleteName", "TEXT NOT NULL DEFAULT ''"),
        ("BlueSigla", "TEXT NULL"),
        ("RedSigla", "TEXT NULL"),
        ("BlueLogoAcademia", "BLOB NULL"),
        ("RedLogoAcademia", "BLOB NULL"),
        ("CreatedAt", "TEXT NOT NULL DEFAULT ''"),
        ("IsActive", "INTEGER NOT NULL DEFAULT 1"),
    };

    public static void RepararFights(DbConnection connection)
    {
        if (connection.State != System.Data.ConnectionState.Open)
        {
            connection.Open();
        }

        // Cria a tabela caso não exista
        using (var command = connection.CreateCommand())
        {
            command.CommandText = @"
                CREATE TABLE IF NOT EXISTS Fights (
                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                    MatchNumber TEXT NOT NULL,
                    BlueAthleteName TEXT NOT NULL,
                    RedAthleteName TEXT NOT NULL,
                    BlueSigla TEXT NULL,
                    RedSigla TEXT NULL,
                    BlueLogoAcademia BLOB NULL,
                    RedLogoAcademia BLOB NULL,
                    CreatedAt TEXT NOT NULL,
                    IsActive INTEGER NOT NULL DEFAULT 1
                );
            ";
            command.ExecuteNonQuery();
        }

        GarantirColunasFights(connection);
    }

    public static void GarantirColunasFights(DbConnection connection)
    {
        if (connection.State != System.Data.ConnectionState.Open)
        {
            connection.Open();
        }

        var colunas = ObterColunas(connection, "Fights");

        foreach (var (nome, tipo) in ColunasFights)
        {
            // The set ignores case, so an existing column named isactive counts as IsActive and is
            // not added again.
            if (!colunas.Contains(nome))
            {
                using var alter = connection.CreateCommand();
                alter.CommandText = $"ALTER TABLE Fights ADD COLUMN {nome} {tipo}";
                alter.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Expects an already open connection, unlike the two methods above. A missing table yields an
    /// empty set rather than an error. Double quotes in the table name are doubled so the name
    /// stays a single quoted identifier.
    /// </summary>
    public static HashSet<string> ObterColunas(DbConnection connection, string tabela)
    {
        var resultado = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        using var command = connection.CreateCommand();
        command.CommandText = $"PRAGMA table_info(\"{tabela?.Replace("\"", "\"\"")}\")";

        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            resultado.Add(reader.GetString(1));
        }

        return resultado;
    }
}
