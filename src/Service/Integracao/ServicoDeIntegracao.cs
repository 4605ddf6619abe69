namespace Service.Integracao;

/// <summary>
/// Fachada singleton da integracao com o OVR, mesmo padrao de MatchStateService: um unico ponto que a
/// tela consulta e liga/desliga.
///
/// A integracao habilitada apenas tenta conectar em segundo plano; se nao conseguir, a luta segue
/// normal. `ConectarAsync` usa a configuracao atual, gravada por `AplicarConfiguracao`. Alterar
/// dispositivo, endereco ou habilitado so passa a valer na proxima conexao, nunca no meio de uma.
/// </summary>
public sealed class ServicoDeIntegracao : IDisposable
{
    private static ServicoDeIntegracao? _instancia;

    private PublicadorTlp? _publicador;
    private PonteDaLutaCorrente? _ponte;
    private Domain.Entities.CurrentMatch? _lutaPendente;
    private readonly object _trava = new();
    private readonly SemaphoreSlim _conexao = new(1, 1);
    private ConfiguracaoIntegracao _configuracao = new();

    private ServicoDeIntegracao()
    {
        // The configuration is read from the default path through the migrator on first use of the
        // singleton.
        _configuracao = MigradorDeConfiguracao.Migrar(MigradorDeConfiguracao.CaminhoPadrao).Configuracao;
    }

    /// <summary>
    /// The lazy `??=` is not locked, so two threads on first use could each build an instance.
    /// </summary>
    public static ServicoDeIntegracao Instancia => _instancia ??= new ServicoDeIntegracao();

    public ConfiguracaoIntegracao Configuracao
    {
        get
        {
            lock (_trava)
            {
                return _configuracao;
            }
        }
    }

    /// <summary>
    /// With no publisher, this reports disconnected and not the last known status.
    /// </summary>
    public SituacaoDaIntegracao Situacao => _publicador?.Situacao ?? SituacaoDaIntegracao.Desconectada();

    public event Action<SituacaoDaIntegracao>? SituacaoAlterada;

    public event Action<Tlp.LutaRecebida>? LutaCarregada;

    /// <summary>Grava a configuracao em disco. So passa a valer na proxima conexao.</summary>
    public void AplicarConfiguracao(ConfiguracaoIntegracao configuracao)
    {
        lock (_trava)
        {
            _configuracao = configuracao;
        }

        MigradorDeConfiguracao.Salvar(MigradorDeConfiguracao.CaminhoPadrao, configuracao);
    }

    public async Task ConectarAsync()
    {
        // Always tears down the previous publisher first, and overlapping calls wait their turn,
        // so only one connection loop is ever alive.
        await _conexao.WaitAsync();
        try
        {
            await DesconectarAsync();

            ConfiguracaoIntegracao configuracao;
            lock (_trava)
            {
                configuracao = _configuracao;
            }

            var publicador = new PublicadorTlp(
                configuracao,
                () => new TransporteWebSocketTlp(),
                () => _ponte?.ObterEstado() ?? EstadoDaLuta.Vazio());

            publicador.SituacaoAlterada += AoAlterarSituacao;
            publicador.LutaCarregada += AoCarregarLuta;
            // The bridge is built before it is stored, and the match is applied before `IniciarAsync`,
            // so the first state has the match.
            var ponte = new PonteDaLutaCorrente(publicador, configuracao.IntervaloDeCronometro);

            lock (_trava)
            {
                _publicador = publicador;
                _ponte = ponte;

                // Reaplica a luta corrente se ja havia uma antes do OVR subir.
                var pendente = _lutaPendente;
                if (pendente is not null)
                {
                    ponte.DefinirLuta(pendente);
                }
            }

            await publicador.IniciarAsync();
        }
        finally
        {
            _conexao.Release();
        }
    }

    public async Task DesconectarAsync()
    {
        PublicadorTlp? publicador;
        PonteDaLutaCorrente? ponte;
        lock (_trava)
        {
            publicador = _publicador;
            ponte = _ponte;
            _publicador = null;
            _ponte = null;
        }

        // The bridge is disposed before the publisher, so it stops producing events first.
        ponte?.Dispose();
        if (publicador is not null)
        {
            // Handlers are removed before disposing, so the stop's own Desconectada status is not
            // sent twice; the one after this block stands.
            publicador.SituacaoAlterada -= AoAlterarSituacao;
            publicador.LutaCarregada -= AoCarregarLuta;
            await publicador.DisposeAsync();
        }

        AoAlterarSituacao(SituacaoDaIntegracao.Desconectada());
    }

    /// <summary>
    /// Liga (ou troca) a luta corrente a ser publicada. Independe de o OVR estar atendendo: se nao
    /// estiver, os eventos sao simplesmente descartados e a luta segue normal.
    /// </summary>
    public void DefinirLuta(Domain.Entities.CurrentMatch luta)
    {
        lock (_trava)
        {
            // Kept even with no bridge, so a later `ConectarAsync` can apply it.
            _lutaPendente = luta;
            _ponte?.DefinirLuta(luta);
        }
    }

    /// <summary>
    /// Pede para o OVR carregar a proxima luta e fica esperando a confirmacao no prazo informado. Sem
    /// OVR conectado devolve null de imediato; com OVR sem resposta, devolve null ao fim do prazo, e o
    /// placar segue com a importacao local normal.
    /// </summary>
    public Task<Tlp.LutaRecebida?> SolicitarLutaAsync(TimeSpan prazo)
    {
        PublicadorTlp? publicador;
        lock (_trava)
        {
            publicador = _publicador;
        }

        if (publicador is null)
        {
            return Task.FromResult<Tlp.LutaRecebida?>(null);
        }

        return publicador.SolicitarLutaAsync(prazo);
    }

    /// <summary>Publica a resposta de um pedido de video replay.</summary>
    public Task PublicarVideoReplayAsync(int round, LadoDaLuta solicitante, LadoDaLuta alvo, bool aceito)
    {
        PonteDaLutaCorrente? ponte;
        lock (_trava)
        {
            ponte = _ponte;
        }

        return ponte?.PublicarVideoReplayAsync(round, solicitante, alvo, aceito) ?? Task.CompletedTask;
    }

    public void Dispose()
    {
        // Blocks on the async teardown. It is synchronous because IDisposable has no async form.
        DesconectarAsync().GetAwaiter().GetResult();
    }

    private void AoAlterarSituacao(SituacaoDaIntegracao situacao)
    {
        try
        {
            SituacaoAlterada?.Invoke(situacao);
        }
        catch (Exception)
        {
        }
    }

    private void AoCarregarLuta(Tlp.LutaRecebida luta)
    {
        try
        {
            LutaCarregada?.Invoke(luta);
        }
        catch (Exception)
        {
        }
    }
}
