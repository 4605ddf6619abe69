namespace Domain.Enums
{
    /// <summary>
    /// The five receiver boards; each value is the index of its SerialConnection instance.
    /// </summary>
    public enum NumberBoardEnum
    {
        BoardZero = 0,
        BoardOne = 1,
        BoardTwo = 2,
        BoardThree = 3,
        BoardFour = 4
    }
}
