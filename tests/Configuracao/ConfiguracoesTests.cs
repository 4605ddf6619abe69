/*
 * Round-trips settings through their persistence helpers and checks an image helper. The four
 * overlay settings of GlobalRules go through the settings file, the joystick configuration goes
 * through JSON with a fallback to defaults on bad input, and a bitmap goes through grayscale
 * conversion. GlobalRules is a shared singleton, so the overlay test puts back the values it found
 * in a finally block.
 */
using System.Drawing;
using CrossCutting.Extensions;
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Settings;
using SharpDX.DirectInput;
using Tests.Integracao;

namespace Tests.Configuracao;

public class ConfiguracoesTests
{
    [Fact]
    public void ExternalSyncPersistence_SalvaECarregaOsQuatroAjustesDoOverlay()
    {
        using var arquivo = new ArquivoDeConfiguracao();
        var regras = GlobalRules.GetInstance();
        var antes = (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado);
        try
        {
            (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado) = ("painel.local", 6200, "quadra-4", true);
            ExternalSyncPersistence.SaveToFile(regras);
            (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado) = ("x", 1, "y", false);

            ExternalSyncPersistence.LoadFromFile(regras);
            Assert.Equal(("painel.local", 6200, "quadra-4", true), (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado));

            // With the file at CaminhoPadrao deleted, loading leaves the value set just before,
            // 7000, untouched instead of failing.
            File.Delete(Service.Integracao.MigradorDeConfiguracao.CaminhoPadrao);
            regras.OvrPorta = 7000;
            ExternalSyncPersistence.LoadFromFile(regras);
            Assert.Equal(7000, regras.OvrPorta);
        }
        finally
        {
            (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado) = antes;
        }
    }

    [Fact]
    public void JoystickConfigSerializer_IdaEVoltaEJsonRuimDaOPadrao()
    {
        var configuracao = new JoystickConfiguration();
        configuracao.Joystick3ExtraRed = new Button(Domain.Enums.AthleteWinnerEnum.Red, Domain.Enums.HitEnum.BodyTech,
            Domain.Enums.DeviceEnum.Judge3, JoystickOffset.Buttons0, 64);

        var lida = JoystickConfigSerializer.Desserializar(JoystickConfigSerializer.Serializar(configuracao));

        Assert.Equal((JoystickOffset.Buttons0, 64), (lida.Joystick3ExtraRed.JoystickOffset, lida.Joystick3ExtraRed.Value));
        Assert.Equal(configuracao.Buttons.Select(b => (b.AthleteWinnerEnum, b.HitEnum, b.Joystick, b.JoystickOffset, b.Value)),
            lida.Buttons.Select(b => (b.AthleteWinnerEnum, b.HitEnum, b.Joystick, b.JoystickOffset, b.Value)));

        var padrao = new JoystickConfiguration().Joystick3ExtraRed;
        // Blank text, broken JSON and a JSON null all give a button equal to a fresh default's.
        foreach (var json in new[] { " ", "{quebrado", "null" })
        {
            var botao = JoystickConfigSerializer.Desserializar(json).Joystick3ExtraRed;
            Assert.Equal((padrao.JoystickOffset, padrao.Value), (botao.JoystickOffset, botao.Value));
        }

        var destino = new JoystickConfiguration();
        // AplicarDe on a fresh configuration must leave its Buttons equal to those read back.
        destino.AplicarDe(lida);
        Assert.Equal(lida.Buttons, destino.Buttons);
    }

    [Fact]
    public void ToGrayscale_DevolveCinzaComOsPesosNoMesmoTamanhoSemMexerNoOriginal()
    {
        using var original = new Bitmap(3, 2);
        original.SetPixel(0, 0, Color.FromArgb(200, 100, 50));
        original.SetPixel(2, 1, Color.FromArgb(0, 0, 255));

        using var cinza = original.ToGrayscale();

        Assert.Equal(original.Size, cinza.Size);
        var pixel = cinza.GetPixel(0, 0);
        // Expected gray is 0.3 R + 0.59 G + 0.11 B: 60 + 59 + 5.5 = 124.5, truncated to 124, with
        // one unit of slack for rounding.
        int esperado = (int)(200 * 0.3 + 100 * 0.59 + 50 * 0.11);
        Assert.InRange(pixel.R, esperado - 1, esperado + 1);
        Assert.Equal((pixel.R, pixel.R), (pixel.G, pixel.B));
        // Pure blue gives 255 × 0.11 = 28.05, hence the range 27 to 29.
        Assert.InRange(cinza.GetPixel(2, 1).R, 27, 29);
        // The source pixel must keep its color, so the conversion may not write into the original
        // bitmap.
        Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), original.GetPixel(0, 0).ToArgb());
    }
}
