/*
 * English text for the live event-log view: its title, a filter and a clear action, column
 * headers, the event total, and a hint that the newest events come first. All members are constant
 * getters.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.English
{
    public class LabelsRegistroDeEventosEnglish : ILabelsRegistroDeEventos
    {
        public string Titulo => "Match Event Log";
        public string Subtitulo => "Follow every event in real time";
        public string Filtros => "Filters";
        /// <summary>
        /// This filter caption states its own rule, a value above zero. If the filter's test
        /// changes, the caption must change with it.
        /// </summary>
        public string FiltroApenasPontos => "Points only (value > 0)";
        public string LimparRegistro => "Clear log";
        public string ColunaTipo => "Type";
        public string ColunaDataHora => "Date/Time";
        public string ColunaDispositivo => "Device";
        public string ColunaPontos => "Points";
        public string ColunaValor => "Value";
        public string ColunaDescricao => "Description";
        public string TotalDeEventos => "Total events";
        public string Dica => "Most recent events appear on top";
    }
}
