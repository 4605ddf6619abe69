/*
 * Holds the Portuguese text for the fight log through ILabelsLogDaLuta: column headers, strike
 * kinds, athlete colours, input sources and event names. Each is a getter that returns a constant
 * literal, so nothing is computed or cached and every instance yields identical text.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese;

public class LabelsLogDaLutaPortuguese : ILabelsLogDaLuta
{
    public string ColunaHora => "Hora";
    public string ColunaRound => "Round";
    public string ColunaTempo => "Tempo";
    public string ColunaGolpe => "Golpe";
    public string ColunaAtleta => "Atleta";
    public string ColunaOrigem => "Origem";
    public string ColunaEvento => "Evento";
    public string ColunaPontos => "Pontos";
    public string ColunaPlacar => "Placar";

    /// <summary>
    /// GolpeSemPonto returns the same word as ColunaGolpe. They are separate members, so changing
    /// one leaves the other as it is.
    /// </summary>
    public string GolpeSemPonto => "Golpe";
    public string GolpeSoco => "Soco";
    public string GolpeTronco => "Tronco";
    public string GolpeTroncoComGiro => "Tronco com giro";
    public string GolpeCabeca => "Cabeça";
    public string GolpeCabecaComGiro => "Cabeça com giro";
    public string GolpeGamJeom => "Gam-jeom";

    public string AtletaAzul => "Azul";
    public string AtletaVermelho => "Vermelho";

    /// <summary>
    /// Source names pair body and head with each colour, then list three judges. The head entries
    /// use the feminine form "vermelha", while OrigemTroncoVermelho uses "vermelho".
    /// </summary>
    public string OrigemTroncoAzul => "Tronco azul";
    public string OrigemTroncoVermelho => "Tronco vermelho";
    public string OrigemCabecaAzul => "Cabeça azul";
    public string OrigemCabecaVermelha => "Cabeça vermelha";
    public string OrigemJuiz1 => "Juiz 1";
    public string OrigemJuiz2 => "Juiz 2";
    public string OrigemJuiz3 => "Juiz 3";

    /// <summary>
    /// Event names are plain phrases with no format slots, so they can be shown without formatting.
    /// </summary>
    public string EventoRoundIniciado => "Round iniciado";
    public string EventoRoundPausado => "Round pausado";
    public string EventoRoundRetomado => "Round retomado";
    public string EventoKyeShi => "Kye-shi";
    public string EventoDescanso => "Descanso";
    public string EventoJoystick => "Joystick";
    public string EventoSensor => "Sensor";
    public string EventoPontoNaMesa => "Ponto na mesa";
    public string EventoCorrecaoNaMesa => "Correção na mesa";
    public string EventoHardwareDesconectado => "Hardware desconectado";
    public string EventoFimDeRound => "Fim de round";
    public string EventoFimDeLuta => "Fim de luta";
    public string EventoVencedorDoRound => "Vencedor do round";
    public string EventoVencedorDaLuta => "Vencedor da luta";
}
