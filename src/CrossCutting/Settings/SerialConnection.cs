using CrossCutting.Patterns.ObserverPattern;
using System;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using Domain.Enums;
using System.Collections.Generic;
using System.Linq;
using Timer = System.Timers.Timer;

namespace CrossCutting.Settings
{
    /// <summary>
    /// Classe que gerencia a conexão com o Arduino via porta serial.
    /// Implementa o padrão Observer para notificar quando dados são recebidos.
    /// Monitora a conexão e detecta quando o hardware está ativo ou desconectado.
    /// </summary>
    public class SerialConnection : ISubject
    {
        /// <summary>
        /// Reads and writes give up after half a second so a silent port never blocks a scan or a
        /// periodic resend of v.
        /// </summary>
        private const int TempoLimiteDeLeituraMs = 500;
        private const int TempoLimiteDeEscritaMs = 500;
        /// <summary>
        /// An unused port gets 1.2 s to answer v before the next port is tried, so a scan of n
        /// silent ports takes at least n × 1.2 s.
        /// </summary>
        private const int TempoLimiteDeHandshakeMs = 1200;

        // Lista de observers que serão notificados quando dados chegarem
        private List<IObserver> _observer;
        // Porta serial para comunicação com o Arduino
        private SerialPort SerialPort { get; set; }
        // Flag indicando se o body azul está conectado
        public bool BlueBodyIsConnected { get; private set; }
        // Flag indicando se o body vermelho está conectado
        public bool RedBodyIsConnected { get; private set; }
        public bool BlueHeadIsConnected { get; private set; }
        public bool RedHeadIsConnected { get; private set; }
        public bool HeadEnabled { get; private set; }
        public bool BodyEnabled { get; private set; }
        /// <summary>
        /// Guards SerialPort, _serialPortConnected and _handshakeRecebido together, because the
        /// serial event thread and the caller both change them.
        /// </summary>
        private readonly object _travaPorta = new object();
        public bool IsConnected
        {
            get
            {
                lock (_travaPorta)
                {
                    // True only after a handshake arrived on the current port; an open port that
                    // never answered v counts as not connected.
                    return SerialPort != null && SerialPort.IsOpen && _serialPortConnected;
                }
            }
        }

        public int Port {  get; private set; }

        /// <summary>
        /// Guards the four timestamp lists, which the receive thread adds to while the timer prunes
        /// them.
        /// </summary>
        private readonly object _listLock = new object();
        private readonly object _observerLock = new object();

        private ManualResetEventSlim _handshakeRecebido;
        private bool _serialPortConnected = false;
        private Timer _timer;

        private List<DateTime> _blueHeadLastRead;
        private List<DateTime> _redHeadLastRead;
        private List<DateTime> _blueBodyLastRead;
        private List<DateTime> _redBodyLastRead;
        /// <summary>
        /// Counts timer ticks; every tenth tick (about 30 s) v is sent again.
        /// </summary>
        private int _count;
        private readonly AnalisadorDeQuadroSerial _analisador = new AnalisadorDeQuadroSerial();

        /// <summary>
        /// Construtor privado para implementar o padrão Singleton
        /// </summary>
        private SerialConnection()
        {
            _observer = new List<IObserver>();
            // Inicializa listas para rastrear última leitura de cada dispositivo
            _blueHeadLastRead = new List<DateTime>();
            _redHeadLastRead = new List<DateTime>();
            _blueBodyLastRead = new List<DateTime>();
            _redBodyLastRead = new List<DateTime>();
        }

        /// <summary>
        /// Trava usada na criação única das cinco instâncias.
        /// </summary>
        private static readonly object _travaInstancias = new object();
        private static SerialConnection[] _serialConnections = null;
        /// <summary>
        /// Any index above 4 falls back to instance 0, so five receivers at most can be handled at
        /// once. A negative index is not remapped.
        /// </summary>
        public static SerialConnection GetInstance(int instance = 0)
        {
            if (instance > 4) instance = 0;
            if (_serialConnections == null)
            {
                lock (_travaInstancias)
                {
                    if (_serialConnections == null)
                    {
                        // The array is filled before it is published, so no caller sees a partly
                        // built set of instances.
                        var instancias = new SerialConnection[5];
                        for (int i = 0; i < instancias.Length; i++) instancias[i] = new SerialConnection();
                        _serialConnections = instancias;
                    }
                }
            }
            return _serialConnections[instance];
        }

