using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CrossCutting.Settings;
using CrossCutting.Settings.Labels.Interfaces;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Application.View;

public partial class FrmFinishRound : Window
{
    /// <summary>
    /// Stays at the enum default until SelectBlue or SelectRed runs; bttnApply_Click and
    /// Window_Closing treat None as "no choice made yet".
    /// </summary>
    public AthleteWinnerEnum Winner;
    private readonly bool _required;
    private readonly CurrentMatch? _currentMatch;
    private readonly DecisaoDeDesempate _decisao;

    public FrmFinishRound(
        bool required = false,
        CurrentMatch? currentMatch = null,
        DecisaoDeDesempate? decisao = null)
    {
        InitializeComponent();
        _required = required;
        _currentMatch = currentMatch;
        // With no decision passed, SemCriterios stands in so the later steps can read _decisao
        // without null checks.
        _decisao = decisao ?? DecisaoDeDesempate.SemCriterios();

        // Order matters: labels first, then match data, which falls back to Labels.Blue/Red for
        // empty names, then the summary, and last the suggestion, whose SelectBlue/SelectRed
        // writes the motive panel and the "selected" text.
        ConfiguraLabels();
        LoadMatchData();
        MontarResumo();
        AplicarSugestao();
    }

    private static ILabelsFinishRound Labels => CrossCutting.Settings.Language
        .GetInstance(GlobalRules.GetInstance().Language)
        .GetLabelsFinishRound;

    /// <summary>Labels dos motivos de vitória — traduzem o rótulo do resumo para o idioma ativo.</summary>
    private static ILabelsMotivoVitoria LabelsDoMotivo => CrossCutting.Settings.Language
        .GetInstance(GlobalRules.GetInstance().Language)
        .GetLabelsMotivoVitoria;

    public void ConfiguraLabels()
    {
        var labels = Labels;
        Title = labels.Title;
        lblTitle.Text = labels.Winner.ToUpper();
        // lblTitle takes the Winner label and lblWinner takes Title, crossed on purpose of the
        // layout: lblTitle heads the window, lblWinner sits above the choice buttons.
        lblWinner.Text = labels.Title.ToUpper();
        lblBlueButton.Text = labels.Blue.ToUpper();
        lblRedButton.Text = labels.Red.ToUpper();
        bttnApply.Content = labels.Apply.ToUpper();
        lblMatchNumberLabel.Text = labels.Match + ": ";
        lblRoundLabel.Text = labels.Round + ": ";
        lblBlueGamJeomLabel.Text = labels.BlueGamJeom + ": ";
        lblRedGamJeomLabel.Text = labels.RedGamJeom + ": ";
        lblBluePointsLabel.Text = labels.Points;
        lblRedPointsLabel.Text = labels.Points;
        lblResumoTitulo.Text = labels.ResumoDosCriterios;
        lblColunaCriterio.Text = labels.Criterio;
        lblColunaAzul.Text = labels.Blue;
        lblColunaVermelho.Text = labels.Red;
        lblErroSelecao.Text = labels.SemSelecao;
        lblEmpateTotal.Text = labels.EmpateTotal;
    }

    private void LoadMatchData()
    {
        if (_currentMatch == null)
            return;

        // An empty or null match number shows "--" rather than a blank field.
        lblMatchNumber.Text = !string.IsNullOrEmpty(_currentMatch.MatchNumber)
                                  ? _currentMatch.MatchNumber
                                  : "--";
        lblRound.Text = _currentMatch.CurrentRound.ToString();

        string blueName = !string.IsNullOrEmpty(_currentMatch.BlueName)
                              ? _currentMatch.BlueName
                              : Labels.Blue;
        string redName = !string.IsNullOrEmpty(_currentMatch.RedName)
                             ? _currentMatch.RedName
                             : Labels.Red;

        // O painel lateral usa caixa alta; o botão mantém a caixa original do nome.
        lblBlueName.Text = blueName.ToUpper();
        lblRedName.Text = redName.ToUpper();
        lblBlueNameButton.Text = blueName;
        lblRedNameButton.Text = redName;

        lblBluePoints.Text = _currentMatch.TotalBluePoints.ToString();
        lblRedPoints.Text = _currentMatch.TotalRedPoints.ToString();
        lblBlueGamJeom.Text = _currentMatch.BlueGamJeom.ToString();
        lblRedGamJeom.Text = _currentMatch.RedGamJeom.ToString();
    }

    /// <summary>Preenche a tabela de auditoria com a cascata de desempate que levou ao resultado.</summary>
    private void MontarResumo()
    {
        // With no criteria rows the whole audit card is hidden instead of showing an empty table.
        if (!_decisao.TemResumo)
        {
            cardResumo.Visibility = Visibility.Collapsed;
            return;
        }

        var labels = Labels;
        var labelsDoMotivo = LabelsDoMotivo;
        listaResumo.ItemsSource = _decisao.Linhas
            .Select(linha => new LinhaDeResumo(
                Criterio: MontarRotulo(linha, labels, labelsDoMotivo),
                Azul: linha.Azul,
                Vermelho: linha.Vermelho,
                Decisiva: linha.Decisiva,
                Tooltip: linha.Decisiva ? labels.CriterioDecisivo : string.Empty))
            .ToList();
    }

