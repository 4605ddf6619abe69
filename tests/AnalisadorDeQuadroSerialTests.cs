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
}
