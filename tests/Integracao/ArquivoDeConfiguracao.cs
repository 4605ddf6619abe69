using Service.Integracao;

namespace Tests.Integracao;

/// <summary>
/// Keeps the user's external_sync.json as it was: tests that save settings put it back after.
/// </summary>
public sealed class ArquivoDeConfiguracao : IDisposable
{
    private readonly string? _original = File.Exists(MigradorDeConfiguracao.CaminhoPadrao)
        ? File.ReadAllText(MigradorDeConfiguracao.CaminhoPadrao)
        : null;

    public void Dispose()
    {
        if (_original is null)
            File.Delete(MigradorDeConfiguracao.CaminhoPadrao);
        else
            File.WriteAllText(MigradorDeConfiguracao.CaminhoPadrao, _original);
    }
}
