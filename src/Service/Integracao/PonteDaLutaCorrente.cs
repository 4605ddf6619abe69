/*
 * Keeps a publisher informed about one live match. It watches the match's PropertyChanged events
 * and the static MatchServiceBase.LogAdicionado event. Each relevant log becomes a
 * LancamentoDeLuta, a change of the Status property publishes a phase transition and any changed
 * configuration, and while the match is running a one-second timer publishes the remaining time,
 * throttled by IntervaloDeCronometro. DefinirLuta swaps the watched match and republishes state
 * and configuration, and ObterEstado builds a snapshot on demand. All mutable fields are guarded
 * by _trava, while publishing calls run outside the lock without being awaited.
 */
using System.ComponentModel;
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;

namespace Service.Integracao;

/// <summary>
/// The constructor subscribes to a static event, so the static event keeps each instance reachable
/// until Dispose removes the handler.
/// </summary>
public sealed class PonteDaLutaCorrente : IDisposable
{
    private readonly PublicadorTlp _publicador;
    /// <summary>
    /// Handlers arrive from the log event, from PropertyChanged and from the thread-pool timer, so
    /// every read or write of the fields below goes through this lock.
    /// </summary>
    private readonly object _trava = new();
    private CurrentMatch? _luta;
    private Timer? _timerDeTempo;
    /// <summary>
    /// MinValue means nothing has been sent yet: agora minus MinValue is far larger than any
    /// interval, so the first check after a reset passes.
    /// </summary>
    private DateTimeOffset _ultimoEnvioDeTempo = DateTimeOffset.MinValue;
    /// <summary>
    /// These hold the late gam-jeom counts last seen per side, and PublicarGamJeomTardio compares
    /// against them to detect a new late penalty.
    /// </summary>
    private int _tardiosAzul;
    private int _tardiosVermelho;

    /// <summary>
    /// When no interval is given, the configured default is used, and it is fixed for the lifetime
    /// of the instance.
    /// </summary>
    public PonteDaLutaCorrente(PublicadorTlp publicador, TimeSpan? intervaloDeCronometro = null)
    {
        _publicador = publicador;
        IntervaloDeCronometro = intervaloDeCronometro ?? ConfiguracaoIntegracao.IntervaloDeCronometroPadrao;
        MatchServiceBase.LogAdicionado += AoLogAdicionado;
    }

    public TimeSpan IntervaloDeCronometro { get; }

    /// <summary>
    /// Zero or negative time bypasses the interval and passes exactly once per countdown. For
    /// example, with a 5 s interval and a last send at 10:00:00, a tick at 10:00:03 is rejected and
    /// one at 10:00:05 passes. A tick at 10:00:01 with zero remaining passes unless zero was
    /// already announced.
    /// </summary>
    public static bool DeveEnviarTempo(TimeSpan restante, DateTimeOffset agora, DateTimeOffset ultimoEnvio, TimeSpan intervalo, bool zeroAnunciado)
    {
        if (restante <= TimeSpan.Zero)
        {
            return !zeroAnunciado;
        }

        return agora - ultimoEnvio >= intervalo;
    }

    /// <summary>
    /// The check and the update happen under one lock, so two concurrent ticks cannot both decide
    /// to publish the same interval or announce zero twice.
    /// </summary>
    public bool AvaliarTique(TimeSpan restante, DateTimeOffset agora)
    {
        lock (_trava)
        {
            if (!DeveEnviarTempo(restante, agora, _ultimoEnvioDeTempo, IntervaloDeCronometro, _zeroAnunciado))
            {
                return false;
            }

            _ultimoEnvioDeTempo = agora;
            if (restante <= TimeSpan.Zero)
            {
                _zeroAnunciado = true;
            }

            return true;
        }
    }

    /// <summary>
    /// This flag is set once zero has been published and cleared by IniciarTimerDeTempo when a new
    /// countdown starts.
    /// </summary>
    private bool _zeroAnunciado;

