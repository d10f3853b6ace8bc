using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using cn.bmob.io;

/// <summary>
/// Signs the device in and keeps the user's data: progress, coins and the learning record of
/// every house. Everything is kept on the device through PlayerPrefs.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager instance = null;

    // The signed-in user's object id (also the invitation code the share pages read).
    private const string ObjectIdKey = "ObjectId";
    // The user's columns as MWUser writes them, JSON.
    private const string UserKey = "MWUser";
    // The Account, JSON.
    private const string AccountKey = "Account";

    public bool hasLogin = false;

    public Account data;

    private MWUser _user;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        registerJsonTypes();
        login();
    }

    /// <summary>
    /// Signs in the user stored on this device, or signs the device up as a new user (device id
    /// as user name) with a new Account.
    /// </summary>
    private void login()
    {
        string objectId = PlayerPrefs.GetString(ObjectIdKey, "");
        string userJson = PlayerPrefs.GetString(UserKey, "");
        if (string.IsNullOrEmpty(objectId) || string.IsNullOrEmpty(userJson))
        {
            signUp();
        }
        else
        {
            _user = new MWUser();
            _user.readFields(new BmobInput(JsonMapper.ToObject<Dictionary<string, object>>(userJson)));
            string accountJson = PlayerPrefs.GetString(AccountKey, "");
            data = string.IsNullOrEmpty(accountJson) ? new Account() : JsonMapper.ToObject<Account>(accountJson);
        }
        hasLogin = true;
        MWDebug.Log("Logged in: " + PlayerPrefs.GetString(ObjectIdKey, ""));
    }

    private void signUp()
    {
        string deviceId = GlobalSetting.deviceId();
        string objectId = newObjectId();
        Dictionary<string, object> fields = new Dictionary<string, object>();
        fields["objectId"] = objectId;
        fields["username"] = deviceId;
        fields["AccountTableObjectId"] = newObjectId();
        fields["DeviceId"] = deviceId;
        _user = new MWUser();
        _user.readFields(new BmobInput(fields));

        data = new Account();

        BmobOutput output = new BmobOutput();
        _user.write(output, true);
        PlayerPrefs.SetString(UserKey, JsonMapper.ToJson(output.getData()));
        PlayerPrefs.SetString(ObjectIdKey, objectId);
        updateUserData();
    }

    // A 10-character id, like the ids of the cloud tables.
    private static string newObjectId()
    {
        return Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    private static void registerJsonTypes()
    {
        JsonMapper.RegisterImporter<int, BmobInt>(v => v);
        JsonMapper.RegisterExporter<BmobInt>((v, writer) => writer.Write(v.Get()));
    }

    /// <summary>
    /// Saves the user's data.
    /// </summary>
    public void updateUserData()
    {
        PlayerPrefs.SetString(AccountKey, JsonMapper.ToJson(data));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Counts this login and stamps its time.
    /// </summary>
    public void Find_Update_Login()
    {
        data.loginCount++;
        data.lastLoginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        updateUserData();
    }

    public void Quit()
    {
        updateUserData();
        Application.Quit();
    }

    public void earnCoin(int coin)
    {
        data.coin = data.coin.Get() + coin;
        updateUserData();
    }

    public void consumeCoin(int coin)
    {
        data.coin = data.coin.Get() - coin;
        updateUserData();
    }

    /// <summary>
    /// Raises the highest unlocked letter house to level (never lowers it).
    /// </summary>
    public void unlockLetterHouse(int level)
    {
        if (level > data.unlockedLetterHouse.Get())
        {
            data.unlockedLetterHouse = level;
            updateUserData();
        }
    }

    /// <summary>
    /// Raises the highest unlocked spell house to level (never lowers it).
    /// </summary>
    public void unlockSpellHouse(int level)
    {
        if (level > data.unlockedSpellHouse.Get())
        {
            data.unlockedSpellHouse = level;
            updateUserData();
        }
    }

    /// <summary>
    /// The RecordType mask of the activities finished in that letter house (127 = all seven).
    /// </summary>
    public int letterLearningRecord(int level)
    {
        return recordOf(data.letterHouseRecord, level);
    }

    /// <summary>
    /// The RecordType mask of the activities finished in that spell house (137 = all three).
    /// </summary>
    public int spellLearningRecord(int level)
    {
        return recordOf(data.spellHouseRecord, level);
    }

    /// <summary>
    /// True while the activity is not yet recorded for that letter house.
    /// </summary>
    public bool canRecordLetterHouse(int level, RecordType type)
    {
        return (letterLearningRecord(level) & (int)type) == 0;
    }

    public bool canRecordSpellHouse(int level, RecordType type)
    {
        return (spellLearningRecord(level) & (int)type) == 0;
    }

    public void setLetterHouseLevelValue(int level, RecordType type)
    {
        data.letterHouseRecord[level.ToString()] = letterLearningRecord(level) | (int)type;
        updateUserData();
    }

    public void setSpellHouseLevelValue(int level, RecordType type)
    {
        data.spellHouseRecord[level.ToString()] = spellLearningRecord(level) | (int)type;
        updateUserData();
    }

    private static int recordOf(Dictionary<string, int> records, int level)
    {
        int value;
        return records.TryGetValue(level.ToString(), out value) ? value : 0;
    }
}
