using System.Collections.Generic;
using cn.bmob.io;

/// <summary>
/// The user's data: profile, activation, progress, coins, learning records and logins. The
/// initial values are those of a new user.
/// </summary>
public class Account
{
    public string userName;
    // "Male" or "Female"; empty until the profile is filled in.
    public string sex;
    // Both set once the app is activated.
    public string activateCode;
    public string activationInfo;

    // Highest unlocked house: letter houses 1..26, 27 = the letter test; spell houses 1..26,
    // 27 = the spell test, 28 = CVC.
    public BmobInt unlockedLetterHouse = 1;
    public BmobInt unlockedSpellHouse = 1;
    public BmobInt coin = 0;

    // RecordType masks of the finished activities, keyed by house level.
    public Dictionary<string, int> letterHouseRecord = new Dictionary<string, int>();
    public Dictionary<string, int> spellHouseRecord = new Dictionary<string, int>();

    public int loginCount;
    // Local time of the last login, "yyyy-MM-dd HH:mm:ss".
    public string lastLoginTime;
}