    /// <summary>
    /// The handler is detached from the previous match before it is attached to the new one, so
    /// passing the same match again leaves exactly one subscription. The late counters are seeded
    /// from the new match, so penalties it already holds are not announced as new. Publishing
    /// starts after the lock is released and is not awaited.
    /// </summary>
    public void DefinirLuta(CurrentMatch? luta)
    {
        lock (_trava)
        {
            if (_luta is { } anterior)
            {
                anterior.PropertyChanged -= AoMudarPropriedade;
            }

            _luta = luta;
            if (luta is not null)
            {
                luta.PropertyChanged += AoMudarPropriedade;
            }

            _tardiosAzul = luta?.BlueLateGamJeomCount ?? 0;
            _tardiosVermelho = luta?.RedLateGamJeomCount ?? 0;
            _configuracao = ConfiguracaoDe(luta?.MatchConfiguration, GlobalRules.GetInstance());
        }

        _ = PublicarEstadoEConfiguracaoAsync();
    }

    /// <summary>
    /// Configuration is published only after the state publish completes.
    /// </summary>
    private async Task PublicarEstadoEConfiguracaoAsync()
    {
        await _publicador.PublicarEstadoAsync();
        await _publicador.PublicarConfiguracaoAsync();
    }

    /// <summary>
    /// Only the references are copied under the lock; the match's properties are read afterwards,
    /// so the snapshot can mix values from before and after a concurrent change.
    /// </summary>
    public EstadoDaLuta ObterEstado()
    {
        CurrentMatch? luta;
        ConfiguracaoDaLuta? configuracao;
        lock (_trava)
        {
            luta = _luta;
            configuracao = _configuracao;
        }

        if (luta is null)
        {
            return EstadoDaLuta.Vazio();
        }

        return new EstadoDaLuta
        {
            Luta = luta.FightId?.ToString(),
            Fase = FaseDe(luta.MatchStatus, luta.IsGoldenRound),
            Round = luta.CurrentRound,
            Restante = luta.CurrentTime.TimeOfDay,
            PontosAzul = luta.BluePoints,
            PontosVermelho = luta.RedPoints,
            GamJeomAzul = luta.BlueGamJeom,
            GamJeomVermelho = luta.RedGamJeom,
            Vencedor = LadoDe(luta.AthleteWinner),
            Configuracao = configuracao
        };
    }

    /// <summary>
    /// The static event is detached first so no further logs reach this instance; the timer is
    /// stopped outside the lock because PararTimerDeTempo relies on Interlocked instead.
    /// </summary>
    public void Dispose()
    {
        MatchServiceBase.LogAdicionado -= AoLogAdicionado;
        lock (_trava)
        {
            if (_luta is not null)
            {
                _luta.PropertyChanged -= AoMudarPropriedade;
            }

            _luta = null;
        }

        PararTimerDeTempo();
    }

    /// <summary>
    /// This is the last configuration built from the match; AtualizarConfiguracao compares a
    /// freshly built one against it with ==.
    /// </summary>
    private ConfiguracaoDaLuta? _configuracao;

    /// <summary>
    /// Per-match timings and the victory rule are combined with the global points table. A null
    /// match configuration yields null whatever the rules hold, and every duration is taken from
    /// the time-of-day part of a DateTime.
    /// </summary>
    public static ConfiguracaoDaLuta? ConfiguracaoDe(MatchConfiguration? configuracao, GlobalRules regras)
    {
        if (configuracao is null)
        {
            return null;
        }

        return new ConfiguracaoDaLuta(
            configuracao.Rounds,
            configuracao.RoundTime.TimeOfDay,
            configuracao.RestTime.TimeOfDay,
            configuracao.KyeShiTime.TimeOfDay,
            configuracao.GoldenRoundTime.TimeOfDay,
            CriterioDe(configuracao.VictoryCriteria),
            configuracao.DifferentialScore,
            configuracao.MaxGamJeom,
            regras.PunchPoints,
            regras.BodyPoints,
            regras.BodyTechPoints,
            regras.HeadPoints,
            regras.HeadTechPoints);
    }

    public static CriterioDeVitoria CriterioDe(VictoryCriteriaEnum criterio) => criterio switch
    {
        VictoryCriteriaEnum.Points => CriterioDeVitoria.Pontos,
        VictoryCriteriaEnum.Rounds => CriterioDeVitoria.Rounds,
        _ => CriterioDeVitoria.Indefinido
    };

