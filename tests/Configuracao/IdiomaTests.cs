/*
 * Checks language support: every label set of Language comes from the namespace of the requested
 * language, and the display texts of MatchLog follow GlobalRules.Language at the moment they are
 * read. The shared GlobalRules is set back to Portuguese in a finally block.
 */
using CrossCutting.Settings;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;

namespace Tests.Configuracao;

public class IdiomaTests
{
    [Theory]
    [InlineData(LanguageEnum.Portuguese)]
    [InlineData(LanguageEnum.English)]
    [InlineData(LanguageEnum.Spanish)]
    public void Language_DaCadaConjuntoDeRotulosNoProprioIdioma(LanguageEnum idioma)
    {
        var rotulos = Language.GetInstance(idioma);

        object[] conjuntos =
        [
            rotulos.GetLabelsFinishRound, rotulos.GetLabelsHardwareTest, rotulos.GetLabelsManager,
            rotulos.GetLabelsMatchManager, rotulos.GetLabelsRegistroDeEventos, rotulos.GetLabelsLogDaLuta,
            rotulos.GetLabelsMotivoVitoria, rotulos.GetLabelsScore, rotulos.GetLabelsScoreboard,
            rotulos.GetLabelsSettings, rotulos.GetLabelsWinner
        ];

        // Checking the runtime type's namespace catches a label set that falls back to another
        // language's class.
        Assert.All(conjuntos, conjunto => Assert.Equal($"CrossCutting.Settings.Labels.{idioma}", conjunto.GetType().Namespace));
    }

    [Fact]
    public void MatchLog_TextosSeguemOIdiomaDeGlobalRules()
    {
        var regras = GlobalRules.GetInstance();
        // The same log object is read under three languages; its texts are not fixed at creation
        // but change with the language set in between.
        var log = new MatchLog
        {
            History = LogHistoryEnum.RoundStarted,
            Hit = HitEnum.Head,
            Device = DeviceEnum.Judge1,
            Athlete = AthleteWinnerEnum.Blue,
            MotivoVitoria = MotivoVitoriaEnum.RoundsVencidos
        };
        try
        {
            regras.Language = LanguageEnum.English;
            Assert.Equal(("Round started", "Head", "Judge 1", "Blue", "Rounds won"),
                (log.EventoTexto, log.GolpeTexto, log.OrigemTexto, log.AtletaTexto, log.MotivoVitoriaTexto));

            regras.Language = LanguageEnum.Spanish;
            Assert.Equal(("Cabeza", "Juez 1", "Rounds ganados"), (log.GolpeTexto, log.OrigemTexto, log.MotivoVitoriaTexto));

            regras.Language = LanguageEnum.Portuguese;
            Assert.Equal(("Round iniciado", "Cabeça", "Juiz 1", "Azul", "Rounds vencidos"),
                (log.EventoTexto, log.GolpeTexto, log.OrigemTexto, log.AtletaTexto, log.MotivoVitoriaTexto));
        }
        finally
        {
            regras.Language = LanguageEnum.Portuguese;
        }

        // A null or NaoInformado motive gives an empty string, even with a null second argument.
        Assert.Equal(string.Empty, TradutorDeMotivoVitoria.Traduzir(null, null!));
        Assert.Equal(string.Empty, TradutorDeMotivoVitoria.Traduzir(MotivoVitoriaEnum.NaoInformado, null!));
    }
}