    /// <summary>
    /// Compõe o texto da coluna com o nome do critério traduzido para o idioma ativo.
    /// </summary>
    private static string MontarRotulo(
        LinhaDeCriterio linha,
        ILabelsFinishRound labels,
        ILabelsMotivoVitoria labelsDoMotivo)
    {
        // The criterion name is translated here, not in XAML, so the row record carries final text
        // in the active language.
        string nomeDoCriterio = TradutorDeMotivoVitoria.Traduzir(linha.Motivo, labelsDoMotivo);

        // Critérios em que o menor valor vence recebem um qualificador entre parênteses.
        return linha.MenorVence ? nomeDoCriterio + " (" + labels.MenorVence + ")" : nomeDoCriterio;
    }

    /// <summary>
    /// Only a winner from the decision is preselected; any other value leaves Winner at None, so
    /// Apply shows the selection error until the referee picks.
    /// </summary>
    private void AplicarSugestao()
    {
        if (_decisao.Vencedor == AthleteWinnerEnum.Blue)
            SelectBlue();
        else if (_decisao.Vencedor == AthleteWinnerEnum.Red)
            SelectRed();
        else
        {
            // Empate total: nenhum critério decide; a escolha fica com o árbitro.
            pnlMotivo.Visibility = Visibility.Collapsed;
            lblEmpateTotal.Visibility = Visibility.Visible;
        }
    }

    private void AtualizarMotivo()
    {
        if (_decisao.EhEmpateTotal)
        {
            // Sem critério vencedor, nada a sugerir: a tela espera a escolha do árbitro.
            pnlMotivo.Visibility = Visibility.Collapsed;
        }
        else
        {
            var labels = Labels;
            // Picking the suggested side shows the decision's own motive; overriding it always
            // reports DecisaoDeSuperioridade under the referee label, whatever the table says.
            bool venceuSugerido = Winner == _decisao.Vencedor;
            string rotulo = venceuSugerido ? labels.MotivoSugerido : labels.MotivoArbitro;

            lblMotivoLabel.Text = rotulo + ": ";
            lblMotivoValor.Text = venceuSugerido
                ? TradutorDeMotivoVitoria.Traduzir(_decisao.Motivo, LabelsDoMotivo)
                : TradutorDeMotivoVitoria.Traduzir(MotivoVitoriaEnum.DecisaoDeSuperioridade, LabelsDoMotivo);
            pnlMotivo.Visibility = Visibility.Visible;
        }
    }

    private void SelectBlue()
    {
        // Blue and red use the same brush for background and border so the selected button has no
        // visible outline; the other side returns to the neutral grey pair from the XAML.
        bttnBlue.Background = new SolidColorBrush(Color.FromRgb(33, 150, 243));
        bttnBlue.BorderBrush = new SolidColorBrush(Color.FromRgb(33, 150, 243));
        bttnBlue.Foreground = Brushes.White;

        bttnRed.Background = new SolidColorBrush(Color.FromRgb(66, 66, 66));
        bttnRed.BorderBrush = new SolidColorBrush(Color.FromRgb(97, 97, 97));
        bttnRed.Foreground = Brushes.White;

        Winner = AthleteWinnerEnum.Blue;

        lblBlueSelecionado.Text = Labels.Selecionado.ToUpper();
        lblBlueSelecionado.Visibility = Visibility.Visible;
        lblRedSelecionado.Visibility = Visibility.Collapsed;
        // Any selection clears the error that Apply raised and overwrites the orange warning
        // borders with normal ones.
        lblErroSelecao.Visibility = Visibility.Collapsed;

        AtualizarMotivo();
    }

    private void SelectRed()
    {
        bttnRed.Background = new SolidColorBrush(Color.FromRgb(244, 67, 54));
        bttnRed.BorderBrush = new SolidColorBrush(Color.FromRgb(244, 67, 54));
        bttnRed.Foreground = Brushes.White;

        bttnBlue.Background = new SolidColorBrush(Color.FromRgb(66, 66, 66));
        bttnBlue.BorderBrush = new SolidColorBrush(Color.FromRgb(97, 97, 97));
        bttnBlue.Foreground = Brushes.White;

        Winner = AthleteWinnerEnum.Red;

        lblRedSelecionado.Text = Labels.Selecionado.ToUpper();
        lblRedSelecionado.Visibility = Visibility.Visible;
        lblBlueSelecionado.Visibility = Visibility.Collapsed;
        lblErroSelecao.Visibility = Visibility.Collapsed;

        AtualizarMotivo();
    }

    private void bttnBlue_Click(object sender, RoutedEventArgs e) => SelectBlue();

    private void bttnRed_Click(object sender, RoutedEventArgs e) => SelectRed();

    private void bttnApply_Click(object sender, RoutedEventArgs e)
    {
        // Apply refuses to close without a choice and paints both borders orange so the referee
        // sees where to click.
        if (Winner == AthleteWinnerEnum.None)
        {
            lblErroSelecao.Visibility = Visibility.Visible;
            bttnBlue.BorderBrush = new SolidColorBrush(Color.FromRgb(255, 183, 77));
            bttnRed.BorderBrush = new SolidColorBrush(Color.FromRgb(255, 183, 77));
            return;
        }

        DialogResult = true;
        Close();
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
        // When the round must be closed, every close path, including the title-bar button, is
        // blocked until a side is chosen; an optional dialog may close with Winner still None.
        if (_required && Winner == AthleteWinnerEnum.None)
        {
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Linha da tabela-resumo, com o nome do critério já traduzido.
    /// </summary>
    public sealed record LinhaDeResumo(
        string Criterio,
        int Azul,
        int Vermelho,
        bool Decisiva,
        string Tooltip);
}