        public static SerialConnection GetInstance(NumberBoardEnum board) => GetInstance((int)board);

        public static SerialConnection[] GetAllInstance()
        {
            // Forces the five instances to exist before the array is read.
            GetInstance();
            return _serialConnections;
        }

        public static bool IsAnyConnected()
        {
            GetInstance();
            return _serialConnections.Any(x => x.IsConnected);
        }

        public static IReadOnlyList<int> ObterPortasDisponiveis()
        {
            return ObterPortasSeriais().Select(x => x.Numero).ToList();
        }

        private static IReadOnlyList<(string Nome, int Numero)> ObterPortasSeriais()
        {
            try
            {
                // Considera somente portas com nome COMn válido, sem repetições.
                return SerialPort.GetPortNames()
                    .Select(nome => (Nome: nome, Numero: ObterNumeroDaPorta(nome)))
                    .Where(x => x.Numero > 0)
                    .GroupBy(x => x.Numero)
                    .Select(x => x.First())
                    .OrderBy(x => x.Numero)
                    .ToList();
            }
            catch (Exception)
            {
                return new List<(string Nome, int Numero)>();
            }
        }

        private static int ObterNumeroDaPorta(string nomeDaPorta)
        {
            if (!nomeDaPorta.StartsWith("COM", StringComparison.OrdinalIgnoreCase)) return 0;
            // "COM7" gives 7; a name like "COMX" or plain "COM" gives 0 and is dropped by the
            // callers, which keep only numbers above 0.
            return int.TryParse(nomeDaPorta.Substring(3), out var numero) ? numero : 0;
        }

        public static IReadOnlyList<int> ObterPortasEmUso()
        {
            return GetAllInstance()
                .Where(x => x.IsConnected)
                .Select(x => x.Port)
                .Where(x => x > 0)
                .ToList();
        }

        /// <summary>
        /// Impede varreduras simultâneas. A varredura distribui as portas candidatas entre as
        /// instâncias desconectadas; portas já em uso por outra instância não são sondadas.
        /// </summary>
        private static readonly SemaphoreSlim _travaVarredura = new SemaphoreSlim(1, 1);

        /// <summary>
        /// A second call while a scan is running returns an empty list at once instead of waiting.
        /// </summary>
        public static async System.Threading.Tasks.Task<IReadOnlyList<AtribuicaoDeReceptor>> ConectarTodosAsync(System.Threading.CancellationToken cancelamento = default)
        {
            if (!_travaVarredura.Wait(0)) return new List<AtribuicaoDeReceptor>();
            try
            {
                return await System.Threading.Tasks.Task.Run(() =>
                {
                    var candidatas = PlanejadorDeVarreduraSerial.SelecionarCandidatas(
                        ObterPortasSeriais(),
                        ObterPortasEmUso());
                    // Only instances without a live handshake get ports; connected ones keep
                    // theirs.
                    var desconectadas = GetAllInstance()
                        .Select((instancia, indice) => new { instancia, indice })
                        .Where(x => !x.instancia.IsConnected)
                        .Select(x => x.indice)
                        .ToList();
                    return PlanejadorDeVarreduraSerial.Distribuir(
                        candidatas,
                        desconectadas,
                        (indice, nomeDaPorta) => GetInstance(indice).AssumirPorta(nomeDaPorta, ObterNumeroDaPorta(nomeDaPorta)),
                        cancelamento);
                }, cancelamento);
            }
            catch (OperationCanceledException)
            {
                return new List<AtribuicaoDeReceptor>();
            }
            catch (Exception)
            {
                return new List<AtribuicaoDeReceptor>();
            }
            finally
            {
                // Released on every path, including cancellation, so the next scan can start.
                _travaVarredura.Release();
            }
        }

