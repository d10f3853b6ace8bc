using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Helpers shared by the scenes: scene loading, letter indexes, random picks and the loading of
/// pictures and materials.
/// </summary>
public static class MWTool
{
    private static Material _materialGrey;

    public static void loadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static void loadSceneAsync(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName);
    }

    /// <summary>
    /// 0-based index of an upper-case letter in MWDefine.arrLetters ("A" -> 0), -1 if it is none.
    /// </summary>
    public static int indexOfLetter(string letter)
    {
        return Array.IndexOf(MWDefine.arrLetters, letter);
    }

    /// <summary>
    /// One random letter from the range from..to (both included) that is not in exclude; null
    /// when the range has none left.
    /// </summary>
    public static string getRandomLetter(string from, string to, List<string> exclude)
    {
        List<string> letters = new List<string>();
        for (char c = from[0]; c <= to[0]; c++)
        {
            string letter = c.ToString();
            if (exclude == null || !exclude.Contains(letter))
            {
                letters.Add(letter);
            }
        }
        if (letters.Count == 0)
        {
            return null;
        }
        return letters[UnityEngine.Random.Range(0, letters.Count)];
    }

    /// <summary>
    /// count different upper-case letters in random order, none of them exceptLetter; null when
    /// there are not that many.
    /// </summary>
    public static List<string> getRandomLetterts(string exceptLetter, int count)
    {
        List<string> letters = new List<string>(MWDefine.arrLetters);
        letters.Remove(exceptLetter);
        if (count > letters.Count)
        {
            return null;
        }
        shuffle(letters);
        return letters.GetRange(0, count);
    }

    /// <summary>
    /// count different numbers from min (included) to max (excluded) in random order: with
    /// count = max - min, a shuffle of the whole range. null when the range is too small.
    /// </summary>
    public static List<int> getRandomNum(int min, int max, int count)
    {
        List<int> numbers = new List<int>();
        for (int i = min; i < max; i++)
        {
            numbers.Add(i);
        }
        if (count > numbers.Count)
        {
            return null;
        }
        shuffle(numbers);
        return numbers.GetRange(0, count);
    }

    // Fisher-Yates, on Unity's random generator.
    private static void shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static Sprite getImage(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// The picture of a letter's house word.
    /// </summary>
    public static Sprite getWordLogoSprite(string letter)
    {
        return getImage("Sprites/WordLogo/" + letter);
    }

    /// <summary>
    /// The picture of a word.
    /// </summary>
    public static Sprite getWordModelSprite(string word)
    {
        return getImage("Sprites/WordModel/" + word);
    }

    public static Sprite getPearlColorImage(string name)
    {
        return getImage("Sprites/WP5/WP511/" + name);
    }

    /// <summary>
    /// The shared grey material of lessons not yet done, loaded once.
    /// </summary>
    public static Material getMaterialGrey()
    {
        if (_materialGrey == null)
        {
            _materialGrey = Resources.Load<Material>("Materials/Grey");
        }
        return _materialGrey;
    }

    /// <summary>
    /// Puts the object and all its children, active or not, on the named layer.
    /// </summary>
    public static void setLayer(GameObject go, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Percent-encodes spaces and non-ASCII characters (as their UTF-8 bytes); every other ASCII
    /// character, ":/?=&" included, is kept.
    /// </summary>
    public static string UrlEncode(string url)
    {
        if (url == null)
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < url.Length; i++)
        {
            char c = url[i];
            if (c == ' ')
            {
                builder.Append("%20");
            }
            else if (c < 128)
            {
                builder.Append(c);
            }
            else
            {
                int length = char.IsHighSurrogate(c) && i + 1 < url.Length ? 2 : 1;
                foreach (byte b in Encoding.UTF8.GetBytes(url.Substring(i, length)))
                {
                    builder.Append('%').Append(b.ToString("X2"));
                }
                i += length - 1;
            }
        }
        return builder.ToString();
    }
}
