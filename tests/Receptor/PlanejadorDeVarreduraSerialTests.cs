/*
 * Tests the static serial-scan planner. SelecionarCandidatas drops ports whose number is in use,
 * drops repeated numbers and sorts by number. Distribuir pairs candidates with free instance
 * indexes through a connect callback and stops when cancelled.
 */
using CrossCutting.Settings;

namespace Tests.Receptor;

public class PlanejadorDeVarreduraSerialTests
{
    [Fact]
    public void SelecionarCandidatas_DescartaEmUsoERepetidasEOrdenaPeloNumero()
    {
        // The second entry numbered 3 ("com3") is dropped despite the differing case, and COM4 is
        // dropped because 4 is in the in-use list.
        var candidatas = PlanejadorDeVarreduraSerial.SelecionarCandidatas(
            [("COM5", 5), ("COM3", 3), ("com3", 3), ("COM1", 1), ("COM4", 4)],
            [4]);

        Assert.Equal([("COM1", 1), ("COM3", 3), ("COM5", 5)], candidatas);
    }

    [Fact]
    public void Distribuir_PulaPortaQueFalhaEDaUmaPortaPorInstanciaLivre()
    {
        var tentativas = new List<(int, string)>();

        var atribuicoes = PlanejadorDeVarreduraSerial.Distribuir(
            [("COM1", 1), ("COM2", 2), ("COM3", 3), ("COM4", 4)],
            [3, 1, 3],
            (indice, porta) => { tentativas.Add((indice, porta)); return porta != "COM1"; });

        // Instance 1 fails on COM1 and moves on to COM2. Instance 3 then takes COM3. The repeated
        // 3 yields no further attempt, so COM4 is never tried.
        Assert.Equal([(1, "COM1"), (1, "COM2"), (3, "COM3")], tentativas);
        Assert.Equal([(1, "COM2", 2), (3, "COM3", 3)],
            atribuicoes.Select(a => (a.IndiceDaInstancia, a.NomeDaPorta, a.NumeroDaPorta)));
    }

    [Fact]
    public void Distribuir_ParaQuandoCancelado()
    {
        using var cancelamento = new CancellationTokenSource();

        // The callback cancels during its first call; that success is kept and the loop stops
        // before COM2.
        var atribuicoes = PlanejadorDeVarreduraSerial.Distribuir(
            [("COM1", 1), ("COM2", 2)],
            [0, 1],
            (_, _) => { cancelamento.Cancel(); return true; },
            cancelamento.Token);

        Assert.Equal(["COM1"], atribuicoes.Select(a => a.NomeDaPorta));
    }
}
