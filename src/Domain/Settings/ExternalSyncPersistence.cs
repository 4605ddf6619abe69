/*
 * Loads and saves four external sync settings of the GlobalRules passed in (host, port, equipment
 * id and enabled flag) as a JSON file under the user's application data folder. Loading overwrites
 * only the properties present in the file; saving writes all four. Both methods swallow every
 * exception, so a missing or malformed file never reaches the caller.
 */
using CrossCutting.Settings;
using System;
using System.IO;
using System.Text.Json;

namespace Domain.Settings
{
    public static class ExternalSyncPersistence
    {
        private static string ConfigPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OblaBexScore", "external_sync.json");

        public static void LoadFromFile(GlobalRules rules)
        {
            try
            {
                if (!File.Exists(ConfigPath))
                    return;

                string json = File.ReadAllText(ConfigPath);
                using var doc = JsonDocument.Parse(json);
                var root = doc.RootElement;

                if (root.TryGetProperty("ovrHost", out var hostProp))
                    rules.OvrHost = hostProp.GetString() ?? "127.0.0.1";
                // TryGetInt32 leaves the current port unchanged when the value is not a whole
                // number in Int32 range, for example 8080.5 or a string.
                if (root.TryGetProperty("ovrPorta", out var portaProp) && portaProp.TryGetInt32(out int porta))
                    rules.OvrPorta = porta;
                if (root.TryGetProperty("ovrEquipamentoId", out var eqProp))
                    rules.OvrEquipamentoId = eqProp.GetString() ?? "";
                // GetBoolean throws on a non-boolean value. The catch below swallows it, and the
                // properties already read keep their new values.
                if (root.TryGetProperty("ovrHabilitado", out var habProp))
                    rules.OvrHabilitado = habProp.GetBoolean();
            }
            catch (Exception)
            {
                // Ignore errors on load (start with default values)
            }
        }

        public static void SaveToFile(GlobalRules rules)
        {
            try
            {
                string? dir = Path.GetDirectoryName(ConfigPath);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);

                var data = new
                {
                    ovrHost = rules.OvrHost ?? "127.0.0.1",
                    ovrPorta = rules.OvrPorta,
                    ovrEquipamentoId = rules.OvrEquipamentoId ?? "",
                    ovrHabilitado = rules.OvrHabilitado
                };

                string json = JsonSerializer.Serialize(data);
                File.WriteAllText(ConfigPath, json);
            }
            catch (Exception)
            {
                // Ignore errors on save
            }
        }
    }
}
