/*
 * Keeps a background connection to the OVR open and turns fight events into typed messages sent
 * over it. IniciarAsync starts LacoDeConexaoAsync, which creates a transport, runs the ola/ola_ok
 * handshake, sends estado and configuracao_luta, then stays in VigiarAsync pinging until the link
 * drops, and waits out a backoff before the next attempt. Every outgoing message passes through
 * EnviarAsync, which stamps it with the current session and a sequence number, or counts it as
 * dropped when no transport is connected. Incoming text enters through AoReceber, which finishes
 * the handshake, reacts to fatal errors, or resolves a pending fight request. State shared by the
 * loop, transport callbacks and public callers is guarded by _trava or by Interlocked.
 */
using Service.Integracao.Tlp;

namespace Service.Integracao;

/// <summary>
/// Publica os eventos da luta no canal com o OVR e trata a comunicacao inteira: conexao,
/// apresentacao (`ola`/`ola_ok`), reapresentacao em reconexao, vigia de ping/pong, descarte e
/// o recebimento de `carregar_luta`.
///
/// Nao ha fila: se o OVR nao esta conectado no instante do evento, o evento e descartado de verdade.
/// Prefere-se placar mudo a fantasma grafico. Este lado e fire-and-forget.
/// </summary>
public sealed class PublicadorTlp : IAsyncDisposable
{
    /// <summary>
    /// ApresentarAsync waits this long for ola_ok after sending ola before the attempt counts as
    /// failed and goes to backoff.
    /// </summary>
    public static readonly TimeSpan PrazoDeApresentacao = TimeSpan.FromSeconds(5);
    /// <summary>
    /// VigiarAsync wakes this often, both to check for silence and to send a ping.
    /// </summary>
    public static readonly TimeSpan IntervaloDePing = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Silence is only checked on each ping tick, so it is noticed at the first tick where the gap
    /// exceeds 30 s; if the last message arrived right at a tick, that is the tick 40 s later.
    /// </summary>
    public static readonly TimeSpan PrazoSemRecepcao = TimeSpan.FromSeconds(30);
    public static readonly TimeSpan PrazoDeCargaDeLuta = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Delay before the next attempt, indexed by consecutive failures and clamped to the last
    /// entry: failures 0,1,2,3,4,5… wait 1,2,4,8,10,10… seconds.
    /// </summary>
    private static readonly int[] BackoffEmSegundos = [1, 2, 4, 8, 10];

    private readonly ConfiguracaoIntegracao _configuracao;
    /// <summary>
    /// Called once per connection attempt, so every attempt gets a fresh transport.
    /// </summary>
    private readonly Func<ITransporteTlp> _criarTransporte;
    /// <summary>
    /// Always read through ObterEstadoComSeguranca, so a throwing or null callback becomes an empty
    /// state.
    /// </summary>
    private readonly Func<EstadoDaLuta> _obterEstado;

    /// <summary>
    /// Replaced by the connection loop on each attempt and read without the lock by EnviarAsync and
    /// VigiarAsync.
    /// </summary>
    private ITransporteTlp? _transporte;
    private CancellationTokenSource? _cts;
    private Task? _laco;
    /// <summary>
    /// Present only while ApresentarAsync waits; ola_ok completes it with true and a fatal erro
    /// with false.
    /// </summary>
    private TaskCompletionSource<bool>? _apresentacao;
    /// <summary>
    /// Completed by AoEncerrar so VigiarAsync returns at once instead of waiting for its next tick.
    /// </summary>
    private TaskCompletionSource<bool>? _queda;
    /// <summary>
    /// Present only while SolicitarLutaAsync waits; there is a single slot, so only one request can
    /// be waiting at a time.
    /// </summary>
    private TaskCompletionSource<LutaRecebida>? _cargaPendente;

    /// <summary>
    /// A new GUID per handshake; _seq is reset with it and incremented before each send, so ola is
    /// sequence 1 of its session.
    /// </summary>
    private string _sessao = string.Empty;
    private long _seq;
    private long _descartados;
    private long _tentativas;
    /// <summary>
    /// Stored as UTC ticks in a long so Interlocked can read and write it atomically across
    /// threads.
    /// </summary>
    private long _ultimaRecepcaoEmTicks;
    /// <summary>
    /// Reset to Ociosa on every handshake, so the first transition after a reconnect is never
    /// suppressed as a repeat.
    /// </summary>
    private FaseDaLuta _ultimaFase;
    private readonly object _trava = new();

