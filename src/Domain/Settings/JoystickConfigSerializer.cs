/*
 * Converts a JoystickConfiguration to and from JSON with System.Text.Json without letting
 * exceptions escape. A serialization failure yields an empty string, and blank or invalid JSON on
 * reading yields a new default configuration.
 */
using Domain.Entities;
using System;
using System.Text.Json;

namespace Domain.Settings
{
    /// <summary>
    /// Converte a configuração de joystick de e para JSON.
    /// </summary>
    public static class JoystickConfigSerializer
    {
        public static string Serializar(JoystickConfiguration configuracao)
        {
            try
            {
                return JsonSerializer.Serialize(configuracao);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static JoystickConfiguration Desserializar(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return new JoystickConfiguration();

            try
            {
                // The JSON literal null deserializes to null, so the ?? still returns a default
                // instance.
                return JsonSerializer.Deserialize<JoystickConfiguration>(json) ?? new JoystickConfiguration();
            }
            catch (Exception)
            {
                return new JoystickConfiguration();
            }
        }
    }
}
