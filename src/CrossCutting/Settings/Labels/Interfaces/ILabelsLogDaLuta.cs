/*
 * Declares the read-only text entries for displaying a match log: column headers, strike types,
 * athlete colours, source devices and event kinds. MatchLog resolves an implementation for the
 * language currently set in GlobalRules, then maps its HitEnum, AthleteWinnerEnum, DeviceEnum and
 * LogHistoryEnum values onto these entries.
 */
namespace CrossCutting.Settings.Labels.Interfaces
{
    public interface ILabelsLogDaLuta
    {
        string ColunaHora { get; }
        string ColunaRound { get; }
        string ColunaTempo { get; }
        string ColunaGolpe { get; }
        string ColunaAtleta { get; }
        string ColunaOrigem { get; }
        string ColunaEvento { get; }
        string ColunaPontos { get; }
        string ColunaPlacar { get; }
        /// <summary>
        /// GolpeSemPonto is the text MatchLog shows for HitEnum.Hit.
        /// </summary>
        string GolpeSemPonto { get; }
        string GolpeSoco { get; }
        string GolpeTronco { get; }
        string GolpeTroncoComGiro { get; }
        string GolpeCabeca { get; }
        string GolpeCabecaComGiro { get; }
        string GolpeGamJeom { get; }
        string AtletaAzul { get; }
        string AtletaVermelho { get; }
        string OrigemTroncoAzul { get; }
        string OrigemTroncoVermelho { get; }
        string OrigemCabecaAzul { get; }
        string OrigemCabecaVermelha { get; }
        /// <summary>
        /// There are exactly three judge sources, matching DeviceEnum.Judge1 to Judge3.
        /// </summary>
        string OrigemJuiz1 { get; }
        string OrigemJuiz2 { get; }
        string OrigemJuiz3 { get; }
        /// <summary>
        /// There is one entry per LogHistoryEnum member, fourteen in all, in the same order as the
        /// enum.
        /// </summary>
        string EventoRoundIniciado { get; }
        string EventoRoundPausado { get; }
        string EventoRoundRetomado { get; }
        string EventoKyeShi { get; }
        string EventoDescanso { get; }
        string EventoJoystick { get; }
        string EventoSensor { get; }
        string EventoPontoNaMesa { get; }
        string EventoCorrecaoNaMesa { get; }
        string EventoHardwareDesconectado { get; }
        string EventoFimDeRound { get; }
        string EventoFimDeLuta { get; }
        string EventoVencedorDoRound { get; }
        string EventoVencedorDaLuta { get; }
    }
}
