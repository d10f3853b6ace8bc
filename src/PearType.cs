/// <summary>
/// Pearl colour of a shell pair in WP5.1.1; None means no shell is waiting for its partner.
/// </summary>
public enum PearType
{
    None = 0,
    White = 1,
    Golden = 2,
    Silver = 3,
    Black = 4,
    Blue = 5,
    Pink = 6
}
