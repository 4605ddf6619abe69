/*
 * Checks how MigradorDeConfiguracao turns a settings JSON into a ConfiguracaoIntegracao. DeJson
 * works on text, while Migrar takes a file path and also reports whether the file existed. The
 * last test checks that the file ExternalSyncPersistence writes from GlobalRules is read back by
 * Migrar with the same values.
 */
using CrossCutting.Settings;
using Domain.Settings;
using Service.Integracao;

namespace Tests.Integracao;

public class MigradorDeConfiguracaoTests
{
    [Fact]
    public void DeJson_Porta6000Vira6001EChavesAtuaisVencemOsAliases()
    {
        // Both the ovr aliases and the current integracao keys are present. The current key wins
        // for host and device, and port 6000 is rewritten to 6001 with PortaMigrada set.
        var resultado = MigradorDeConfiguracao.DeJson("""
            {"ovrHost":"painel-antigo","integracaoHost":"painel.local","ovrPorta":6000,
             "ovrEquipamentoId":"antigo","integracaoDispositivo":"quadra-2","ovrHabilitado":true}
            """);

        Assert.True(resultado.PortaMigrada);
        Assert.Equal(6001, resultado.Configuracao.Porta);
        Assert.Equal("painel.local", resultado.Configuracao.Host);
        Assert.Equal("quadra-2", resultado.Configuracao.Dispositivo);
        Assert.True(resultado.Configuracao.Habilitado);
    }

    [Fact]
    public void DeJson_NumeroEmTextoOuBooleanoContaComoAusenteEMantemOResto()
    {
        // The string "6100" for ovrPorta and a boolean interval are treated as missing, so the
        // port ends at 6001 and the interval at its default. The keys with the right types still
        // apply.
        var resultado = MigradorDeConfiguracao.DeJson("""
            {"ovrHost":"painel.local","ovrPorta":"6100","ovrEquipamentoId":"quadra-2","ovrHabilitado":true,
             "integracaoIntervaloCronometroSegundos":true}
            """);

        Assert.Equal(("painel.local", 6001, "quadra-2", true),
            (resultado.Configuracao.Host, resultado.Configuracao.Porta, resultado.Configuracao.Dispositivo, resultado.Configuracao.Habilitado));
        Assert.Equal(ConfiguracaoIntegracao.IntervaloDeCronometroPadrao, resultado.Configuracao.IntervaloDeCronometro);
    }

    [Fact]
    public void Migrar_ArquivoQuebradoDaOsPadroes()
    {
        string caminho = Path.GetTempFileName();
        File.WriteAllText(caminho, "{ovrPorta: ");
        try
        {
            // A file that cannot be parsed still counts as found, but it yields a default
            // configuration and no port migration.
            var resultado = MigradorDeConfiguracao.Migrar(caminho);

            Assert.True(resultado.ArquivoEncontrado);
            Assert.False(resultado.PortaMigrada);
            Assert.Equal(new ConfiguracaoIntegracao(), resultado.Configuracao);
        }
        finally
        {
            File.Delete(caminho);
        }
    }

    [Fact]
    public void ExternalSyncPersistence_GravaOQueAIntegracaoLe()
    {
        // Restores external_sync.json when the method ends, after the finally block has put back
        // the GlobalRules singleton fields it changed.
        using var arquivo = new ArquivoDeConfiguracao();
        var regras = GlobalRules.GetInstance();
        var antes = (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado);
        (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado) = ("127.0.0.2", 6100, "quadra-3", true);
        try
        {
            ExternalSyncPersistence.SaveToFile(regras);

            // Port 6100 survives the round trip unchanged; it is not rewritten the way 6000 is.
            var lida = MigradorDeConfiguracao.Migrar(MigradorDeConfiguracao.CaminhoPadrao);

            Assert.True(lida.ArquivoEncontrado);
            Assert.Equal(("127.0.0.2", 6100, "quadra-3", true),
                (lida.Configuracao.Host, lida.Configuracao.Porta, lida.Configuracao.Dispositivo, lida.Configuracao.Habilitado));
        }
        finally
        {
            (regras.OvrHost, regras.OvrPorta, regras.OvrEquipamentoId, regras.OvrHabilitado) = antes;
        }
    }
}
