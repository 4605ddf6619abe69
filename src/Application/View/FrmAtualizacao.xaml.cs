/*
 * A WPF window that checks for a newer version, downloads the installer with progress and launches
 * it, driven by a small state machine. It is opened two ways: the constructor receives data
 * already fetched by the caller, or VerificarEmSegundoPlanoAsync checks first and opens the window
 * as a modal only when a newer version exists. On Loaded the window either shows the supplied data
 * or queries the service itself. DefineEstado is the single writer of _estado and toggles panels
 * and buttons, while the click, key and Closing handlers read _estado to decide what to do. One
 * CancellationTokenSource is shared by the download and by the cancel paths (secondary button and
 * Esc).
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CrossCutting.Settings;
using CrossCutting.Settings.Labels.Interfaces;
using Domain.Entities;
using Service;

namespace Application.View
{
    /// <summary>
    /// Tela de atualização: verifica a versão, baixa o instalador e executa a
    /// instalação ao concordar.
    /// </summary>
    public partial class FrmAtualizacao : Window
    {
        /// <summary>
        /// Each value maps to exactly one visible panel in DefineEstado and to the set of action
        /// buttons shown with it.
        /// </summary>
        private enum EstadoAtualizacao
        {
            Verificando,
            SemAtualizacao,
            NovaVersao,
            Baixando,
            Pronto,
            Erro
        }

        private readonly ILabelsSettings _labels;
        /// <summary>
        /// Owned by this window and disposed in FrmAtualizacao_Closing once the window is allowed
        /// to close.
        /// </summary>
        private readonly UpdateService _updateService;

        /// <summary>
        /// Pareamento ou torneio em andamento — o download e a instalação da
        /// atualização ficam bloqueados.
        /// </summary>
        private readonly bool _lutaEmAndamento;

        /// <summary>
        /// Null until a check succeeds or the caller passes data in; BaixaAtualizacao returns early
        /// while it is null, and the Erro retry uses it to choose between downloading again and
        /// checking again.
        /// </summary>
        private UpdateDataModel? _dadosAtualizacao;
        /// <summary>
        /// Recreated for every download attempt so each attempt starts with a token that is not
        /// canceled; the previous instance is disposed first.
        /// </summary>
        private CancellationTokenSource? _cancelamentoDownload;
        /// <summary>
        /// Written only by DefineEstado, so the handlers always see the state whose panel is on
        /// screen.
        /// </summary>
        private EstadoAtualizacao _estado = EstadoAtualizacao.Verificando;
        /// <summary>
        /// Set only when a download finishes successfully; while it is null, an Erro retry with
        /// known data goes back to downloading.
        /// </summary>
        private string? _caminhoInstalador;
        /// <summary>
        /// Read once so the comparison and every on-screen display use the same value.
        /// </summary>
        private readonly string _versaoAtual;

        /// <summary>
        /// Tela usada em primeiro plano (botão Verificar): já recebe os dados
        /// da busca feita pelo chamador e mostra o estado apropriado.
        /// </summary>
        public FrmAtualizacao(bool lutaEmAndamento, UpdateDataModel? dadosAtualizacao = null)
        {
            InitializeComponent();

            _labels = CrossCutting.Settings.Language.GetInstance(GlobalRules.GetInstance().Language).GetLabelsSettings;
            _updateService = new UpdateService();
            _lutaEmAndamento = lutaEmAndamento;
            _dadosAtualizacao = dadosAtualizacao;
            // Captured before the handlers are attached, so any later check compares against this
            // value.
            _versaoAtual = _updateService.GetCurrentVersion();

            ConfiguraLabels();

            // The check or display runs on Loaded, after the window is on screen, so the
            // Verificando panel is visible while the query is awaited.
            Loaded += FrmAtualizacao_Loaded;
            Closing += FrmAtualizacao_Closing;
        }

        /// <summary>
        /// Verificação silenciosa na inicialização: busca a versão e, só se
        /// houver algo novo, abre a janela como modal do <paramref name="proprietario"/>.
        /// </summary>
        public static async Task VerificarEmSegundoPlanoAsync(Window proprietario, bool lutaEmAndamento)
        {
            // The service is disposed when this method returns, which is after the modal dialog
            // closes; the window itself works with its own UpdateService instance.
            using var servico = new UpdateService();
            var resposta = await servico.CheckForUpdatesAsync();
            // In the background path a failed or empty response returns silently, unlike
            // VerificaAtualizacao, which shows an error panel.
            if (resposta?.Data == null)
                return;

            // Arguments are the remote version followed by the local one, the same order
            // VerificaAtualizacao uses.
            if (!servico.IsUpdateAvailable(resposta.Data.Versao, servico.GetCurrentVersion()))
                return;

            // Passing the fetched data makes FrmAtualizacao_Loaded skip a second query and go
            // straight to the new-version panel.
            var janela = new FrmAtualizacao(lutaEmAndamento, resposta.Data) { Owner = proprietario };
            janela.ShowDialog();
        }

        private void ConfiguraLabels()
        {
            txtTitulo.Text = _labels.CheckUpdate.ToUpper();
            lblVersaoAtual.Text = _labels.UpdateCurrentVersion;
            lblNovaVersao.Text = _labels.UpdateNewVersion;
            lblDataVersao.Text = _labels.UpdateReleaseDate;
            lblTamanho.Text = _labels.UpdateSize;
            txtVerificando.Text = _labels.Checking;
            txtBaixando.Text = _labels.DownloadingUpdate;
        }

        private async void FrmAtualizacao_Loaded(object sender, RoutedEventArgs e)
        {
            // Data supplied by the caller means the check already happened; otherwise the window
            // performs it now.
            if (_dadosAtualizacao != null)
            {
                MostraNovaVersao();
            }
            else
            {
                await VerificaAtualizacao();
            }
        }

        private void FrmAtualizacao_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            // Durante o download não deixa fechar a janela.
            if (_estado == EstadoAtualizacao.Baixando)
            {
                // Closing is refused while downloading. The user has to cancel first, which goes
                // back to NovaVersao through the OperationCanceledException handler, and can then
                // close.
                e.Cancel = true;
                return;
            }

            // Reached only in states other than Baixando, so no download is still using the token
            // source or the service.
            _cancelamentoDownload?.Dispose();
            _updateService.Dispose();
        }

        /// <summary>
        /// Consulta o manifesto e escolhe o próximo estado da tela.
        /// </summary>
        private async Task VerificaAtualizacao()
        {
            // Setting the state first shows the checking panel while the request is awaited; the
            // Erro retry path also comes through here.
            DefineEstado(EstadoAtualizacao.Verificando);

            var resposta = await _updateService.CheckForUpdatesAsync();
            if (resposta?.Data == null)
            {
                MostraErro(_labels.UpdateCheckFailed);
                return;
            }

            // Kept even when no update exists, so the values shown always come from the most
            // recent successful check.
            _dadosAtualizacao = resposta.Data;

            if (!_updateService.IsUpdateAvailable(_dadosAtualizacao.Versao, _versaoAtual))
            {
                // The local version is appended in parentheses after the "latest version" label.
                txtSemAtualizacao.Text = _labels.UpdateYouHaveLatestVersion + " (" + _versaoAtual + ")";
                DefineEstado(EstadoAtualizacao.SemAtualizacao);
                return;
            }

            MostraNovaVersao();
        }

        private void MostraNovaVersao(string? aviso = null)
        {
            // Aviso (ex.: download cancelado) é mostrado junto dos dados da
            // versão, sem apagar a visualização da atualização.
            txtAvisoNovaVersao.Text = aviso ?? string.Empty;
            // Collapsed instead of left empty, so that the missing notice takes no layout space.
            txtAvisoNovaVersao.Visibility = string.IsNullOrEmpty(aviso) ? Visibility.Collapsed : Visibility.Visible;

            // Without data the notice is set but the state is left unchanged.
            if (_dadosAtualizacao == null)
                return;

            txtVersaoAtual.Text = _versaoAtual;
            txtNovaVersao.Text = _dadosAtualizacao.Versao;
            // A fixed day/month/year pattern, applied whatever the current culture, unlike the
            // sizes from FormataBytes.
            txtDataVersao.Text = _dadosAtualizacao.DataVersao.ToString("dd/MM/yyyy");
            txtTamanho.Text = _dadosAtualizacao.TamanhoBytes != null
                ? FormataBytes(_dadosAtualizacao.TamanhoBytes.Value)
                : _labels.UpdateSizeUnknown;

            DefineEstado(EstadoAtualizacao.NovaVersao);
        }

        /// <summary>
        /// Baixa o instalador mostrando o progresso.
        /// </summary>
        private async Task BaixaAtualizacao()
        {
            if (_dadosAtualizacao == null)
                return;

            // _lutaEmAndamento is readonly, so for this window the block holds for its whole
            // lifetime, and every Erro retry ends here again.
            if (_lutaEmAndamento)
            {
                MostraErro(_labels.UpdateBlockedMatchRunning);
                return;
            }

            // Disposes the source from an earlier canceled or failed attempt before replacing it.
            _cancelamentoDownload?.Dispose();
            _cancelamentoDownload = new CancellationTokenSource();

            // Resets the bar and byte counters before the panel appears, so that figures from an
            // earlier attempt are not shown.
            AtualizaProgresso(new ProgressoDownload
            {
                BytesBaixados = 0,
                TotalBytes = _dadosAtualizacao.TamanhoBytes
            });
            DefineEstado(EstadoAtualizacao.Baixando);

            // Progress<T> created on the UI thread posts each report back to that thread's
            // context, so AtualizaProgresso can touch controls directly.
            var progresso = new Progress<ProgressoDownload>(AtualizaProgresso);

            try
            {
                // Gets the URL, the expected size (which may be null), the progress sink, the
                // cancel token and a fixed file name, and returns the path of the saved installer.
                _caminhoInstalador = await _updateService.DownloadUpdateAsync(
                    _dadosAtualizacao.Url,
                    _dadosAtualizacao.TamanhoBytes,
                    progresso,
                    _cancelamentoDownload.Token,
                    "ZenlaNor_Update.exe");

                txtPronto.Text = _labels.UpdateDownloadCompleted;
                DefineEstado(EstadoAtualizacao.Pronto);
            }
            catch (OperationCanceledException)
            {
                // Cancel returns to NovaVersao with a notice, which leaves Baixando, so the window
                // can be closed again.
                MostraNovaVersao(_labels.UpdateCanceled);
            }
            catch (FalhaAtualizacaoException falha)
            {
                // Only FalhaAtualizacaoException is turned into a message here; any other
                // exception escapes this method.
                MostraErro(TraduzFalha(falha.Falha));
            }
        }

        /// <summary>
        /// Executa o instalador e encerra o aplicativo para liberar os arquivos.
        /// </summary>
        private void InstalaAtualizacao()
        {
            // Nothing to run until a download has completed.
            if (string.IsNullOrEmpty(_caminhoInstalador))
                return;

            try
            {
                txtPronto.Text = _labels.UpdatePreparingInstaller;
                _updateService.ExecutarInstalador(_caminhoInstalador);
                // Shutdown follows only after ExecutarInstalador returns without throwing; an
                // installer failure keeps the application running and shows the Erro panel.
                System.Windows.Application.Current.Shutdown();
            }
            catch (FalhaAtualizacaoException falha)
            {
                MostraErro(TraduzFalha(falha.Falha));
            }
        }

        private string TraduzFalha(FalhaAtualizacaoEnum falha)
        {
            // Unrecognized failure kinds fall back to the generic update error label.
            return falha switch
            {
                FalhaAtualizacaoEnum.Conexao => _labels.UpdateConnectionError,
                FalhaAtualizacaoEnum.Disco => _labels.UpdateDiskError,
                FalhaAtualizacaoEnum.Instalador => _labels.UpdateInstallerError,
                FalhaAtualizacaoEnum.UrlIndisponivel => _labels.UpdateDownloadUrlMissing,
                _ => _labels.UpdateError
            };
        }

        private void MostraErro(string mensagem)
        {
            txtErro.Text = mensagem;
            // In the Erro state the primary button becomes "try again", handled by
            // BttnPrimario_Click.
            DefineEstado(EstadoAtualizacao.Erro);
        }

        private void AtualizaProgresso(ProgressoDownload progresso)
        {
            var percentual = progresso.Percentual;
            // A null percentage switches the bar to indeterminate and sets Value to 0, so the bar
            // keeps animating even with no known total.
            barraProgresso.IsIndeterminate = percentual == null;
            barraProgresso.Value = percentual ?? 0;

            // Format "0" drops decimals by rounding, e.g. 42.6 shows as "43%"; with no percentage
            // the text is empty.
            txtPercentual.Text = percentual != null ? $"{percentual.Value:0}%" : string.Empty;

            // With a known total it shows "downloaded / total", e.g. "5.0 MB / 20.0 MB"; otherwise
            // only the downloaded amount.
            txtBytes.Text = progresso.TotalBytes != null
                ? FormataBytes(progresso.BytesBaixados) + " / " + FormataBytes(progresso.TotalBytes.Value)
                : FormataBytes(progresso.BytesBaixados);
        }

        /// <summary>
        /// Alterna entre os painéis da tela e configura os botões de ação.
        /// Durante o download o "X" do topo some e o Esc cancela o download;
        /// nos demais estados Esc e o "X" fecham a janela.
        /// </summary>
        private void DefineEstado(EstadoAtualizacao estado)
        {
            // Stored before the UI changes, so any handler that runs next sees the new state.
            _estado = estado;

            // Every panel and button is hidden first, then the switch shows one panel and its
            // buttons, so that nothing from the previous state remains visible.
            painelVerificando.Visibility = Visibility.Collapsed;
            painelSemAtualizacao.Visibility = Visibility.Collapsed;
            painelNovaVersao.Visibility = Visibility.Collapsed;
            painelBaixando.Visibility = Visibility.Collapsed;
            painelPronto.Visibility = Visibility.Collapsed;
            painelErro.Visibility = Visibility.Collapsed;

            bttnPrimario.Visibility = Visibility.Collapsed;
            bttnSecundario.Visibility = Visibility.Collapsed;
            // The top close button is visible in every state except Baixando.
            bttnFecharTopo.Visibility = Visibility.Visible;

            switch (estado)
            {
                case EstadoAtualizacao.Verificando:
                    // No action buttons while checking; only the top button or Esc can close.
                    painelVerificando.Visibility = Visibility.Visible;
                    break;

                case EstadoAtualizacao.SemAtualizacao:
                    painelSemAtualizacao.Visibility = Visibility.Visible;
                    ConfiguraBotaoSecundario(_labels.Close);
                    break;

                case EstadoAtualizacao.NovaVersao:
                    painelNovaVersao.Visibility = Visibility.Visible;
                    ConfiguraBotaoPrimario(_labels.UpdateNow);
                    ConfiguraBotaoSecundario(_labels.UpdateLater);
                    break;

                case EstadoAtualizacao.Baixando:
                    painelBaixando.Visibility = Visibility.Visible;
                    ConfiguraBotaoSecundario(_labels.UpdateCancel);
                    // O "X" do topo desaparece durante o download; o Esc cancela.
                    bttnFecharTopo.Visibility = Visibility.Collapsed;
                    break;

                case EstadoAtualizacao.Pronto:
                    painelPronto.Visibility = Visibility.Visible;
                    ConfiguraBotaoPrimario(_labels.UpdateInstallAndRestart);
                    ConfiguraBotaoSecundario(_labels.UpdateLater);
                    break;

                case EstadoAtualizacao.Erro:
                    painelErro.Visibility = Visibility.Visible;
                    ConfiguraBotaoPrimario(_labels.UpdateTryAgain);
                    ConfiguraBotaoSecundario(_labels.Close);
                    break;
            }
        }

        private void ConfiguraBotaoPrimario(string texto)
        {
            bttnPrimario.Content = texto;
            bttnPrimario.Visibility = Visibility.Visible;
        }

        private void ConfiguraBotaoSecundario(string texto)
        {
            bttnSecundario.Content = texto;
            bttnSecundario.Visibility = Visibility.Visible;
        }

        private async void BttnPrimario_Click(object sender, RoutedEventArgs e)
        {
            // Primary is visible only in NovaVersao, Pronto and Erro, so the other states need no
            // case.
            switch (_estado)
            {
                case EstadoAtualizacao.NovaVersao:
                    await BaixaAtualizacao();
                    break;

                case EstadoAtualizacao.Pronto:
                    InstalaAtualizacao();
                    break;

                case EstadoAtualizacao.Erro:
                    // A failed download leaves the installer path null with data known, so the
                    // download is retried. A failed check (no data) or a failed installer launch
                    // (path set) runs a new check instead.
                    if (_caminhoInstalador == null && _dadosAtualizacao != null)
                    {
                        await BaixaAtualizacao();
                    }
                    else
                    {
                        await VerificaAtualizacao();
                    }
                    break;
            }
        }

        private void BttnSecundario_Click(object sender, RoutedEventArgs e)
        {
            // While downloading, the secondary button cancels instead of closing; the catch in
            // BaixaAtualizacao then moves the state back to NovaVersao.
            if (_estado == EstadoAtualizacao.Baixando)
            {
                _cancelamentoDownload?.Cancel();
                return;
            }

            Close();
        }

        private void BttnFechar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
                return;

            // Same rule as the secondary button, so Esc never closes the window during a download.
            if (_estado == EstadoAtualizacao.Baixando)
            {
                _cancelamentoDownload?.Cancel();
                return;
            }

            Close();
        }

        /// <summary>
        /// Formata bytes usando a cultura corrente: separador decimal e milhar
        /// conforme o idioma em uso.
        /// </summary>
        private static string FormataBytes(long bytes)
        {
            // Binary units: 1 MB = 1,048,576 bytes, 1 GB = 1,073,741,824 bytes.
            const double megabyte = 1024.0 * 1024.0;
            const double gigabyte = megabyte * 1024.0;

            // E.g. 1,610,612,736 bytes is 1.5 GB and shows as "1.50 GB", with a comma as the
            // decimal separator in cultures that use one.
            if (bytes >= gigabyte)
                return string.Format(CultureInfo.CurrentCulture, "{0:0.00} GB", bytes / gigabyte);

            if (bytes >= megabyte)
                return string.Format(CultureInfo.CurrentCulture, "{0:0.0} MB", bytes / megabyte);

            // Below one megabyte the value is shown in whole KB, e.g. 2048 bytes gives "2 KB" and
            // 300 bytes gives "0 KB".
            return string.Format(CultureInfo.CurrentCulture, "{0:0} KB", bytes / 1024.0);
        }
    }
}
