/*
 * Two serial read kinds, Handshake and Quadro, with the explicit values 1 and 2.
 */
namespace CrossCutting.Settings
{
    public enum TipoDeLeituraSerial
    {
        Handshake = 0x01,
        Quadro = 0x02
    }
}
