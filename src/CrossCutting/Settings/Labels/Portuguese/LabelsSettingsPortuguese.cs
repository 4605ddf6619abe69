/*
 * Portuguese text for the settings window, which LabelsSettingsFactory also returns for any
 * language value it does not list. It covers device and serial connection, scoring rules, language
 * choice, the update workflow, sensor status and joystick capture. Every member is a constant
 * getter, so the class is stateless. The only format placeholder is in ReceiversFound.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsSettingsPortuguese : ILabelsSettings
    {
        public string NetworkConfig => "Config. de Dispositivos";
        public string Connect => "Conectar";
        public string Port => "Porta";
        public string BodySensors => "Sensor de Tronco";
        public string HeadSensors => "Sensor de Capacete";
        /// <summary>
        /// Head and Body hold the short area names, while HeadSensors and BodySensors hold the
        /// longer sensor captions. ButtonBody returns the same text as Body, so changing one word
        /// does not change the other.
        /// </summary>
        public string Head => "Capacete";
        public string Body => "Tronco";
        public string OldVersion => "Usar Versão Antiga";
        public string Rules => "Regras";
        public string BodyPoints => "Pontos no tronco";
        public string BodyTechPoints => "Adicional tronco";
        public string HeadPoints => "Pontos na cabeça";
        public string HeadTechPoints => "Adicional cabeça";
        public string PunchPoints => "Pontos de Soco";
        public string Language => "Idioma";
        /// <summary>
        /// The three language options are written in Portuguese in this set, so English appears as
        /// "Inglês". None is shown in its own language.
        /// </summary>
        public string Portuguese => "Português";
        public string English => "Inglês";
        public string Spanish => "Espanhol";
        public string Save => "Salvar";
        public string Close => "Fechar";
        public string SaveSuccessfully => "Salvo com sucesso";
        public string ButtonPunch => "Soco";
        public string ButtonBody => "Tronco";
        public string ButtonTech => "Adicional";

        /// <summary>
        /// The update texts fall into two groups. The first is a short set of status lines:
        /// checking, available, none, downloading and error. The second is the detailed dialog
        /// texts that follow.
        /// </summary>
        public string CheckUpdate => "Verificar Atualização";
        public string Checking => "Verificando...";
        public string UpdateAvailable => "Atualização Disponível";
        public string NoUpdateAvailable => "Nenhuma Atualização Disponível";
        public string DownloadingUpdate => "Baixando Atualização...";
        public string UpdateError => "Erro na Atualização";

        /// <summary>
        /// The four captions from UpdateCurrentVersion to UpdateSize contain no format
        /// placeholders, so any version, date or size value has to be shown apart from the caption.
        /// UpdateSizeUnknown is the text for when no size is known.
        /// </summary>
        public string UpdateCurrentVersion => "Versão atual";
        public string UpdateNewVersion => "Nova versão";
        public string UpdateReleaseDate => "Data da versão";
        public string UpdateSize => "Tamanho";
        public string UpdateSizeUnknown => "Tamanho não informado";
        public string UpdateNow => "Atualizar agora";
        public string UpdateLater => "Depois";
        public string UpdateCancel => "Cancelar";
        public string UpdateTryAgain => "Tentar novamente";
        public string UpdateInstallAndRestart => "Instalar e reiniciar";
        public string UpdateDownloadCompleted => "Download concluído";
        public string UpdateCanceled => "Atualização cancelada";
        public string UpdatePreparingInstaller => "Abrindo o instalador...";
        public string UpdateYouHaveLatestVersion => "Você já possui a versão mais recente";
        /// <summary>
        /// UpdateConnectionError through UpdateCheckFailed each name a separate failure, so the
        /// user sees the specific cause. The failures are connection, disk write, opening the
        /// installer, a missing download address, a match still running, and the check itself.
        /// </summary>
        public string UpdateConnectionError => "Não foi possível conectar ao servidor de atualização. Verifique a conexão com a internet.";
        public string UpdateDiskError => "Não foi possível gravar o arquivo. Verifique o espaço em disco.";
        public string UpdateInstallerError => "Não foi possível abrir o instalador.";
        public string UpdateDownloadUrlMissing => "Endereço de download indisponível.";
        public string UpdateBlockedMatchRunning => "Não é possível atualizar com uma luta em andamento. Finalize a luta e tente novamente.";
        public string UpdateCheckFailed => "Não foi possível verificar se há atualizações.";
        public string Sensor => "Sensor";
        public string ConnectionStatus => "Status da Conexão";
        public string Connected => "Conectado";
        public string Disconnected => "Desconectado";
        public string SensorStatus => "Status dos Sensores";

        public string SerialConnection => "CONEXÃO SERIAL";
        public string Sensors => "SENSORES";
        public string ComPort => "Porta COM";
        public string Disconnect => "DESCONECTAR";
        /// <summary>
        /// JudgeCount is the caption for how many judges must agree before a point counts.
        /// </summary>
        public string JudgeCount => "Número de Juízes para Confirmar";
        public string SearchingReceivers => "Procurando receptores...";
        /// <summary>
        /// ReceiverFound has the count of one written into the text, while ReceiversFound takes the
        /// count at {0}. For 3 receivers, string.Format gives "3 receptores encontrados". Choosing
        /// between the singular and plural text by count is up to the code that shows them.
        /// </summary>
        public string ReceiverFound => "1 receptor encontrado";
        public string ReceiversFound => "{0} receptores encontrados";
        /// <summary>
        /// NoReceiverFound and NoSerialPortFound separate two empty results. In the first, ports
        /// exist but no receiver was found. In the second, the machine has no serial port at all.
        /// </summary>
        public string NoReceiverFound => "Nenhum receptor encontrado. Verifique se estão ligados e conectados ao computador.";
        public string NoSerialPortFound => "Nenhuma porta serial encontrada nesta máquina.";

        public string JoystickConfig => "CONFIGURAÇÃO DE JOYSTICK";
        /// <summary>
        /// JoystickHint describes the capture order: press Capturar, then press the button on the
        /// judge's controller. JoystickWaiting covers the pending step, and JoystickClear undoes a
        /// capture.
        /// </summary>
        public string JoystickHint => "Clique em Capturar e acione o botão do controle do juiz.";
        public string JoystickCapture => "Capturar";
        public string JoystickClear => "Limpar";
        public string JoystickWaiting => "Aguardando botão...";
        public string JoystickNotDetected => "Nenhum controle detectado";
        public string JoystickJudge => "Juiz";
        public string AthleteBlue => "Azul";
        public string AthleteRed => "Vermelho";
    }
}
