using System.Windows;

namespace Application.View;

/// <summary>
/// Pergunta ao árbitro quantos pontos o Gam-Jeom tardio deduz: 1 ou 2, ou cancela.
/// </summary>
public partial class FrmGamJeomTardio : Window
{
    /// <summary>Pontos escolhidos; null quando o árbitro cancelou.</summary>
    public int? PontosSelecionados { get; private set; }

    public FrmGamJeomTardio()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each choice button sets the value before DialogResult, because setting DialogResult on a
    /// modal window closes it at once.
    /// </summary>
    private void Btn1Ponto_Click(object sender, RoutedEventArgs e)
    {
        PontosSelecionados = 1;
        DialogResult = true;
        Close();
    }

    private void Btn2Pontos_Click(object sender, RoutedEventArgs e)
    {
        PontosSelecionados = 2;
        DialogResult = true;
        Close();
    }

    /// <summary>
    /// IsCancel on this button also routes Esc here, so cancelling always leaves PontosSelecionados
    /// null.
    /// </summary>
    private void BtnCancelar_Click(object sender, RoutedEventArgs e)
    {
        PontosSelecionados = null;
        DialogResult = false;
        Close();
    }
}
