/// <summary>
/// Eleven kinds numbered 0 to 10 by declaration order, so reordering changes values.
/// </summary>
public enum TestType
{
    ClickLetter,
    DragLetter,
    DragImage,
    FindDoor,
    SpellCard,
    Title_ClickLetter,
    Title_ClickWordShowModelImage,
    Title_AR_WordAndImage,
    Title_AR_SoundAndImage,
    Title_AR_Sound,
    Title_AR_Image,
}
