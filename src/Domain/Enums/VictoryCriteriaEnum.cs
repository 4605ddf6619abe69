/*
 * Ways a match is won, by points or by rounds, with values starting at one.
 */
namespace Domain.Enums
{
    public enum VictoryCriteriaEnum
    {
        Points = 1,
        Rounds = 2
    }
}
