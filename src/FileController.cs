using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Chinese meanings of the app's words, read once from the shipped word list.
/// </summary>
public static class FileController
{
    private const string WordListPath = "Config/WordChinese";

    private static Dictionary<string, string> _chinese;

    /// <summary>
    /// The Chinese meaning of a word; the word itself when it has none.
    /// </summary>
    public static string getChanise(string word)
    {
        if (_chinese == null)
        {
            loadWordList();
        }
        string meaning;
        if (word != null && _chinese.TryGetValue(word, out meaning))
        {
            return meaning;
        }
        return word;
    }

    private static void loadWordList()
    {
        TextAsset asset = Resources.Load<TextAsset>(WordListPath);
        if (asset == null)
        {
            MWDebug.LogWarning("Word list not found: " + WordListPath);
            _chinese = new Dictionary<string, string>();
            return;
        }
        _chinese = JsonMapper.ToObject<Dictionary<string, string>>(asset.text);
    }
}
