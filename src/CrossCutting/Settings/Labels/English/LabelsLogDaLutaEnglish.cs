/*
 * English strings for the match log. They cover column headers, hit-type names, athlete corners,
 * input sources and event names, each group marked by its prefix (Coluna, Golpe, Atleta, Origem,
 * Evento). Every member is a stateless constant getter.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsLogDaLutaEnglish : ILabelsLogDaLuta
    {
        /// <summary>
        /// ColunaHora and ColunaTempo are worded as wall-clock time versus match clock. Keep the
        /// two distinct when changing either one.
        /// </summary>
        public string ColunaHora => "Time";
        public string ColunaRound => "Round";
        public string ColunaTempo => "Clock";
        public string ColunaGolpe => "Hit";
        public string ColunaAtleta => "Athlete";
        public string ColunaOrigem => "Source";
        public string ColunaEvento => "Event";
        public string ColunaPontos => "Points";
        public string ColunaPlacar => "Score";

        /// <summary>
        /// GolpeSemPonto returns the same text as ColunaGolpe ("Hit"), so both look identical on
        /// screen. Change them together if they need to differ.
        /// </summary>
        public string GolpeSemPonto => "Hit";
        public string GolpeSoco => "Punch";
        public string GolpeTronco => "Body";
        public string GolpeTroncoComGiro => "Spinning body";
        public string GolpeCabeca => "Head";
        public string GolpeCabecaComGiro => "Spinning head";
        public string GolpeGamJeom => "Gam-jeom";

        public string AtletaAzul => "Blue";
        public string AtletaVermelho => "Red";

        /// <summary>
        /// Each Origem value names either a sensor, by corner and body area, or a judge, by number
        /// 1 to 3. These are fixed strings, so another source needs a new property here and in
        /// ILabelsLogDaLuta.
        /// </summary>
        public string OrigemTroncoAzul => "Blue body";
        public string OrigemTroncoVermelho => "Red body";
        public string OrigemCabecaAzul => "Blue head";
        public string OrigemCabecaVermelha => "Red head";
        public string OrigemJuiz1 => "Judge 1";
        public string OrigemJuiz2 => "Judge 2";
        public string OrigemJuiz3 => "Judge 3";

        /// <summary>
        /// The Evento strings cover three kinds of entry. The first is round flow: start, pause,
        /// resume, kye-shi and rest. The second is input kinds: joystick, sensor, and a manual
        /// point or correction. The third is a hardware disconnect plus the end and winner notices
        /// for round and match.
        /// </summary>
        public string EventoRoundIniciado => "Round started";
        public string EventoRoundPausado => "Round paused";
        public string EventoRoundRetomado => "Round resumed";
        public string EventoKyeShi => "Kye-shi";
        public string EventoDescanso => "Rest";
        public string EventoJoystick => "Joystick";
        public string EventoSensor => "Sensor";
        public string EventoPontoNaMesa => "Manual point";
        public string EventoCorrecaoNaMesa => "Manual correction";
        public string EventoHardwareDesconectado => "Hardware disconnected";
        public string EventoFimDeRound => "Round ended";
        public string EventoFimDeLuta => "Match ended";
        public string EventoVencedorDoRound => "Round winner";
        public string EventoVencedorDaLuta => "Match winner";
    }
}
