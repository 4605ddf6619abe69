/*
 * Provides the Spanish texts for the match log through ILabelsLogDaLuta as constant literals,
 * grouped into column headers, strike kinds, athlete colours, score sources and event names, with
 * each group separated by a blank line.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Spanish;

public class LabelsLogDaLutaSpanish : ILabelsLogDaLuta
{
    public string ColunaHora => "Hora";
    public string ColunaRound => "Round";
    public string ColunaTempo => "Tiempo";
    public string ColunaGolpe => "Golpe";
    public string ColunaAtleta => "Atleta";
    public string ColunaOrigem => "Origen";
    public string ColunaEvento => "Evento";
    public string ColunaPontos => "Puntos";
    public string ColunaPlacar => "Marcador";

    /// <summary>
    /// GolpeSemPonto returns the same text as ColunaGolpe, so a strike without points is shown only
    /// with the generic word.
    /// </summary>
    public string GolpeSemPonto => "Golpe";
    public string GolpeSoco => "Puño";
    public string GolpeTronco => "Tronco";
    public string GolpeTroncoComGiro => "Tronco con giro";
    public string GolpeCabeca => "Cabeza";
    public string GolpeCabecaComGiro => "Cabeza con giro";
    /// <summary>
    /// Written Gam-jeom with a lowercase j here, while the manager labels use Gam-Jeom.
    /// </summary>
    public string GolpeGamJeom => "Gam-jeom";

    public string AtletaAzul => "Azul";
    public string AtletaVermelho => "Rojo";

    /// <summary>
    /// Origin texts join a body part and a colour; the head ones use the feminine roja to agree
    /// with cabeza, and the property names keep their own gendered forms.
    /// </summary>
    public string OrigemTroncoAzul => "Tronco azul";
    public string OrigemTroncoVermelho => "Tronco rojo";
    public string OrigemCabecaAzul => "Cabeza azul";
    public string OrigemCabecaVermelha => "Cabeza roja";
    /// <summary>
    /// Each judge is a separate numbered property from 1 to 3, so another judge would need another
    /// property.
    /// </summary>
    public string OrigemJuiz1 => "Juez 1";
    public string OrigemJuiz2 => "Juez 2";
    public string OrigemJuiz3 => "Juez 3";

    public string EventoRoundIniciado => "Round iniciado";
    public string EventoRoundPausado => "Round pausado";
    public string EventoRoundRetomado => "Round reanudado";
    /// <summary>
    /// Kye-shi keeps the romanized Korean term, as Gam-jeom does, instead of a Spanish translation.
    /// </summary>
    public string EventoKyeShi => "Kye-shi";
    public string EventoDescanso => "Descanso";
    public string EventoJoystick => "Joystick";
    public string EventoSensor => "Sensor";
    public string EventoPontoNaMesa => "Punto en mesa";
    public string EventoCorrecaoNaMesa => "Corrección en mesa";
    public string EventoHardwareDesconectado => "Hardware desconectado";
    public string EventoFimDeRound => "Fin de round";
    public string EventoFimDeLuta => "Fin de combate";
    public string EventoVencedorDoRound => "Ganador del round";
    public string EventoVencedorDaLuta => "Ganador del combate";
}
