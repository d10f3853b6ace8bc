/// <summary>
/// Coins of one spell house: the price to unlock it and the reward of each activity.
/// </summary>
public class SpellHouseCoinConfig
{
    public int unlock;
    public int learn_letter;
    public int learn_word;
    public int spell_word;
}