    /// <summary>
    /// The golden round overrides only Running and ReadyToStart: Paused with goldenRound true still
    /// gives Pausada, and any unmapped status ends as Ociosa.
    /// </summary>
    public static FaseDaLuta FaseDe(MatchStatusEnum status, bool goldenRound = false)
    {
        if (goldenRound && (status == MatchStatusEnum.Running || status == MatchStatusEnum.ReadyToStart))
        {
            return FaseDaLuta.GoldenRound;
        }

        return FaseSimplesDe(status);
    }

    private static FaseDaLuta FaseSimplesDe(MatchStatusEnum status) => status switch
    {
        MatchStatusEnum.ReadyToStart => FaseDaLuta.Preparada,
        MatchStatusEnum.Running => FaseDaLuta.EmAndamento,
        MatchStatusEnum.Paused => FaseDaLuta.Pausada,
        MatchStatusEnum.KyeShiTime => FaseDaLuta.KyeShi,
        MatchStatusEnum.RestTime => FaseDaLuta.Descanso,
        MatchStatusEnum.Finished => FaseDaLuta.Encerrada,
        _ => FaseDaLuta.Ociosa
    };

    public static LadoDaLuta LadoDe(AthleteWinnerEnum? atleta) => atleta switch
    {
        AthleteWinnerEnum.Blue => LadoDaLuta.Azul,
        AthleteWinnerEnum.Red => LadoDaLuta.Vermelho,
        _ => LadoDaLuta.Indefinido
    };

    /// <summary>
    /// A null result, for GamJeom among others, is what makes LancamentoDe drop a scoring log.
    /// </summary>
    public static string? GolpeDe(HitEnum golpe) => golpe switch
    {
        HitEnum.Head => "cabeca",
        HitEnum.HeadTech => "cabeca_giro",
        HitEnum.Body => "tronco",
        HitEnum.BodyTech => "tronco_giro",
        HitEnum.Punch => "punho",
        HitEnum.Hit => "golpe",
        _ => null
    };

    /// <summary>
    /// Hit kinds without a rule, including Hit, score zero here even though GolpeDe names them.
    /// </summary>
    public static int PontosDe(HitEnum golpe, GlobalRules regras) => golpe switch
    {
        HitEnum.Head => regras.HeadPoints,
        HitEnum.HeadTech => regras.HeadTechPoints,
        HitEnum.Body => regras.BodyPoints,
        HitEnum.BodyTech => regras.BodyTechPoints,
        HitEnum.Punch => regras.PunchPoints,
        _ => 0
    };

    /// <summary>
    /// Checks run in order: match winner, round winner, then only Hardware, Joystick, AddScoreboard
    /// and RemoveScoreboard go on, and those need both Hit and Athlete. For example, a Joystick log
    /// with Hit Body for Red gives a Ponto with Lado Vermelho, Golpe "tronco" and Pontos equal to
    /// regras.BodyPoints; the same log marked RemoveScoreboard gives PontoRemovido.
    /// </summary>
    public static LancamentoDeLuta? LancamentoDe(MatchLog log, int gamJeomAzul, int gamJeomVermelho, GlobalRules regras)
    {
        if (log.History == LogHistoryEnum.MatchWinner)
        {
            return log.Athlete is not null
                ? new LancamentoDeLuta
                {
                    Tipo = TipoDeLancamento.Vencedor,
                    Round = log.Round,
                    Lado = LadoDe(log.Athlete),
                    PontosAzul = log.TotalBluePoints,
                    PontosVermelho = log.TotalRedPoints
                }
                : null;
        }

        if (log.History == LogHistoryEnum.RoundWinner)
        {
            return log.Athlete is not null
                ? new LancamentoDeLuta
                {
                    Tipo = TipoDeLancamento.RoundEncerrado,
                    Round = log.Round,
                    VencedorDoRound = LadoDe(log.Athlete),
                    PontosAzul = log.TotalBluePoints,
                    PontosVermelho = log.TotalRedPoints
                }
                : null;
        }

        // A removal goes through the same mapping as an addition and only switches the entry type
        // to its removed variant.
        var remocao = log.History is LogHistoryEnum.RemoveScoreboard;
        if (!remocao && log.History is not (LogHistoryEnum.Hardware or LogHistoryEnum.Joystick or LogHistoryEnum.AddScoreboard))
        {
            return null;
        }

        if (log.Hit is null || log.Athlete is null)
        {
            return null;
        }

        var lado = LadoDe(log.Athlete);
        // The log's round clock, as a time of day, is recorded as the moment of the event.
        var restante = log.RoundTime.TimeOfDay;

        // A GamJeom entry is a penalty without a scored technique; TotalDoLado carries the penalised
        // side's penalty count passed by the caller.
        if (log.Hit == HitEnum.GamJeom)
        {
            return new LancamentoDeLuta
            {
                Tipo = remocao ? TipoDeLancamento.PenalidadeRemovida : TipoDeLancamento.Penalidade,
                Round = log.Round,
                Lado = lado,
                TotalDoLado = lado == LadoDaLuta.Azul ? gamJeomAzul : gamJeomVermelho,
                PontosAzul = log.TotalBluePoints,
                PontosVermelho = log.TotalRedPoints,
                TempoDoEvento = restante
            };
        }

        // A hit kind that GolpeDe cannot name produces no entry.
        var golpe = GolpeDe(log.Hit.Value);
        if (golpe is null)
        {
            return null;
        }

        return new LancamentoDeLuta
        {
            Tipo = remocao ? TipoDeLancamento.PontoRemovido : TipoDeLancamento.Ponto,
            Round = log.Round,
            Lado = lado,
            Golpe = golpe,
            Pontos = PontosDe(log.Hit.Value, regras),
            PontosAzul = log.TotalBluePoints,
            PontosVermelho = log.TotalRedPoints,
            TempoDoEvento = restante
        };
    }

