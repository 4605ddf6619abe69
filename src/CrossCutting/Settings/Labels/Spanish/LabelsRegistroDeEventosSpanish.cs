/*
 * Spanish texts for the live event-log view, each returned as a constant literal through
 * ILabelsRegistroDeEventos.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsRegistroDeEventosSpanish : ILabelsRegistroDeEventos
{
    public string Titulo => "Registro de Eventos del Combate";
    public string Subtitulo => "Siga todos los eventos en tiempo real";
    public string Filtros => "Filtros";
    /// <summary>
    /// The caption states its rule, value greater than zero, in the text itself. It has to change
    /// along with any change to the filter's threshold.
    /// </summary>
    public string FiltroApenasPontos => "Solo puntos (valor > 0)";
    public string LimparRegistro => "Limpiar registro";
    public string ColunaTipo => "Tipo";
    public string ColunaDataHora => "Fecha/Hora";
    public string ColunaDispositivo => "Dispositivo";
    public string ColunaPontos => "Puntos";
    public string ColunaValor => "Valor";
    public string ColunaDescricao => "Descripción";
    public string TotalDeEventos => "Total de eventos";
    public string Dica => "Los eventos más recientes aparecen arriba";
}