    public PublicadorTlp(
        ConfiguracaoIntegracao configuracao,
        Func<ITransporteTlp> criarTransporte,
        Func<EstadoDaLuta> obterEstado)
    {
        _configuracao = configuracao;
        _criarTransporte = criarTransporte;
        _obterEstado = obterEstado;
        // Starts as disconnected so readers see a value before IniciarAsync runs.
        Situacao = SituacaoDaIntegracao.Desconectada();
    }

    public SituacaoDaIntegracao Situacao { get; private set; }

    /// <summary>Quantas conexoes ja foram tentadas; mede a reconexao sob OVR fechando.</summary>
    public long Tentativas => Interlocked.Read(ref _tentativas);

    /// <summary>Eventos jogados fora por nao haver conexao viva no instante.</summary>
    public long LancamentosDescartados => Interlocked.Read(ref _descartados);

    /// <summary>
    /// Raised by Publicar on whatever thread changed the state: the loop, a transport callback or a
    /// caller.
    /// </summary>
    public event Action<SituacaoDaIntegracao>? SituacaoAlterada;

    /// <summary>Chega pelo recebimento estruturado (campos validados), nunca a corrida do texto bruto.</summary>
    public event Action<LutaRecebida>? LutaCarregada;

    /// <summary>
    /// Raised after the luta_cancelada reply has been sent.
    /// </summary>
    public event Action? LutaCancelada;

    /// <summary>Comeca a conectar e reconectar em segundo plano. Nao bloqueia a luta se o OVR estiver fechado.</summary>
    public Task IniciarAsync()
    {
        // When disabled no loop is started; the situation only records the reason.
        if (!_configuracao.Habilitado)
        {
            Publicar(SituacaoDaIntegracao.Desconectada("integracao desabilitada"));
            return Task.CompletedTask;
        }

        if (!_configuracao.DispositivoValido)
        {
            // The null-forgiving operator relies on a reason being set whenever the device is
            // invalid.
            Publicar(SituacaoDaIntegracao.MalConfigurada(_configuracao.MotivoDoDispositivoInvalido!));
            return Task.CompletedTask;
        }

        _cts = new CancellationTokenSource();
        // The loop runs on the thread pool and the returned task is already complete, so callers
        // never wait for the OVR.
        _laco = Task.Run(() => LacoDeConexaoAsync(_cts.Token));
        return Task.CompletedTask;
    }

    public async Task PararAsync()
    {
        // Cancelling first stops new attempts; closing the transport then frees whatever the loop
        // is waiting on.
        _cts?.Cancel();
        if (_transporte is not null)
        {
            await _transporte.FecharAsync();
        }

        if (_laco is not null)
        {
            try
            {
                // Waits at most 3 s and swallows a timeout or a loop exception, so the final
                // Desconectada is always published.
                await _laco.WaitAsync(TimeSpan.FromSeconds(3));
            }
            catch (Exception)
            {
            }
        }

        _laco = null;
        _cts?.Dispose();
        _cts = null;
        Publicar(SituacaoDaIntegracao.Desconectada());
    }

    public async ValueTask DisposeAsync()
    {
        // PararAsync only closes the transport; it is disposed here because the loop only disposes
        // the previous transport when starting another attempt.
        await PararAsync();
        if (_transporte is not null)
        {
            await _transporte.DisposeAsync();
        }
    }