    /// <summary>
    /// Nothing is produced when no points were transferred or the side is unknown, so a
    /// configuration without late points yields nothing.
    /// </summary>
    public static LancamentoDeLuta? GamJeomTardioDe(MatchLog log, int pontosTransferidos, LadoDaLuta ladoPenalizado) =>
        pontosTransferidos > 0 && ladoPenalizado != LadoDaLuta.Indefinido
            ? new LancamentoDeLuta
            {
                Tipo = TipoDeLancamento.GamJeomTardio,
                Round = log.Round,
                Lado = ladoPenalizado,
                PontosTransferidos = pontosTransferidos,
                PontosAzul = log.TotalBluePoints,
                PontosVermelho = log.TotalRedPoints,
                TempoDoEvento = log.RoundTime.TimeOfDay
            }
            : null;

    /// <summary>
    /// Unlike the other publishes, the publisher's task is returned so the caller can await it; the
    /// entry carries no scores or event time.
    /// </summary>
    public Task PublicarVideoReplayAsync(int round, LadoDaLuta solicitante, LadoDaLuta alvo, bool aceito) =>
        _publicador.PublicarLancamentoAsync(new LancamentoDeLuta
        {
            Tipo = TipoDeLancamento.VideoReplay,
            Round = round,
            Lado = solicitante,
            Alvo = alvo,
            Aceito = aceito
        });

