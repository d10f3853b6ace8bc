/// <summary>
/// Layout of the drag-letter quiz: one capital and one small letter, or pairs with distractors.
/// </summary>
public enum DragObjType
{
    SingleLetter = 0,
    MultipleLetter = 1
}
