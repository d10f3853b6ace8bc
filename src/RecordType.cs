/// <summary>
/// Activities whose completion is recorded per house. Each value is one bit of a level's record
/// mask: a letter house is complete at 127 (the first seven), a spell house at 137
/// (LearnLetter + LearnWord + SpellWord).
/// </summary>
public enum RecordType
{
    LearnLetter = 1,
    LoseWayLetter = 2,
    DanceLetter = 4,
    LearnWord = 8,
    LoseWayWord = 16,
    DanceWord = 32,
    PlayGame = 64,
    SpellWord = 128,
    Test = 256
}
