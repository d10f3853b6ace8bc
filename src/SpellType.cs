/// <summary>
/// Four modes pairing word, sound and image, with explicit values 0 to 3.
/// </summary>
public enum SpellType
{
    WordAndImage = 0,
    SoundAndImage = 1,
    Sound = 2,
    Image = 3,
}