    public Task PublicarLancamentoAsync(LancamentoDeLuta lancamento)
    {
        // Picks the message type and payload shape by event kind; t_ms is the event time truncated
        // by the long cast, so 1234.9 ms goes out as 1234.
        var (tipo, dados) = lancamento.Tipo switch
        {
            TipoDeLancamento.Ponto => ("ponto",
                (object)new
                {
                    round = lancamento.Round,
                    lado = VocabularioTlp.DeLado(lancamento.Lado),
                    golpe = lancamento.Golpe,
                    pontos = lancamento.Pontos,
                    placar = new { azul = lancamento.PontosAzul, vermelho = lancamento.PontosVermelho },
                    t_ms = (long)lancamento.TempoDoEvento.TotalMilliseconds
                }),
            TipoDeLancamento.Penalidade => ("penalidade",
                (object)new
                {
                    // tipo is always gam_jeom and total is the side's running count, not the
                    // change.
                    round = lancamento.Round,
                    lado = VocabularioTlp.DeLado(lancamento.Lado),
                    tipo = "gam_jeom",
                    total = lancamento.TotalDoLado,
                    placar = new { azul = lancamento.PontosAzul, vermelho = lancamento.PontosVermelho },
                    t_ms = (long)lancamento.TempoDoEvento.TotalMilliseconds
                }),
            TipoDeLancamento.PontoRemovido => ("ponto_removido",
                (object)new
                {
                    round = lancamento.Round,
                    lado = VocabularioTlp.DeLado(lancamento.Lado),
                    golpe = lancamento.Golpe,
                    pontos_removidos = lancamento.Pontos,
                    placar = new { azul = lancamento.PontosAzul, vermelho = lancamento.PontosVermelho },
                    t_ms = (long)lancamento.TempoDoEvento.TotalMilliseconds
                }),
            TipoDeLancamento.PenalidadeRemovida => ("penalidade_removida",
                (object)new
                {
                    round = lancamento.Round,
                    lado = VocabularioTlp.DeLado(lancamento.Lado),
                    tipo = "gam_jeom",
                    total = lancamento.TotalDoLado,
                    placar = new { azul = lancamento.PontosAzul, vermelho = lancamento.PontosVermelho },
                    t_ms = (long)lancamento.TempoDoEvento.TotalMilliseconds
                }),
            TipoDeLancamento.GamJeomTardio => ("gam_jeom_tardio",
                (object)new
                {
                    // A late gam-jeom carries the points moved, not a technique.
                    round = lancamento.Round,
                    lado = VocabularioTlp.DeLado(lancamento.Lado),
                    pontos_transferidos = lancamento.PontosTransferidos,
                    placar = new { azul = lancamento.PontosAzul, vermelho = lancamento.PontosVermelho },
                    t_ms = (long)lancamento.TempoDoEvento.TotalMilliseconds
                }),
            TipoDeLancamento.RoundEncerrado => ("round_encerrado",
                (object)new { round = lancamento.Round, vencedor = VocabularioTlp.DeLado(lancamento.VencedorDoRound) }),
            TipoDeLancamento.VideoReplay => ("video_replay",
                (object)new
                {
                    // lado is the requesting side and alvo the reviewed side; no score is sent.
                    round = lancamento.Round,
                    lado = VocabularioTlp.DeLado(lancamento.Lado),
                    alvo = VocabularioTlp.DeLado(lancamento.Alvo),
                    aceito = lancamento.Aceito,
                    t_ms = (long)lancamento.TempoDoEvento.TotalMilliseconds
                }),
            _ => ("vencedor",
                (object)new
                {
                    // Every kind not matched above, including any future value, goes out as
                    // vencedor with Lado as the winner.
                    round = lancamento.Round,
                    vencedor = VocabularioTlp.DeLado(lancamento.Lado),
                    placar = new { azul = lancamento.PontosAzul, vermelho = lancamento.PontosVermelho }
                })
        };

        // The send result is not surfaced; a dropped event only shows in LancamentosDescartados.
        return EnviarAsync(tipo, dados);
    }

    public Task PublicarEstadoAsync()
    {
        var estado = ObterEstadoComSeguranca();
        return EnviarAsync("estado", new
        {
            fase = VocabularioTlp.DeFase(estado.Fase),
            round = estado.Round,
            restante_ms = (long)estado.Restante.TotalMilliseconds,
            placar = new { azul = estado.PontosAzul, vermelho = estado.PontosVermelho },
            gam_jeom_azul = estado.GamJeomAzul,
            gam_jeom_vermelho = estado.GamJeomVermelho,
            vencedor = VocabularioTlp.DeLado(estado.Vencedor)
        });
    }

