namespace CrossCutting.Settings.Labels.Interfaces
{
    /// <summary>
    /// Texts for every configuration panel and the update window; grouped by the control that shows
    /// them.
    /// </summary>
    public interface ILabelsSettings
    {
        // NetworkConfigControl
        string NetworkConfig { get; }
        string Connect { get; }
        string Port { get; }

        // SerialConfigControl
        string BodySensors { get; }
        string HeadSensors { get; }
        string Head { get; }
        string Body { get; }
        string OldVersion { get; }

        // RuleConfigControl - Pontuação
        string Rules { get; }
        string BodyPoints { get; }
        string BodyTechPoints { get; }
        string HeadPoints { get; }
        string HeadTechPoints { get; }
        string PunchPoints { get; }
        string Language { get; }
        string Portuguese { get; }
        string English { get; }
        string Spanish { get; }
        string Save { get; }
        string Close { get; }
        string SaveSuccessfully { get; }
        // RuleConfigControl
        string ButtonPunch { get; }
        string ButtonBody { get; }
        string ButtonTech { get; }

        // UpdateConfigControl
        string CheckUpdate { get; }
        string Checking { get; }

        // UpdateForm
        string UpdateAvailable { get; }
        string NoUpdateAvailable { get; }
        string DownloadingUpdate { get; }
        string UpdateError { get; }
        string UpdateCurrentVersion { get; }
        string UpdateNewVersion { get; }
        string UpdateReleaseDate { get; }
        string UpdateSize { get; }
        string UpdateSizeUnknown { get; }
        string UpdateNow { get; }
        string UpdateLater { get; }
        string UpdateCancel { get; }
        string UpdateTryAgain { get; }
        string UpdateInstallAndRestart { get; }
        string UpdateDownloadCompleted { get; }

        // UpdateService - mensagens exibidas no painel de atualização
        string UpdateCanceled { get; }
        string UpdatePreparingInstaller { get; }
        string UpdateYouHaveLatestVersion { get; }
        string UpdateConnectionError { get; }
        string UpdateDiskError { get; }
        string UpdateInstallerError { get; }
        string UpdateDownloadUrlMissing { get; }
        string UpdateBlockedMatchRunning { get; }
        string UpdateCheckFailed { get; }
        string Sensor { get; }
        string ConnectionStatus { get; }
        string Connected { get; }
        string Disconnected { get; }
        string SensorStatus { get; }
        string SerialConnection { get; }
        string Sensors { get; }      // "Sensores" / "Sensors" / "Sensores"
        string ComPort { get; }    // "Porta COM" / "COM Port" / "Puerto COM"
        string Disconnect { get; }     // "Desconectar" / "Disconnect" / "Desconectar"
        /// <summary>
        /// Counter label for connected judge receivers in the status bar.
        /// </summary>
        string JudgeCount { get; } // "Juízes: 0/6" — label do contador na StatusBar
        string SearchingReceivers { get; } // "Procurando receptores..." (StatusBar transitória)
        /// <summary>
        /// Singular and plural forms are separate so the count text agrees in each language.
        /// </summary>
        string ReceiverFound { get; }      // "Receptor encontrado" (singular)
        string ReceiversFound { get; }     // "Receptores encontrados" (plural)
        string NoReceiverFound { get; }    // Label "Sem receptor"
        string NoSerialPortFound { get; }  // "Nenhuma porta serial encontrada"
        // JoystickConfigControl
        string JoystickConfig { get; }       // Título "Configuração de Joystick"
        string JoystickHint { get; }         // Instrução de captura (texto longo)
        string JoystickCapture { get; }      // Botão "Capturar"
        string JoystickClear { get; }        // Botão "Limpar"
        string JoystickWaiting { get; }      // Aguardando pressionar botão
        string JoystickNotDetected { get; }  // Nenhum botão detectado
        /// <summary>
        /// Holds a {0} placeholder for the judge number, so it must be formatted before display.
        /// </summary>
        string JoystickJudge { get; }        // Label "Juiz {0}"
        string AthleteBlue { get; }          // Label "Azul"
        string AthleteRed { get; }           // Label "Vermelho"
    }
}
