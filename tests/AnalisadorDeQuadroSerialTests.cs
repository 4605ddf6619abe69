/*
 * Checks that the frame analyser rebuilds lines split across calls, tells handshakes from frames,
 * accepts CR LF, drops malformed or unknown-device lines, and drops an unterminated chunk past its
 * limit.
 */
using CrossCutting.Settings;
using Domain.Enums;
using Xunit;

namespace Tests;

public class AnalisadorDeQuadroSerialTests
{
    [Fact]
    public void Analisar_RemontaQuadroPartidoEReconheceHandshake()
    {
        var analisador = new AnalisadorDeQuadroSerial();

        // No line end yet, so nothing is yielded until "0\n" completes "21,1,80": value 21, device
        // 1 (BlueBody), battery 80.
        Assert.Empty(analisador.Analisar("21,1,8"));
        var leitura = Assert.Single(analisador.Analisar("0\n"));
        Assert.Equal(TipoDeLeituraSerial.Quadro, leitura.Tipo);
        Assert.Equal(21, leitura.Quadro!.Value);
        Assert.Equal(DeviceEnum.BlueBody, leitura.Quadro.Device);
        Assert.Equal(80, leitura.Quadro.Battery);

        var handshake = Assert.Single(analisador.Analisar("placa v1s10n ok\n"));
        Assert.Equal(TipoDeLeituraSerial.Handshake, handshake.Tipo);
        Assert.Null(handshake.Quadro);
    }

    [Fact]
    public void Analisar_AceitaCrlfEDescartaLinhasCurtasOuDeDispositivoDesconhecido()
    {
        var analisador = new AnalisadorDeQuadroSerial();

        // Only "5,2,90" and "6,7,50" pass: "7,3" has two fields, device 8 is unknown and "x" is
        // not a number.
        var leituras = analisador.Analisar("5,2,90\r\n7,3\r\n9,8,90\r\nx,1,90\n6,7,50\r\n");

        Assert.Equal([(5, DeviceEnum.RedBody), (6, DeviceEnum.Judge3)],
            leituras.Select(l => (l.Quadro!.Value, l.Quadro.Device)));
    }

    [Fact]
    public void Analisar_TrechoSemFimDeLinhaAlemDoLimiteEDescartado()
    {
        var analisador = new AnalisadorDeQuadroSerial();

        // The oversized chunk is dropped, so ",1,50\n" is parsed alone; afterwards "12," and
        // "4,60\n" rebuild one frame.
        Assert.Empty(analisador.Analisar("7" + new string(' ', AnalisadorDeQuadroSerial.LimiteDeBuffer)));
        Assert.Empty(analisador.Analisar(",1,50\n")); // a linha partida perdeu o começo

        Assert.Empty(analisador.Analisar("12,"));
        Assert.Single(analisador.Analisar("4,60\n"));
    }
}