    public Task PublicarConfiguracaoAsync()
    {
        var estado = ObterEstadoComSeguranca();
        var configuracao = estado.Configuracao;
        if (configuracao is null)
        {
            // Without a fight configuration nothing is sent, and nothing is counted as dropped
            // because EnviarAsync is never called.
            return Task.CompletedTask;
        }

        return EnviarAsync("configuracao_luta", new
        {
            rounds = configuracao.Rounds,
            tempo_round_ms = (long)configuracao.TempoRound.TotalMilliseconds,
            tempo_descanso_ms = (long)configuracao.TempoDescanso.TotalMilliseconds,
            tempo_kye_shi_ms = (long)configuracao.TempoKyeShi.TotalMilliseconds,
            tempo_golden_round_ms = (long)configuracao.TempoGoldenRound.TotalMilliseconds,
            criterio = VocabularioTlp.DeCriterio(configuracao.Criterio),
            pontuacao_diferencial = configuracao.PontuacaoDiferencial,
            max_gam_jeom = configuracao.MaxGamJeom,
            pontuacao = new
            {
                punho = configuracao.PontosPunho,
                tronco = configuracao.PontosTronco,
                tronco_giro = configuracao.PontosTroncoGiro,
                cabeca = configuracao.PontosCabeca,
                cabeca_giro = configuracao.PontosCabecaGiro
            }
        });
    }

    /// <summary>Fase mudou: avisa kye_shi_encerrado, a transicao e o estado autoritativo.</summary>
    public async Task PublicarTransicaoAsync(FaseDaLuta fase)
    {
        FaseDaLuta anterior;
        lock (_trava)
        {
            // Checking and updating inside one lock means two concurrent calls with the same new
            // phase publish it only once.
            if (fase == _ultimaFase)
            {
                return;
            }

            anterior = _ultimaFase;
            _ultimaFase = fase;
        }

        var estado = ObterEstadoComSeguranca();
        // Leaving KyeShi emits kye_shi_encerrado before the transition for the new phase.
        if (anterior == FaseDaLuta.KyeShi)
        {
            await EnviarAsync("kye_shi_encerrado", new { round = estado.Round });
        }

        var tipo = VocabularioTlp.TipoDeTransicao(fase);
        // Phases without a transition message skip straight to the estado publish.
        if (tipo is not null)
        {
            var duracao = estado.Configuracao?.DuracaoDe(fase) ?? TimeSpan.Zero;
            // duracao_ms is included only when a configured duration above zero exists;
            // proximo_round is always round plus one, so round 2 announces 3.
            object dados = duracao > TimeSpan.Zero
                ? new
                {
                    round = estado.Round,
                    proximo_round = estado.Round + 1,
                    restante_ms = (long)estado.Restante.TotalMilliseconds,
                    duracao_ms = (long)duracao.TotalMilliseconds
                }
                : new
                {
                    round = estado.Round,
                    proximo_round = estado.Round + 1,
                    restante_ms = (long)estado.Restante.TotalMilliseconds
                };
            await EnviarAsync(tipo, dados);
        }

        // The authoritative state is always sent last, so the OVR ends each transition with a full
        // snapshot.
        await PublicarEstadoAsync();
    }

    public Task PublicarTempoAsync(int round, TimeSpan restante)
    {
        return EnviarAsync("tempo", new { round, restante_ms = (long)restante.TotalMilliseconds });
    }