        /// <summary>
        /// Refuses if this instance already owns a live port, so a scan never replaces a working
        /// receiver.
        /// </summary>
        internal bool AssumirPorta(string nomeDaPorta, int numeroDaPorta)
        {
            if (IsConnected) return false;
            if (!TentarConectar(nomeDaPorta)) return false;
            Port = numeroDaPorta;
            return true;
        }
        /// <summary>
        /// Conecta ao Arduino na porta especificada ou na primeira porta que responder.
        /// Envia o comando v e aguarda o handshake; se recebido, considera conectado e inicia monitoramento.
        /// </summary>
        /// <returns>Número da porta conectada, ou -1 caso nenhuma responda</returns>
        public int Connect(int? serialPort = null)
        {
            // Drops any current port first; with no answer on any port the instance stays
            // disconnected and Port stays 0.
            Disconnected();
            IReadOnlyList<(string Nome, int Numero)> nomes = ObterPortasSeriais();
            if (serialPort != null)
            {
                // With a port number given only that port is tried; a number with no matching COM
                // name returns -1.
                nomes = nomes.Where(x => x.Numero == serialPort.Value).ToList();
            }
            foreach (var nome in nomes)
            {
                if (TentarConectar(nome.Nome))
                {
                    Port = nome.Numero;
                    return Port;
                }
            }
            return -1;
        }

        /// <summary>
        /// Abre a porta, envia v e aguarda o handshake do Arduino; sem resposta, descarta a porta.
        /// </summary>
        private bool TentarConectar(string nomeDaPorta)
        {
            SerialPort porta = null;
            var handshake = new ManualResetEventSlim(false);
            try
            {
                // Leftover bytes from an earlier port are dropped so they cannot be read as part
                // of this port's first frame.
                _analisador.Limpar();
                porta = new SerialPort(nomeDaPorta)
                {
                    BaudRate = 115200,
                    ReadBufferSize = 64,
                    Parity = Parity.None, StopBits = StopBits.One, Handshake = Handshake.None,
                    RtsEnable = false, DtrEnable = false,
                    ReadTimeout = TempoLimiteDeLeituraMs, WriteTimeout = TempoLimiteDeEscritaMs
                };
                // The port and event are published before Open so that a handshake arriving during
                // Open or WriteLine is attributed to this port.
                lock (_travaPorta)
                {
                    _handshakeRecebido = handshake;
                    SerialPort = porta;
                    _serialPortConnected = false;
                }
                porta.DataReceived += SerialPort_DataReceived;
                porta.Open();
                porta.WriteLine("v");
                var recebido = handshake.Wait(TempoLimiteDeHandshakeMs);
                // Disconnected also sets the event to end the wait; only a handshake that arrived
                // on this port, still the current one, counts.
                lock (_travaPorta) recebido &= SerialPort == porta && _serialPortConnected;
                // Cleared before the result is checked so a late reply cannot Set an event that
                // has been disposed.
                EsquecerHandshake(handshake);
                if (!recebido)
                {
                    DescartarPorta(porta);
                    return false;
                }
                IniciarMonitoramento();
                return true;
            }
            catch (Exception)
            {
                EsquecerHandshake(handshake);
                if (porta != null) DescartarPorta(porta);
                return false;
            }
        }

        private void EsquecerHandshake(ManualResetEventSlim handshake)
        {
            // Clears the field only if it still holds this event, so an event published by a newer
            // attempt is left alone.
            lock (_travaPorta) { if (_handshakeRecebido == handshake) _handshakeRecebido = null; }
            handshake.Dispose();
        }

        private static void SinalizarHandshake(ManualResetEventSlim handshake)
        {
            // The event may already be disposed by a concurrent attempt; the exception is
            // swallowed.
            try { handshake?.Set(); } catch (Exception) { }
        }

        private void IniciarMonitoramento()
        {
            // Replaces any running timer so one connection never has two timers ticking.
            _timer?.Stop();
            _timer?.Dispose();
            _timer = new Timer();
            _timer.Interval = 3000;
            _timer.Elapsed += timer_Elapsed;
            _timer.Start();
        }

