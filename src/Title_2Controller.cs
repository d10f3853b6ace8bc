/*
 * A reverse picture test: it shows one word of a random letter as highlighted text on a tinted
 * card, plus three picture cards named after that letter's first three words. Clicking the card
 * whose name equals the target word shows its Correct mark, disables the buttons and plays the
 * correct sound. Completion is reported at once; any other card plays the wrong-answer sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Title_2Controller : TestCompleteEvent
{

    public GameObject mainWordObj;
    public GameObject[] TitleCard;
    string currentLetter;
    string colorCurrent;
    /// <summary>
    /// Three card tints indexed by targetIndex (0 to 2), so each target position always gets the
    /// same tint.
    /// </summary>
    Color[] colorNew = {new Color(245 / 255f, 240 / 255f, 184 / 255f),
	    new Color(252 / 255f, 237 / 255f, 244 / 255f),
	    new Color(232 / 255f, 245 / 255f, 253 / 255f)};
    private bool isPossibleClick = true;
    List<string> currentWordcontainer = new List<string>();
    Image mainImage;
    Text mainText;
    Button[] buttons;
    int targetIndex;
    // Use this for initialization
    void Start()

    {
        // The target is 0, 1 or 2, so the letter's word list needs at least three words.
        targetIndex = Random.Range(0, 3);
        mainText = mainWordObj.transform.Find("Text").GetComponent<Text>();
        mainImage = mainWordObj.GetComponent<Image>();
        currentLetter = MWDefine.arrLetters[Random.Range(0, MWDefine.arrLetters.Length)];
        currentWordcontainer = MWDefine.getWordsOfLetter(currentLetter);
        // The Correct mark uses buttons[targetIndex], so the child order of the buttons has to
        // match the TitleCard order.
        buttons = GetComponentsInChildren<Button>();
        setColor();
        setTextLetter();
        setTitleCard();
        setButtons();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void setButtons()
    {
        foreach (Button btn in buttons)
        {
            btn.enabled = isPossibleClick;
        }
    }
    void setTextLetter()
    {
        // Highlights the letter in the same way as the picture test. For example, letter "B" and
        // word "bus" give the tag + "b" + "</color>" + "us".
        string thisWord = currentWordcontainer[targetIndex];
        List<string> WordLetter = new List<string>();
        for (int i = 0; i < thisWord.Length; i++)
        {
            WordLetter.Add(thisWord.Substring(i, 1));
        }
        thisWord = null;
        foreach (string JudgeLetter in WordLetter)
        {
            if (JudgeLetter == currentLetter.ToLower())
            {
                thisWord += colorCurrent + JudgeLetter + "</color>";
            }
            else
            {
                thisWord += JudgeLetter;
            }
        }
        mainText.text = thisWord;
        mainImage.color = colorNew[targetIndex];

    }

    void setColor()
    {
        switch (currentLetter)
        {
            case "A":
            case "E":
            case "I":
            case "O":
            case "U":
                colorCurrent = "<color=#FF0000>";
                break;
            default:
                colorCurrent = "<color=#0000FF>";
                break;
        }
    }
    void setThareText()
    {

    }

    public void OnButtonClick(GameObject currentObj)
    {
        StartCoroutine(setMainTextAndColor(currentObj));
    }


    IEnumerator setMainTextAndColor(GameObject currentObj)
    {
        if (currentObj.name == currentWordcontainer[targetIndex])
        {
            if (isPossibleClick)
            {
                buttons[targetIndex].gameObject.transform.Find("Correct").gameObject.SetActive(true);

                isPossibleClick = false;
                setButtons();
                AudioClip newClip = SoundList.instance.CorrectAnswerClip();

                AudioController.instance.PlaySound(newClip, 1);

                // Completion is reported before the sound finishes, and the delegate is
                // null-checked and then cleared so it fires only once.
                if (onTestComplete != null)
                {
                    onTestComplete(testType);

                    onTestComplete = null;
                }


                yield return new WaitForSeconds(newClip.length);
            }
        }
        else
        {
            AudioClip newClip = SoundList.instance.WrongAnswerClip();

            AudioController.instance.PlaySound(newClip, 1);
        }
    }


    void setTitleCard()
    {
        // Exactly three cards are filled, so TitleCard needs three entries.
        for (int i = 0; i < 3; i++)
        {
            TitleCard[i].GetComponent<Image>().sprite = MWTool.getWordModelSprite(currentWordcontainer[i]);
            // The card names let setMainTextAndColor compare a click against the target word by
            // name.
            TitleCard[i].name = currentWordcontainer[i];
        }
    }
}
