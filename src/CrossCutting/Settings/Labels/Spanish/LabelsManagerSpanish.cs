/*
 * Holds the Spanish texts for the match manager window through ILabelsManager, each property
 * returning a constant literal.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsManagerSpanish : ILabelsManager
{
    public string StartRound => "Iniciar Round";
    public string Pause => "Pausa / Continuar";
    public string Timeout => "Tiempo Agotado";
    public string KyeShi => "Kye-Shi";
    public string MatchLog => "Registro de Combate";
    public string Scoreboard => "Marcador";
    public string EndMatch => "Terminar Combate";
    /// <summary>
    /// ExternalScreenOn and ExternalScreenOff return identical text, so this label alone does not
    /// show whether the external screen is on or off.
    /// </summary>
    public string ExternalScreenOn => "Pantalla Externa";
    public string ExternalScreenOff => "Pantalla Externa";
    public string MatchManager => "Gestor de Combate";
    public string HardwareTest => "Probar Hardware";
    public string Configuration => "Configuración";
    public string Potencia => "Potencia";
    public string CheckUpdates => "Actualizaciones";
    public string Confirm => "Confirmar?";
    /// <summary>
    /// The four Gam-Jeom prompts pair adding or removing with a colour and end with a question
    /// mark, like Confirm and Exit.
    /// </summary>
    public string AddRedGamJeom => "Agregar Gam-Jeom a Rojo?";
    public string AddBlueGamJeom => "Agregar Gam-Jeom a Azul?";
    public string RemoveRedGamJeom => "Eliminar Gam-Jeom de Rojo?";
    public string RemoveBlueGamJeom => "Eliminar Gam-Jeom de Azul?";
    public string NotConnected => "No Conectado";
    public string NotConfigured => "No Configurado";
    /// <summary>
    /// Connected and Configured add a noun to the status word, while NotConnected and NotConfigured
    /// carry only the status.
    /// </summary>
    public string Connected => "Hardware Conectado";
    public string Configured => "Combate Configurado";
    public string Exit => "Realmente desea salir?";
}
