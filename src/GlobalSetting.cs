using UnityEngine;
using LitJson;
using cn.bmob.io;

/// <summary>
/// App-wide settings: the switches of the shipped config, the device id and the number of
/// letters that are free before a purchase.
/// </summary>
public class GlobalSetting : MonoBehaviour
{
    public static GlobalSetting instance = null;

    /// <summary>
    /// Houses up to this level are free; a house beyond it opens only once it is unlocked by
    /// activation.
    /// </summary>
    public static int freeLetter = 5;

    private const string ConfigPath = "Config/GlobalSetting";

    private GlobalConfig _config;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        loadConfig();
    }

    public static string deviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public GlobalConfig getConfig()
    {
        if (_config == null)
        {
            loadConfig();
        }
        return _config;
    }

    /// <summary>
    /// Reads the shipped config; the defaults of GlobalConfig stand when the file is absent.
    /// </summary>
    private void loadConfig()
    {
        JsonMapper.RegisterImporter<int, BmobInt>(v => v);
        TextAsset asset = Resources.Load<TextAsset>(ConfigPath);
        if (asset == null)
        {
            MWDebug.LogWarning("Global config not found: " + ConfigPath);
            _config = new GlobalConfig();
            return;
        }
        _config = JsonMapper.ToObject<GlobalConfig>(asset.text);
    }
}