    /// <summary>
    /// The gam-jeom counts are read from the match when the log is handled, not taken from the log.
    /// The late-penalty check runs for every log, even ones that produce no entry. Any exception is
    /// discarded, so a failure here does not propagate into the code that raised the event.
    /// </summary>
    private void AoLogAdicionado(MatchLog log)
    {
        try
        {
            CurrentMatch? luta;
            lock (_trava)
            {
                luta = _luta;
            }

            if (luta is null)
            {
                return;
            }

            var lancamento = LancamentoDe(log, luta.BlueGamJeom, luta.RedGamJeom, GlobalRules.GetInstance());
            if (lancamento is not null)
            {
                _ = _publicador.PublicarLancamentoAsync(lancamento);
            }

            PublicarGamJeomTardio(log, luta);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Recarrega <see cref="_configuracao"/> com o que o <see cref="CurrentMatch"/> guarda hoje.
    /// Devolve se houve mudança, para o chamador republicar a configuração. Chame sem já ter a trava.
    /// </summary>
    private bool AtualizarConfiguracao(CurrentMatch luta)
    {
        // The new value is built outside the lock. The method returns true only when the value
        // changed to something non-null, so a change to null updates the field without triggering
        // a republish.
        var atualizada = ConfiguracaoDe(luta.MatchConfiguration, GlobalRules.GetInstance());
        lock (_trava)
        {
            if (atualizada == _configuracao)
            {
                return false;
            }

            _configuracao = atualizada;
        }

        return atualizada is not null;
    }

    /// <summary>
    /// Blue is checked first, so if both sides' counts grew since the last log, only blue is
    /// published. Both counters are overwritten in every branch, which also makes a lower count the
    /// new baseline silently. For example, stored blue 1 and match blue 2 publishes Azul with
    /// GamJeomLatePoints, and the stored count becomes 2.
    /// </summary>
    private void PublicarGamJeomTardio(MatchLog log, CurrentMatch luta)
    {
        LadoDaLuta quemRecebeu;
        lock (_trava)
        {
            if (luta.BlueLateGamJeomCount > _tardiosAzul)
            {
                quemRecebeu = LadoDaLuta.Azul;
            }
            else if (luta.RedLateGamJeomCount > _tardiosVermelho)
            {
                quemRecebeu = LadoDaLuta.Vermelho;
            }
            else
            {
                _tardiosAzul = luta.BlueLateGamJeomCount;
                _tardiosVermelho = luta.RedLateGamJeomCount;
                return;
            }

            _tardiosAzul = luta.BlueLateGamJeomCount;
            _tardiosVermelho = luta.RedLateGamJeomCount;
        }

        var lancamento = GamJeomTardioDe(log, luta.MatchConfiguration?.GamJeomLatePoints ?? 0, quemRecebeu);
        if (lancamento is not null)
        {
            _ = _publicador.PublicarLancamentoAsync(lancamento);
        }
    }

    private void AoMudarPropriedade(object? remetente, PropertyChangedEventArgs argumentos)
    {
        // The property name is compared as a literal string, so no other notification has any
        // effect here.
        if (argumentos.PropertyName != "Status")
        {
            return;
        }

        try
        {
            CurrentMatch? luta;
            lock (_trava)
            {
                luta = _luta;
            }

            if (luta is null)
            {
                return;
            }

            var fase = FaseDe(luta.MatchStatus, luta.IsGoldenRound);

            // The configuration publish is queued before the transition, but neither is awaited,
            // so their completion order is not guaranteed.
            if (AtualizarConfiguracao(luta))
            {
                _ = _publicador.PublicarConfiguracaoAsync();
            }

            _ = _publicador.PublicarTransicaoAsync(fase);

            // A running round, the golden round included, starts the countdown timer; any other
            // phase stops it.
            if (luta.IsRunning)
            {
                IniciarTimerDeTempo();
            }
            else
            {
                PararTimerDeTempo();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Any running timer is stopped first, and the throttle state is reset so the new countdown
    /// publishes its first tick and may announce zero again.
    /// </summary>
    private void IniciarTimerDeTempo()
    {
        PararTimerDeTempo();
        lock (_trava)
        {
            // Resetting to MinValue makes the first tick after the clock starts running always
            // publish, and clearing the flag lets a new countdown announce zero again.
            _ultimoEnvioDeTempo = DateTimeOffset.MinValue;
            _zeroAnunciado = false;
        }

        // A due time of zero fires the first tick at once, then every second. Disposing whatever
        // Exchange returns covers a timer installed concurrently after the stop above.
        Interlocked.Exchange(ref _timerDeTempo, new Timer(AoTique, null, TimeSpan.Zero, TimeSpan.FromSeconds(1)))?.Dispose();
    }

    private void PararTimerDeTempo()
    {
        // Exchange lets the timer callback, Dispose and the handlers all call this concurrently;
        // only the caller that receives the timer disposes it.
        Interlocked.Exchange(ref _timerDeTempo, null)?.Dispose();
    }

    private void AoTique(object? estado)
    {
        try
        {
            CurrentMatch? luta;
            lock (_trava)
            {
                luta = _luta;
            }

            // The timer stops itself once the match is gone or no longer running, even when no
            // Status change arrives.
            if (luta is null || !luta.IsRunning)
            {
                PararTimerDeTempo();
                return;
            }

            var restante = luta.CurrentTime.TimeOfDay;

            var agora = DateTimeOffset.Now;
            // Ticks come once a second, so an interval shorter than a second still allows at most
            // one time publish per tick.
            if (!AvaliarTique(restante, agora))
            {
                return;
            }

            _ = _publicador.PublicarTempoAsync(luta.CurrentRound, restante);
        }
        catch (Exception)
        {
        }
    }
}
