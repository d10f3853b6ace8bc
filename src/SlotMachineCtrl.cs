/*
 * OnSpinClick clears the last result and spins the reels. Each reel then reports its letter and
 * index through OnSlotMachineStop. When the third report arrives, the letters are joined in reel
 * order, checked with WordSpwan, and shown together with the matching panel and sound. _spinning
 * blocks a new spin until that third report.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The slot-machine game: the spin button spins the machine; when every reel has stopped, the
/// three centre letters are checked with WordSpwan and the result is shown and sounded.
/// </summary>
public class SlotMachineCtrl : MonoBehaviour
{
    public static SlotMachineCtrl instance = null;

    public SlotMachine slotMachine;
    public Button spinButton;
    public Text wordText;
    public GameObject successObj;
    public GameObject failObj;

    private const int LineCount = 3;
    /// <summary>
    /// One slot per reel, filled by reel index, so the word reads in reel order whichever reel
    /// stops first; lineIndex must be 0 to 2.
    /// </summary>
    private string[] _letters = new string[LineCount];
    private int _stoppedCount = 0;
    /// <summary>
    /// True from a spin click until the third stop; a click in between is ignored.
    /// </summary>
    private bool _spinning = false;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        spinButton.onClick.AddListener(OnSpinClick);
        successObj.SetActive(false);
        failObj.SetActive(false);
    }

    public void OnSpinClick()
    {
        if (_spinning)
        {
            return;
        }
        _spinning = true;
        _stoppedCount = 0;
        for (int i = 0; i < LineCount; i++)
        {
            _letters[i] = string.Empty;
        }
        wordText.text = string.Empty;
        successObj.SetActive(false);
        failObj.SetActive(false);
        slotMachine.spin();
    }

    public void OnSlotMachineStop(string letter, int lineIndex)
    {
        _letters[lineIndex] = letter;
        _stoppedCount++;
        // Every stop before the third returns here. If reels stop in the order 2, 0, 1, the stop
        // of reel 1 goes on, and "c", "a", "t" make "cat".
        if (_stoppedCount < LineCount)
        {
            return;
        }
        // Cleared before the check, so the button works again as soon as the result is known.
        _spinning = false;

        string word = string.Concat(_letters);
        bool isWord = WordSpwan.instance.isWord(word);
        wordText.text = word;
        successObj.SetActive(isWord);
        failObj.SetActive(!isWord);

        // The clip follows the same isWord result that chose the shown panel.
        AudioClip clip = isWord ? SoundList.instance.CorrectAnswerClip() : SoundList.instance.WrongAnswerClip();
        AudioController.instance.PlaySound(clip, 1f);
    }
}
