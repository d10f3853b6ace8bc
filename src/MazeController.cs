/*
 * Call initMaze with a maze object before any tap. It collects every child of the maze's Letters
 * object, shows the selected letter on each in grey, and gives each child a Button listener. Each
 * tap passes three guards and then colours one child. The tap that lights the last child sets
 * _complete, records and pays through _getCoin, and asks WP422Manager for the dance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Letter maze: every child of the maze's "Letters" object shows the selected letter. Tapping one
/// lights it; once all are lit, the maze of this letter house is recorded, its coins are paid and
/// the dancing letter is shown.
/// </summary>
public class MazeController : MonoBehaviour
{
    private static readonly Color UnlitColor = Color.gray;

    /// <summary>
    /// Every child found by the last initMaze; its count is the number of lit letters that
    /// completes the maze.
    /// </summary>
    private List<GameObject> _letters = new List<GameObject>();
    /// <summary>
    /// Letters already lit; the Contains check on it makes a second tap on the same child do
    /// nothing.
    /// </summary>
    private List<GameObject> _litLetters = new List<GameObject>();
    /// <summary>
    /// Once set, every tap is ignored until initMaze clears it, so the coins of one maze are paid
    /// at most once per initMaze.
    /// </summary>
    private bool _complete;

    public void initMaze(GameObject maze)
    {
        // Resetting here lets the same controller be reused for a new maze.
        _letters.Clear();
        _litLetters.Clear();
        _complete = false;

        Transform lettersParent = maze.transform.Find("Letters");
        if (lettersParent == null)
        {
            Debug.LogError("Maze " + maze.name + " has no Letters");
            return;
        }

        string letter = MainLoader.selectedLetter;
        foreach (Transform child in lettersParent)
        {
            GameObject letterObj = child.gameObject;
            _letters.Add(letterObj);

            // The true argument includes inactive children, so a Text under a hidden child also
            // gets the letter and the grey.
            Text text = letterObj.GetComponentInChildren<Text>(true);
            if (text != null)
            {
                text.text = letter;
                text.color = UnlitColor;
            }

            // A child without a Button gets one, so every collected child can be tapped.
            Button button = letterObj.GetComponent<Button>();
            if (button == null)
            {
                button = letterObj.AddComponent<Button>();
            }
            // letterObj is declared inside the loop, so each listener captures its own child.
            button.onClick.AddListener(() => onLetterClick(letterObj));
        }
    }

    void onLetterClick(GameObject letterObj)
    {
        // A tap is dropped after completion, while WP422Manager.instance.canClickLetter is false,
        // or when the child is already lit.
        if (_complete || !WP422Manager.instance.canClickLetter || _litLetters.Contains(letterObj))
        {
            return;
        }

        _litLetters.Add(letterObj);
        Text text = letterObj.GetComponentInChildren<Text>(true);
        if (text != null)
        {
            text.color = _letterColor(MainLoader.selectedLetter);
        }

        // Completion compares counts: with 5 children, the fifth different child tapped makes 5 ==
        // 5.
        if (_litLetters.Count == _letters.Count)
        {
            _complete = true;
            _getCoin();
            WP422Manager.instance.showTpr();
        }
    }

    /// <summary>
    /// Vowels red, consonants blue.
    /// </summary>
    Color _letterColor(string letter)
    {
        // Contains looks for a substring, so for a single letter this is a vowel test: "e" becomes
        // "E" and is found, giving red, while "B" gives blue.
        if ("AEIOU".Contains(letter.ToUpper()))
        {
            return Color.red;
        }
        return Color.blue;
    }

    void _getCoin()
    {
        // Letter-house levels are 1-based: the letter's position plus one.
        int level = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;

        // Nothing is recorded or paid unless DataManager allows recording LoseWayLetter for this
        // level; "C" gives index 2 and level 3, and a letter outside A to Z gives level 0.
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LoseWayLetter))
        {
            DataManager.instance.setLetterHouseLevelValue(level, RecordType.LoseWayLetter);

            // When no config is found, the record set just above stays, but no coins are earned
            // and only the error is logged.
            LetterHouseCoinConfig config = CoinManager.instance.letterHouseConfig(level);
            if (config != null)
            {
                DataManager.instance.earnCoin(config.lose_way_letter);
            }
            else
            {
                Debug.LogError("字母迷宫,没有获取到金币配置信息" + MainLoader.selectedLetter);
            }
        }
    }
}
