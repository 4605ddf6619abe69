/*
 * Seven scoring sources numbered from one: four body and head sensors and three judges.
 */
namespace Domain.Enums
{
    public enum DeviceEnum
    {
        BlueBody = 1,
        RedBody = 2,
        BlueHead = 3,
        RedHead = 4,
        Judge1 = 5,
        Judge2 = 6,
        Judge3 = 7
    }
}
