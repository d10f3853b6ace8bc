using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The coin table of the houses, read from the shipped config. The test houses (27, 28) have no
/// entry, so their lookups give null.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public static CoinManager instance = null;

    private const string ConfigPath = "Config/CoinConfig";

    private Dictionary<int, LetterHouseCoinConfig> _letterHouse = new Dictionary<int, LetterHouseCoinConfig>();
    private Dictionary<int, SpellHouseCoinConfig> _spellHouse = new Dictionary<int, SpellHouseCoinConfig>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        loadConfig();
    }

    public LetterHouseCoinConfig letterHouseConfig(int level)
    {
        LetterHouseCoinConfig config;
        return _letterHouse.TryGetValue(level, out config) ? config : null;
    }

    public SpellHouseCoinConfig spellHouseConfig(int level)
    {
        SpellHouseCoinConfig config;
        return _spellHouse.TryGetValue(level, out config) ? config : null;
    }

    /// <summary>
    /// The file holds "letterHouse" and "spellHouse", each an object keyed by house level.
    /// </summary>
    private void loadConfig()
    {
        _letterHouse.Clear();
        _spellHouse.Clear();
        TextAsset asset = Resources.Load<TextAsset>(ConfigPath);
        if (asset == null)
        {
            MWDebug.LogWarning("Coin config not found: " + ConfigPath);
            return;
        }

        JsonData root = JsonMapper.ToObject(asset.text);
        JsonData letters = root["letterHouse"];
        foreach (string key in letters.Keys)
        {
            _letterHouse[int.Parse(key)] = JsonMapper.ToObject<LetterHouseCoinConfig>(letters[key].ToJson());
        }
        JsonData spells = root["spellHouse"];
        foreach (string key in spells.Keys)
        {
            _spellHouse[int.Parse(key)] = JsonMapper.ToObject<SpellHouseCoinConfig>(spells[key].ToJson());
        }
    }
}
