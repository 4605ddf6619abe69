/*
 * GlobalRules keeps process-wide settings in one lazily created instance: interface language,
 * serial baud rate, default match configuration, joystick configuration, scoring values and
 * overlay connection data. The constructor fills the defaults once and then copies the scoring
 * values from PontuacaoPadrao. Language is a second shared instance that returns label sets from
 * per-screen factories for whatever language was most recently passed to its GetInstance.
 */
using System.Drawing;
using CrossCutting.Settings.Labels.Interfaces;
using Domain.Entities;
using Domain.Enums;

namespace CrossCutting.Settings;

public class GlobalRules
{
    private static GlobalRules _globalRules;

    /// <summary>
    /// Defaults are applied only when the first instance is built. Values changed later through the
    /// setters stay for the life of the process.
    /// </summary>
    private GlobalRules()
    {
        Language = LanguageEnum.Portuguese;
        OldVersion = false;
        BaudRate = 38400;
        // Durations are stored as offsets from default(DateTime). For example, RoundTime becomes
        // 00:01:30 on day one, and the other times become 00:01:00.
        GeneralConfiguration = new MatchConfiguration
        {
            DifferentialScore = 12,
            MaxGamJeom = 5,
            Rounds = 3,
            RoundTime = default(DateTime).AddMinutes(1).AddSeconds(30),
            KyeShiTime = default(DateTime).AddMinutes(1).AddSeconds(0),
            RestTime = default(DateTime).AddMinutes(1).AddSeconds(0),
            GoldenRoundTime = default(DateTime).AddMinutes(1).AddSeconds(0),
            BodyLevel = 20,
            HeadLevel = 20,
            VictoryCriteria = VictoryCriteriaEnum.Rounds
        };

        JoystickConfiguration = new JoystickConfiguration();

        // This runs last so that the scoring fields start at the PontuacaoPadrao values. The same
        // public method can be called later to discard edited points.
        RestaurarPontuacaoPadrao();
    }

    public LanguageEnum Language { get; set; }
    public Image Logo { get; set; }
    public bool OldVersion { get; set; }
    public int BaudRate { get; set; }
    public MatchConfiguration GeneralConfiguration { get; }
    public JoystickConfiguration JoystickConfiguration { get; }

    /// <summary>
    /// Pontuacoes das areas de scoring.
    /// </summary>
    public int HeadPoints { get; set; }
    public int HeadTechPoints { get; set; }
    public int BodyPoints { get; set; }
    public int BodyTechPoints { get; set; }
    public int PunchPoints { get; set; }

    /// <summary>
    /// Minimo de marcacoes concordantes por area para confirmar um ponto.
    /// </summary>
    public int JudgesCountToConfirm { get; set; }

    /// <summary>
    /// Configuracao de integracao com o overlay: habilitacao, host, porta e
    /// identificador do equipamento.
    /// </summary>
    public bool OvrHabilitado { get; set; }
    public string OvrHost { get; set; } = "127.0.0.1";
    public int OvrPorta { get; set; } = 6000;
    public string OvrEquipamentoId { get; set; } = "";

    /// <summary>
    /// The first call builds the instance and later calls return that same object, so every caller
    /// reads and writes the same settings.
    /// </summary>
    public static GlobalRules GetInstance()
    {
        if (_globalRules == null)
        {
            _globalRules = new GlobalRules();
        }

        return _globalRules;
    }

    /// <summary>
    /// Overwrites all five point values and the judge confirmation count together.
    /// </summary>
    public void RestaurarPontuacaoPadrao()
    {
        HeadPoints = PontuacaoPadrao.Cabeca;
        HeadTechPoints = PontuacaoPadrao.AdicionalDeCabeca;
        BodyPoints = PontuacaoPadrao.Tronco;
        BodyTechPoints = PontuacaoPadrao.AdicionalDeTronco;
        PunchPoints = PontuacaoPadrao.Soco;
        JudgesCountToConfirm = PontuacaoPadrao.ConfirmacaoDeJuizes;
    }
}

public class Language
{
    private static Language _instance;
    private LanguageEnum language;

    private Language(LanguageEnum language)
    {
        SetLanguage(language);
    }

    /// <summary>
    /// Each getter calls its factory on every access with the current language, so a caller that
    /// keeps this instance sees labels for a language set later.
    /// </summary>
    public ILabelsFinishRound GetLabelsFinishRound =>
        LabelsFinishRoundFactory.Get(language);

    public ILabelsHardwareTest GetLabelsHardwareTest =>
        LabelsHardwareTestFactory.Get(language);

    public ILabelsManager GetLabelsManager =>
        LabelsManagerFactory.Get(language);

    public ILabelsMatchManager GetLabelsMatchManager =>
        LabelsMatchManagerFactory.Get(language);

    public ILabelsRegistroDeEventos GetLabelsRegistroDeEventos =>
        LabelsRegistroDeEventosFactory.Get(language);

    public ILabelsLogDaLuta GetLabelsLogDaLuta =>
        LabelsLogDaLutaFactory.Get(language);

    public ILabelsMotivoVitoria GetLabelsMotivoVitoria =>
        LabelsMotivoVitoriaFactory.Get(language);

    public ILabelsScore GetLabelsScore =>
        LabelsScoreFactory.Get(language);

    public ILabelsScoreboard GetLabelsScoreboard =>
        LabelsScoreboardFactory.Get(language);

    public ILabelsSettings GetLabelsSettings =>
        LabelsSettingsFactory.Get(language);

    public ILabelsWinner GetLabelsWinner =>
        LabelsWinnerFactory.Get(language);

    private void SetLanguage(LanguageEnum language)
    {
        this.language = language;
    }

    /// <summary>
    /// The language passed in is applied to the shared instance on every call, not only on the
    /// first one. A later call therefore switches the labels for every holder of the instance.
    /// </summary>
    public static Language GetInstance(LanguageEnum language)
    {
        if (_instance == null)
        {
            _instance = new Language(language);
        }

        _instance.SetLanguage(language);

        return _instance;
    }
}
