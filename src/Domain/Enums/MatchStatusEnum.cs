/*
 * Match states; NotInitialized is zero, so it is the default value.
 */
namespace Domain.Enums
{
    public enum MatchStatusEnum
    {
        NotInitialized = 0,
        RestTime = 1,
        Paused = 2,
        Running = 3,
        KyeShiTime = 4,
        Finished = 5,
        ReadyToStart = 6
    }
}
