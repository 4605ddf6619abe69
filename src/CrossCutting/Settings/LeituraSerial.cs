using Domain.Enums;

namespace CrossCutting.Settings;

/// <summary>
/// Representa um quadro serial completo no formato valor,dispositivo,bateria.
/// </summary>
public class FrameRecept
{
    /// <summary>
    /// Raw reading as received; the parser applies no range check to it.
    /// </summary>
    public int Value { get; set; }
    /// <summary>
    /// Only values defined in DeviceEnum reach this field, since the parser rejects any other
    /// device number.
    /// </summary>
    public DeviceEnum Device { get; set; }
    /// <summary>
    /// Battery figure as received from the device; the parser applies no range check.
    /// </summary>
    public int Battery { get; set; }
    public string? Obs { get; set; }
}

/// <summary>
/// Resultado de uma leitura serial ja analisada pelo analisador de quadro.
/// O <see cref="Tipo"/> diz se o trecho bruto era um handshake
/// do polling ou um quadro completo no formato <c>value,device,battery</c>.
/// </summary>
public class LeituraSerial
{
    /// <summary>
    /// Informa se o trecho bruto era um handshake do polling ou um quadro no formato valor,dispositivo,bateria.
    /// </summary>
    public TipoDeLeituraSerial Tipo { get; init; }

    /// <summary>
    /// Quadro estruturado, quando <see cref="Tipo"/> for
    /// <see cref="TipoDeLeituraSerial.Quadro"/>; caso contrario nulo.
    /// </summary>
    public FrameRecept? Quadro { get; init; }
}
