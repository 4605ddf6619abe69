/*
 * Strike kinds valued 1 to 6, with GamJeom kept apart at 99.
 */
namespace Domain.Enums
{
    public enum HitEnum
    {
        Hit = 1,
        Punch = 2,
        Body = 3,
        BodyTech = 4,
        Head = 5,
        HeadTech = 6,
        GamJeom = 99
    }
}
