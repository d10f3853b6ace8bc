/// <summary>
/// Coins of one letter house: the price to unlock it and the reward of each activity.
/// </summary>
public class LetterHouseCoinConfig
{
    public int unlock;
    public int learn_letter;
    public int lose_way_letter;
    public int dance_letter;
    public int learn_word;
    public int lose_way_word;
    public int play_game;
}