        private void DescartarPorta(SerialPort porta)
        {
            // Unhooked first so no more frames from this port reach observers while it closes.
            try { porta.DataReceived -= SerialPort_DataReceived; } catch (Exception) { }
            lock (_travaPorta)
            {
                // Shared state is cleared only if it still points at this port, so a newer port
                // set meanwhile is not lost.
                if (SerialPort == porta)
                {
                    SerialPort = null;
                    _serialPortConnected = false;
                    _handshakeRecebido = null;
                }
            }
            _analisador.Limpar();
            // Close runs on a worker thread because it can block while the serial event thread is
            // still inside the handler.
            System.Threading.Tasks.Task.Run(() => { try { porta.Close(); porta.Dispose(); } catch(Exception) { } });
        }

        /// <summary>
        /// Desconecta do Arduino, parando o monitoramento.
        /// </summary>
        public void Disconnected()
        {
            _timer?.Stop();
            _timer?.Dispose();
            _timer = null;
            SerialPort porta;
            ManualResetEventSlim handshake;
            lock (_travaPorta) { porta = SerialPort; handshake = _handshakeRecebido; SerialPort = null; _handshakeRecebido = null; _serialPortConnected = false; }
            // Wakes a TentarConectar that may be waiting so it stops at once instead of running
            // out its 1.2 s.
            SinalizarHandshake(handshake);
            if (porta != null) DescartarPorta(porta);
            Port = 0;
            _analisador.Limpar();
        }

        /// <summary>
        /// Habilita ou desabilita monitoramento da cabeça.
        /// Quando desabilitado, ignora atualizações de head.
        /// </summary>
        /// <param name="enabled">Verdadeiro para habilitar, falso para desabilitar</param>
        public void SetHeadEnabled(bool enabled)
        {
            HeadEnabled = enabled;
            // Disabling also clears the flags; enabling does not set them, which waits for the
            // next frame.
            RedHeadIsConnected &= enabled;
            BlueHeadIsConnected &= enabled;
            Notify(null);
        }

        /// <summary>
        /// Habilita ou desabilita monitoramento do corpo.
        /// Quando desabilitado, ignora atualizações de body.
        /// </summary>
        /// <param name="enabled">Verdadeiro para habilitar, falso para desabilitar</param>
        public void SetBodyEnabled(bool enabled)
        {
            BodyEnabled = enabled;
            RedBodyIsConnected &= enabled;
            BlueBodyIsConnected &= enabled;
            Notify(null);
        }

        /// <summary>
        /// Executado a cada 3 segundos para verificar se os dispositivos ainda estão enviando dados.
        /// Remove leituras expiradas e atualiza flags de conexão.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DateTime now = DateTime.Now;
            // Janela deslizante: remove leituras vencidas a cada ciclo.
            DateTime last3Seconds = now.AddSeconds(-3);

            lock (_listLock)
            {
                _blueBodyLastRead.RemoveAll(x => x < last3Seconds);
                _redBodyLastRead.RemoveAll(x => x < last3Seconds);
                _blueHeadLastRead.RemoveAll(x => x < last3Seconds);
                _redHeadLastRead.RemoveAll(x => x < last3Seconds);

                // A device stays connected only if it was already connected and has a reading in
                // the last 3 s.
                BlueBodyIsConnected = BlueBodyIsConnected && _blueBodyLastRead.Any();
                RedBodyIsConnected = RedBodyIsConnected && _redBodyLastRead.Any();
                BlueHeadIsConnected = BlueHeadIsConnected && _blueHeadLastRead.Any();
                RedHeadIsConnected = RedHeadIsConnected && _redHeadLastRead.Any();
            }

            _count++;
            if (_count >= 10)
            {
                _count = 0;
                EnviarIdentificacao();
            }
            // Sent with null every tick so listeners can refresh the connection flags even with no
            // hits.
            Notify(null);
        }

