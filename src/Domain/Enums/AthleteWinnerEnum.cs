/*
 * Athlete side of an event or result; None is zero and so is the default value.
 */
namespace Domain.Enums
{
    public enum AthleteWinnerEnum
    {
        None,
        Blue,
        Red
    }
}
