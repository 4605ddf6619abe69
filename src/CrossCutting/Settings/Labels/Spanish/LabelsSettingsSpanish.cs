/*
 * Supplies the Spanish wording of the settings screen through ILabelsSettings. It covers network
 * and serial connection, sensors, scoring rules, language choice, update checks, receiver search
 * and joystick capture. Every member is a getter over a constant literal, so the class holds no
 * state and any instance gives the same text. ReceiversFound is the only member with a format
 * slot.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsSettingsSpanish : ILabelsSettings
{
    public string NetworkConfig => "Configuración de Red";
    public string Connect => "Conectar";
    public string Port => "Puerto";
    
    public string BodySensors => "Sensores de Tronco";
    public string HeadSensors => "Sensores de Cabeza";
    public string Head => "Cabeza";
    public string Body => "Cuerpo";
    public string OldVersion => "Usar Versión Anterior";
    
    public string Rules => "Reglas";
    public string BodyPoints => "Puntos en Cuerpo";
    public string BodyTechPoints => "Puntos Técnicos en Cuerpo";
    public string HeadPoints => "Puntos en Cabeza";
    public string HeadTechPoints => "Puntos Técnicos en Cabeza";
    public string PunchPoints => "Puntos por Puño";
    
    /// <summary>
    /// Each language name is written in Spanish, including Spanish itself, rather than in that
    /// language's own spelling.
    /// </summary>
    public string Language => "Idioma";
    public string Portuguese => "Portugués";
    public string English => "Inglés";
    public string Spanish => "Español";
    
    public string Save => "Guardar";
    public string Close => "Cerrar";
    public string SaveSuccessfully => "Guardado correctamente";
    public string ButtonPunch => "Puñetazo";
    public string ButtonBody => "Cuerpo";
    public string ButtonTech => "Técnico";

    /// <summary>
    /// Update status texts for checking, availability, downloading and error. Checking and
    /// DownloadingUpdate end in an ellipsis, marking an action still in progress.
    /// </summary>
    public string CheckUpdate => "Verificar Actualización";
    public string Checking => "Verificando...";
    public string UpdateAvailable => "Actualización Disponible";
    public string NoUpdateAvailable => "No Hay Actualizaciones";
    public string DownloadingUpdate => "Descargando Actualización...";
    public string UpdateError => "Error de Actualización";

    /// <summary>
    /// UpdateSizeUnknown reads as "size not reported", an alternative text for when no size value
    /// is available.
    /// </summary>
    public string UpdateCurrentVersion => "Versión actual";
    public string UpdateNewVersion => "Nueva versión";
    public string UpdateReleaseDate => "Fecha de la versión";
    public string UpdateSize => "Tamaño";
    public string UpdateSizeUnknown => "Tamaño no informado";
    public string UpdateNow => "Actualizar ahora";
    public string UpdateLater => "Después";
    public string UpdateCancel => "Cancelar";
    public string UpdateTryAgain => "Intentar de nuevo";
    public string UpdateInstallAndRestart => "Instalar y reiniciar";
    public string UpdateDownloadCompleted => "Descarga completada";
    public string UpdateCanceled => "Actualización cancelada";
    public string UpdatePreparingInstaller => "Abriendo el instalador...";
    public string UpdateYouHaveLatestVersion => "Ya tiene la versión más reciente";
    /// <summary>
    /// The connection, disk and match-running texts end with something for the user to do. The
    /// installer, address and check-failure texts give no such hint.
    /// </summary>
    public string UpdateConnectionError => "No se pudo conectar al servidor de actualización. Verifique la conexión a internet.";
    public string UpdateDiskError => "No se pudo grabar el archivo. Verifique el espacio en disco.";
    public string UpdateInstallerError => "No se pudo abrir el instalador.";
    public string UpdateDownloadUrlMissing => "Dirección de descarga no disponible.";
    public string UpdateBlockedMatchRunning => "No se puede actualizar con un combate en curso. Finalice el combate e intente de nuevo.";
    public string UpdateCheckFailed => "No se pudo verificar si hay actualizaciones.";

    public string Sensor => "Sensor";
    public string ConnectionStatus => "Estado de Conexión";
    public string Connected => "Conectado";
    public string Disconnected => "Desconectado";
    public string SensorStatus => "Estado de Sensores";
    
    public string SerialConnection => "CONEXIÓN SERIAL";
    public string Sensors => "SENSORES";
    public string ComPort => "Puerto COM";
    public string Disconnect => "DESCONECTAR";
    
    /// <summary>
    /// JudgeCount's text reads as the number of judges needed to confirm.
    /// </summary>
    public string JudgeCount => "Número de Jueces para Confirmar";

    /// <summary>
    /// ReceiverFound is a fixed sentence for exactly one receiver. ReceiversFound takes the count
    /// at {0}, so 3 gives "3 receptores encontrados", and 1 would read as plural.
    /// </summary>
    public string SearchingReceivers => "Buscando receptores...";
    public string ReceiverFound => "1 receptor encontrado";
    public string ReceiversFound => "{0} receptores encontrados";
    public string NoReceiverFound => "Ningún receptor encontrado. Verifique que estén encendidos y conectados a la computadora.";
    public string NoSerialPortFound => "Ninguna puerta serial encontrada en esta máquina.";

    /// <summary>
    /// The hint describes the steps in order: click Capture, then press the judge's controller
    /// button. These match JoystickCapture and JoystickWaiting.
    /// </summary>
    public string JoystickConfig => "CONFIGURACIÓN DE JOYSTICK";
    public string JoystickHint => "Haga clic en Capturar y presione el botón del control del juez.";
    public string JoystickCapture => "Capturar";
    public string JoystickClear => "Limpiar";
    public string JoystickWaiting => "Esperando botón...";
    public string JoystickNotDetected => "Ningún control detectado";
    public string JoystickJudge => "Juez";
    /// <summary>
    /// AthleteBlue and AthleteRed give the colour words in mixed case, unlike the capitals used in
    /// the scoreboard labels.
    /// </summary>
    public string AthleteBlue => "Azul";
    public string AthleteRed => "Rojo";
}