        /// <summary>
        /// Reenvia o comando v; a escrita na COM acontece fora da trava da porta.
        /// </summary>
        private void EnviarIdentificacao()
        {
            SerialPort porta;
            // The port is copied under the lock and written outside it, so a slow write never
            // blocks IsConnected or the receive handler.
            lock (_travaPorta) porta = SerialPort;
            if (porta == null) return;
            try
            {
                if (porta.IsOpen) porta.WriteLine("v");
            }
            catch (Exception) { }
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                var port = (SerialPort)sender;
                // A port closed during DescartarPorta can still raise one last event; it is
                // skipped.
                if (!port.IsOpen)
                {
                    return;
                }
                var entrada = port.ReadExisting();
                foreach (var leitura in _analisador.Analisar(entrada))
                {
                    if (leitura.Tipo == TipoDeLeituraSerial.Handshake)
                    {
                        lock (_travaPorta)
                        {
                            // A handshake from a port that has since been replaced is ignored and
                            // the rest of this read is dropped.
                            if (SerialPort != port) return;
                            _serialPortConnected = true;
                            _handshakeRecebido?.Set();
                        }
                        continue;
                    }
                    // Readings with no frame carry nothing to pass on.
                    if (leitura.Quadro == null) continue;
                    SetConnected(leitura.Quadro);
                    Notify(leitura.Quadro);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Registra um dispositivo como conectado ao receber dados dele.
        /// Ignora dados se o modo head/body estiver desabilitado.
        /// </summary>
        private void SetConnected(FrameRecept frameRecept)
        {
            DateTime now = DateTime.Now;
            lock (_listLock)
            {
                switch (frameRecept.Device)
                {
                    case DeviceEnum.BlueBody:
                        if (BodyEnabled)
                        {
                            BlueBodyIsConnected = true;
                            _blueBodyLastRead.Add(now);
                        }
                        break;
                    case DeviceEnum.RedBody:
                        if (BodyEnabled)
                        {
                            RedBodyIsConnected = true;
                            _redBodyLastRead.Add(now);
                        }
                        break;
                    case DeviceEnum.BlueHead:
                        if (HeadEnabled)
                        {
                            BlueHeadIsConnected = true;
                            _blueHeadLastRead.Add(now);
                        }
                        break;
                    case DeviceEnum.RedHead:
                        if (HeadEnabled)
                        {
                            RedHeadIsConnected = true;
                            _redHeadLastRead.Add(now);
                        }
                        break;
                    // Frames from any other device update no flag and no list, but Notify still
                    // passes them on.
                    default: return;

                }
            }
        }

        /// <summary>
        /// Adiciona um observer à lista de notificações
        /// </summary>
        public void Attach(IObserver observer)
        {
            lock (_observerLock) _observer.Add(observer);
        }

        /// <summary>
        /// Remove um observer da lista de notificações
        /// </summary>
        public void Detach(IObserver observer)
        {
            lock (_observerLock) _observer.Remove(observer);
        }

        /// <summary>
        /// Notifica todos os observers com os dados recebidos.
        /// Filtra dados de head/body baseado em HeadEnabled e BodyEnabled.
        /// </summary>
        public void Notify(FrameRecept frameRecept)
        {
            try
            {
                if (frameRecept != null)
                {
                    // Frames from a disabled group are dropped here as well, so no hit from them
                    // reaches a listener.
                    if (!HeadEnabled && (frameRecept.Device == DeviceEnum.BlueHead || frameRecept.Device == DeviceEnum.RedHead)) return;
                    if (!BodyEnabled && (frameRecept.Device == DeviceEnum.BlueBody || frameRecept.Device == DeviceEnum.RedBody)) return;
                }
                IObserver[] observadores;
                // Observers are copied so Attach or Detach during notification cannot break the
                // loop.
                lock (_observerLock) observadores = _observer.ToArray();
                foreach (var observer in observadores)
                {
                    // Each observer runs on its own task, so a slow screen does not hold up the
                    // serial thread; the order of updates across frames is not kept.
                    System.Threading.Tasks.Task.Run(() => observer.Update(frameRecept));
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
