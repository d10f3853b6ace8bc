using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The letter and word tables of the app.
/// </summary>
public static class MWDefine
{
    /// <summary>
    /// Set while a house test is being shown; entering a house map clears it.
    /// </summary>
    public static bool isTestshow = false;

    public static string[] arrLetters = new string[]
    {
        "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M",
        "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z"
    };

    /// <summary>
    /// The letters in spell-house order: index = spell-house level - 1.
    /// </summary>
    public static string[] arrSpellHouseLetter = new string[]
    {
        "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M",
        "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z"
    };

    /// <summary>
    /// The word of each letter's house, in letter order.
    /// </summary>
    public static string[] arrWords = new string[]
    {
        "apple", "broccoli", "carrot", "durian", "eggplant", "fig", "grape", "haw", "igloo",
        "jujube", "kiwi", "lemon", "mango", "nectarine", "orange", "pineapple", "quail",
        "rambutan", "strawberry", "tomato", "ugly fruit", "van", "watermelon", "x-ray", "yam",
        "zucchini"
    };

    // House words that are also card words of their letter; the house models and targets carry
    // an "Ex" suffix to keep the two apart. Declared before arrWordsEx, whose initializer uses it.
    private static readonly string[] _exWords = new string[] { "fig", "quail", "van", "yam" };

    /// <summary>
    /// arrWords by their model and image-target names (see wordEx).
    /// </summary>
    public static string[] arrWordsEx = Array.ConvertAll(arrWords, wordEx);

    private static readonly string[] _vowels = new string[] { "A", "E", "I", "O", "U" };

    private static readonly string[][] _letterWords = new string[][]
    {
        new string[] { "pan", "sad", "ham" },
        new string[] { "bug", "bed", "bag" },
        new string[] { "cat", "cup", "cap" },
        new string[] { "dog", "dig", "dot" },
        new string[] { "pen", "net", "pet" },
        new string[] { "fin", "fig", "fit" },
        new string[] { "gum", "got", "gap" },
        new string[] { "hat", "hen", "hop" },
        new string[] { "pig", "bin", "lip" },
        new string[] { "jam", "jet", "jug" },
        new string[] { "kid", "kit", "keg" },
        new string[] { "leg", "lid", "log" },
        new string[] { "map", "mop", "mud" },
        new string[] { "nut", "nap", "nod" },
        new string[] { "pot", "top", "cot" },
        new string[] { "pin", "pod", "peg" },
        new string[] { "queen", "quail", "quit" },
        new string[] { "red", "rat", "run" },
        new string[] { "sad", "sun", "sit" },
        new string[] { "ten", "tap", "tub" },
        new string[] { "bus", "hug", "rug" },
        new string[] { "van", "vet", "vat" },
        new string[] { "web", "wet", "wig" },
        new string[] { "fox", "box", "six" },
        new string[] { "yam", "yes", "yak" },
        new string[] { "zip", "zag", "zap" }
    };

    /// <summary>
    /// The words taught for an upper-case letter (a new list each call); empty for anything else.
    /// </summary>
    public static List<string> getWordsOfLetter(string letter)
    {
        int index = Array.IndexOf(arrLetters, letter);
        if (index < 0)
        {
            return new List<string>();
        }
        return new List<string>(_letterWords[index]);
    }

    /// <summary>
    /// Every letter, A to Z, with its words.
    /// </summary>
    public static Dictionary<string, List<string>> getAllWords()
    {
        Dictionary<string, List<string>> words = new Dictionary<string, List<string>>();
        for (int i = 0; i < arrLetters.Length; i++)
        {
            words[arrLetters[i]] = new List<string>(_letterWords[i]);
        }
        return words;
    }

    public static int indexOfSpellLHouseLetter(string letter)
    {
        return Array.IndexOf(arrSpellHouseLetter, letter);
    }

    public static bool isFruitWord(string word)
    {
        return Array.IndexOf(arrWords, word) >= 0;
    }

    /// <summary>
    /// The model and image-target name of a word: fig, quail, van and yam get "Ex", every other
    /// name is kept.
    /// </summary>
    public static string wordEx(string word)
    {
        if (Array.IndexOf(_exWords, word) >= 0)
        {
            return word + "Ex";
        }
        return word;
    }

    /// <summary>
    /// Vowels are red, consonants blue.
    /// </summary>
    public static Color getLetterColor(string letter)
    {
        return isVowel(letter) ? Color.red : Color.blue;
    }

    /// <summary>
    /// getLetterColor as "RRGGBB", for rich-text colour tags.
    /// </summary>
    public static string getLetterColorHex(string letter)
    {
        return isVowel(letter) ? "FF0000" : "0000FF";
    }

    private static bool isVowel(string letter)
    {
        return letter != null && Array.IndexOf(_vowels, letter.ToUpper()) >= 0;
    }
}