    /// <summary>
    /// Pede ao OVR a proxima luta e espera o `carregar_luta`. Devolve null quando nao ha confirmacao
    /// no prazo ou quando esta desconectado, e o chamador segue para a tela de importacao local sem
    /// alarde, porque a degradacao e normal.
    /// </summary>
    public async Task<LutaRecebida?> SolicitarLutaAsync(TimeSpan prazo)
    {
        // Continuations run asynchronously so the caller does not resume inline on the receive
        // thread inside TratarCargaDeLuta.
        var espera = new TaskCompletionSource<LutaRecebida>(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (_trava)
        {
            // Registered before sending, so a carregar_luta that arrives very quickly still finds
            // the waiter.
            _cargaPendente = espera;
        }

        // When not connected the send fails and null is returned at once instead of waiting out
        // the deadline.
        if (!await EnviarAsync("luta_solicitada", new { }))
        {
            lock (_trava)
            {
                _cargaPendente = null;
            }

            return null;
        }

        try
        {
            // WaitAsync throws TimeoutException at the deadline, which becomes null.
            return await espera.Task.WaitAsync(prazo);
        }
        catch (TimeoutException)
        {
            return null;
        }
        finally
        {
            // After clearing, a late carregar_luta still raises LutaCarregada but no longer
            // completes a waiter.
            lock (_trava)
            {
                _cargaPendente = null;
            }
        }
    }

    private async Task LacoDeConexaoAsync(CancellationToken cancelamento)
    {
        // Counts consecutive failures for backoff, unlike _tentativas, which counts every attempt.
        var tentativa = 0;

        while (!cancelamento.IsCancellationRequested)
        {
            Publicar(SituacaoDaIntegracao.Conectando());
            Interlocked.Increment(ref _tentativas);
            try
            {
                // The previous attempt's transport is let go before a new one takes its place.
                if (_transporte is { } anterior)
                {
                    // Unsubscribing first keeps late callbacks from the old transport from
                    // completing the new session's _queda or posting a stale Desconectada.
                    anterior.MensagemRecebida -= AoReceber;
                    anterior.Encerrado -= AoEncerrar;
                    await anterior.DisposeAsync();
                }

                var transporte = _criarTransporte();
                // Handlers are attached before connecting so an early message or close is not
                // missed.
                transporte.MensagemRecebida += AoReceber;
                transporte.Encerrado += AoEncerrar;
                _transporte = transporte;

                // A connection failure throws into the general catch, which publishes Desconectada
                // with the message and then backs off.
                await transporte.ConectarAsync(_configuracao.Endereco, cancelamento);

                if (!await ApresentarAsync(cancelamento))
                {
                    await transporte.FecharAsync();
                    // A fatal erro during the handshake has already set Recusado, so the loop
                    // stops for good instead of retrying.
                    if (Situacao.Estado == EstadoDaIntegracao.Recusado)
                    {
                        break;
                    }

                    throw new InvalidOperationException("apresentacao nao concluida no prazo");
                }

                // Backoff resets only after a completed handshake; a connect that succeeds but
                // never gets ola_ok keeps growing the delay.
                tentativa = 0;
                Publicar(SituacaoDaIntegracao.Conectada());
                // Sends the full state and configuration after each connect or reconnect so the
                // OVR never relies on earlier messages.
                await PublicarEstadoAsync();
                await PublicarConfiguracaoAsync();

                await VigiarAsync(cancelamento);
                // A fatal erro received while the session was up ends the loop without
                // reconnecting.
                if (Situacao.Estado == EstadoDaIntegracao.Recusado)
                {
                    break;
                }
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                Publicar(SituacaoDaIntegracao.Desconectada(ex.Message));
            }

            if (cancelamento.IsCancellationRequested)
            {
                break;
            }

            // Example: after three failures in a row tentativa is 3 and the wait is 8 s; from the
            // fifth on it stays at 10 s.
            var espera = BackoffEmSegundos[Math.Min(tentativa, BackoffEmSegundos.Length - 1)];
            tentativa++;
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(espera), cancelamento);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private async Task<bool> ApresentarAsync(CancellationToken cancelamento)
    {
        var espera = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (_trava)
        {
            // Each handshake opens a new session, restarts numbering and forgets the last phase,
            // all under the lock so sends see a consistent pair.
            _sessao = Guid.NewGuid().ToString("D");
            _seq = 0;
            _ultimaFase = FaseDaLuta.Ociosa;
            _apresentacao = espera;
        }
        lock (_trava)
        {
            // A fresh drop signal per session keeps a completion from an earlier connection from
            // ending the new watch.
            _queda = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        // Restarts the silence clock at the handshake; otherwise the watchdog would measure from
        // an old reception or from zero.
        MarcarRecepcao();
        if (!await EnviarAsync("ola", new
        {
            id_dispositivo = _configuracao.Dispositivo,
            protocolos = new[] { TiposTlp.VersaoAtual },
            capacidades = TiposTlp.Capacidades,
            fabricante = "ZenlaNor"
        }))
        {
            return false;
        }

        try
        {
            // Cancellation throws OperationCanceledException, which reaches the loop's catch and
            // ends it.
            return await espera.Task.WaitAsync(PrazoDeApresentacao, cancelamento);
        }
        catch (TimeoutException)
        {
            return false;
        }
        finally
        {
            lock (_trava)
            {
                // Cleared so a late ola_ok or fatal erro finds no handshake to complete.
                _apresentacao = null;
            }
        }
    }

    private async Task VigiarAsync(CancellationToken cancelamento)
    {
        while (!cancelamento.IsCancellationRequested && _transporte is { Conectado: true })
        {
            TaskCompletionSource<bool>? queda;
            lock (_trava)
            {
                queda = _queda;
            }

            try
            {
                // When no drop signal exists, a task that never completes is used so only the
                // timer can end the wait.
                var espera = queda?.Task ?? new TaskCompletionSource<bool>().Task;
                var vigilancia = Task.WhenAny(espera, Task.Delay(IntervaloDePing, cancelamento));
                // The drop signal winning means the transport closed, so the watch ends without a
                // ping or silence check.
                if (ReferenceEquals(await vigilancia, espera))
                {
                    return;
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }

            // The stored value is UTC ticks with zero offset; DateTimeOffset subtraction compares
            // instants, so comparing it with local Now is consistent.
            if (DateTimeOffset.Now - new DateTimeOffset(Interlocked.Read(ref _ultimaRecepcaoEmTicks), TimeSpan.Zero) > PrazoSemRecepcao)
            {
                Publicar(SituacaoDaIntegracao.Desconectada($"sem resposta do OVR por {PrazoSemRecepcao.TotalSeconds:0}s"));
                var transporte = _transporte;
                if (transporte is not null)
                {
                    await transporte.FecharAsync();
                }

                return;
            }

            // Each tick sends a ping; any reply, not only pong, resets the silence clock through
            // AoReceber.
            await EnviarAsync("ping", new { });
        }
    }

    private void AoEncerrar()
    {
        lock (_trava)
        {
            // Wakes VigiarAsync so the loop can move straight to backoff.
            _queda?.TrySetResult(true);
        }

        // A misconfiguration or refusal is kept rather than overwritten, so its reason stays
        // visible.
        if (Situacao.Estado is not (EstadoDaIntegracao.MalConfigurado or EstadoDaIntegracao.Recusado))
        {
            Publicar(SituacaoDaIntegracao.Desconectada("conexao encerrada"));
        }
    }

    private void AoReceber(string texto)
    {
        // Any text, even malformed, counts as proof the OVR is alive.
        MarcarRecepcao();
        var mensagem = SerializacaoTlp.Ler(texto);
        if (mensagem is null)
        {
            // Malformed input gets a non-fatal erro reply and is otherwise ignored.
            EnviarAsync("erro", new { codigo = "mensagem_malformada", motivo = "json invalido", fatal = false });
            return;
        }

        switch (mensagem.Tipo)
        {
            case "ola_ok":
                ConcluirApresentacao(mensagem);
                break;
            case "erro":
                TratarErro(mensagem);
                break;
            // A pong needs nothing beyond the reception mark already taken.
            case "pong":
                break;
            case "solicitar_estado":
                PublicarEstadoAsync();
                break;
            case "carregar_luta":
                TratarCargaDeLuta(mensagem);
                break;
            case "cancelar_luta":
                TratarCancelamento(mensagem);
                break;
            // Unknown types get a non-fatal erro naming the type, and the connection stays open.
            default:
                EnviarAsync("erro", new
                {
                    codigo = "tipo_desconhecido",
                    motivo = $"tipo {mensagem.Tipo} nao e tratado pelo placar",
                    fatal = false
                });
                break;
        }
    }

    private void ConcluirApresentacao(MensagemTlp mensagem)
    {
        SerializacaoTlp.Carga<CargaDeOlaOkTlp>(mensagem.Dados);
        lock (_trava)
        {
            // TrySetResult does nothing if no handshake is waiting or the wait already timed out.
            _apresentacao?.TrySetResult(true);
        }
    }

    private void TratarErro(MensagemTlp mensagem)
    {
        // A missing or unreadable payload falls back to a default error; non-fatal errors are
        // ignored.
        var erro = SerializacaoTlp.Carga<CargaDeErroTlp>(mensagem.Dados) ?? new CargaDeErroTlp();
        if (!erro.Fatal)
        {
            return;
        }

        // Recusado is published before the handshake is failed, so the loop sees it when
        // ApresentarAsync returns false; cancelling then prevents any reconnect.
        Publicar(SituacaoDaIntegracao.Recusada(erro.Codigo ?? "recusado", erro.Motivo ?? "o OVR recusou a conexao"));
        lock (_trava)
        {
            _apresentacao?.TrySetResult(false);
        }

        _cts?.Cancel();
    }

    private void TratarCargaDeLuta(MensagemTlp mensagem)
    {
        var luta = SerializacaoTlp.LutaDe(mensagem);
        if (luta is null)
        {
            // A payload that LutaDe cannot turn into a fight is refused with invalido and goes no
            // further.
            ResponderComandoAsync(mensagem, "comando_erro", "invalido", "carga de luta sem identificador");
            return;
        }

        // The OVR is acknowledged before any waiter or subscriber runs.
        ResponderComandoAsync(mensagem, "luta_carregada", "aceito");

        TaskCompletionSource<LutaRecebida>? pendente;
        lock (_trava)
        {
            pendente = _cargaPendente;
        }

        pendente?.TrySetResult(luta);

        try
        {
            // Raised even when nothing was requested; subscriber exceptions are swallowed so they
            // cannot break message handling.
            LutaCarregada?.Invoke(luta);
        }
        catch (Exception)
        {
        }
    }

    private void TratarCancelamento(MensagemTlp mensagem)
    {
        ResponderComandoAsync(mensagem, "luta_cancelada", "aceito");
        try
        {
            LutaCancelada?.Invoke();
        }
        catch (Exception)
        {
        }
    }

    private Task<bool> ResponderComandoAsync(MensagemTlp comando, string tipo, string situacao, string? motivo = null)
    {
        // Replies echo the command's own session and sequence so the OVR can match them, while the
        // envelope carries this side's session and next number.
        return EnviarAsync(tipo, new { sessao = comando.Sessao, seq = comando.Seq, situacao, motivo });
    }

    private async Task<bool> EnviarAsync(string tipo, object dados)
    {
        var transporte = _transporte;
        if (transporte is not { Conectado: true })
        {
            // ola is not counted because a handshake on a dead link is a failed attempt, not a
            // lost event.
            if (tipo != "ola")
            {
                Interlocked.Increment(ref _descartados);
            }

            return false;
        }

        string sessao;
        long seq;
        lock (_trava)
        {
            sessao = _sessao;
            // Session and number are taken together under the lock, so each send gets a distinct,
            // increasing number within its session.
            seq = ++_seq;
        }

        var estado = ObterEstadoComSeguranca();
        try
        {
            // A serialization or transport exception returns false and is not counted as dropped.
            var mensagem = SerializacaoTlp.Escrever(tipo, _configuracao.Dispositivo, sessao, seq, estado.Luta, dados);
            return await transporte.EnviarAsync(mensagem, default);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void MarcarRecepcao()
    {
        // Interlocked.Exchange pairs with the Interlocked.Read in VigiarAsync so the 64-bit value
        // is never seen half-written.
        Interlocked.Exchange(ref _ultimaRecepcaoEmTicks, DateTimeOffset.UtcNow.UtcTicks);
    }

    private EstadoDaLuta ObterEstadoComSeguranca()
    {
        try
        {
            // A null result or an exception from the callback becomes an empty state, so
            // publishing never fails because of it.
            return _obterEstado() ?? EstadoDaLuta.Vazio();
        }
        catch (Exception)
        {
            return EstadoDaLuta.Vazio();
        }
    }

    private void Publicar(SituacaoDaIntegracao situacao)
    {
        // Every published situation carries the drop count at that moment, copied into a new
        // record with `with`.
        var comContador = situacao with { LancamentosDescartados = LancamentosDescartados };
        Situacao = comContador;
        try
        {
            // Subscriber exceptions are swallowed so a faulty screen handler cannot stop the loop
            // or a receive callback.
            SituacaoAlterada?.Invoke(comContador);
        }
        catch (Exception)
        {
        }
    }
}
