/// <summary>
/// What the song player does when a song ends. SongLoopControl stores the value as an int
/// and indexes its button sprites with it, so the order is fixed.
/// </summary>
public enum SongLoopType
{
    Loop = 0,
    Single = 1,
    Random = 2,
}
