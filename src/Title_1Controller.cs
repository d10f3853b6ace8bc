/*
 * A picture test that picks a random letter, shows the picture of one of its first three words,
 * and lists the letter's words on text buttons with that letter highlighted by a rich-text color
 * tag. Clicking the text whose name equals the target word shows its Correct mark, disables the
 * buttons and plays the correct sound. After the sound ends, it reports completion through the
 * inherited delegate. Any other text plays the wrong-answer sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Title_1Controller : TestCompleteEvent
{


    public Text[] wordText;
    public Image mainWordSprite;
    string currentLetterN;
    List<string> currentWordcontainer = new List<string>();
    string colorCurrent;
    private bool isPossibleClick = true;
    Button[] buttons;
    int targetIndex;


    List<string> currentLetter = new List<string>();



    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {
        // The target is 0, 1 or 2, so getWordsOfLetter must return at least three words, and at
        // least as many as there are wordText entries.
        targetIndex = Random.Range(0, 3);
        currentLetterN = MWDefine.arrLetters[UnityEngine.Random.Range(0, MWDefine.arrLetters.Length)];
        setColor();
        currentWordcontainer = MWDefine.getWordsOfLetter(currentLetterN);
        mainWordSprite.sprite = MWTool.getWordModelSprite(currentWordcontainer[targetIndex]);
        // The Correct mark uses buttons[targetIndex], so the child order of the buttons has to
        // match the wordText order.
        buttons = GetComponentsInChildren<Button>();
        setWordText();
        setButtons();

    }

    void setColor()
    {
        // Vowels get one color tag and every other letter the other; the match is on the uppercase
        // letter, while setWordText compares its lowercase form.
        switch (currentLetterN)
        {
            case "A":
            case "E":
            case "I":
            case "O":
            case "U":
                colorCurrent = "<color=#FF0000>";
                break;
            default:
                colorCurrent = "<color=#0000FF>"; break;
        }
    }

    public void OnButtonClick(Text textName)
    {
        //执行操作
        Debug.Log("点击了正确的单词：" + textName);
        StartCoroutine(setWordSprite(textName));

    }

    void setButtons()
    {
        foreach (Button btn in buttons)
        {
            btn.enabled = isPossibleClick;
        }
    }
    IEnumerator setWordSprite(Text textName)
    {
        // Matching is by GameObject name, which setWordText set to the plain word.
        if (textName.name == currentWordcontainer[targetIndex])
        {
            // isPossibleClick blocks a second correct click from reporting again while the sound
            // plays.
            if (isPossibleClick)
            {
                isPossibleClick = false;
                buttons[targetIndex].gameObject.transform.Find("Correct").gameObject.SetActive(true);
                setButtons();
                AudioClip newClip = SoundList.instance.CorrectAnswerClip();

                AudioController.instance.PlaySound(newClip, 1);

                yield return new WaitForSeconds(newClip.length);

                isPossibleClick = false;
                setButtons();
                // Completion is reported only after the clip's length, and the delegate is then
                // cleared so a later call cannot reach TestManager again.
                onTestComplete(testType);
                onTestComplete = null;
            }
        }
        else {
            AudioClip newClip = SoundList.instance.WrongAnswerClip();

            AudioController.instance.PlaySound(newClip, 1);
        }

    }
    void setWordText()
    {
        for (int i = 0; i < wordText.Length; i++)
        {
            //取出字符串
            string currentWord = currentWordcontainer[i];
            //清除列表
            currentLetter.Clear();
            currentLetter = new List<string>();

            //取出字母并添加到对应的字符串数组中
            for (int j = 0; j < currentWord.Length; j++)
            {
                // Splits the word into one-character strings. For example, with letter "A" and
                // word "apple", the first character becomes tag + "a" + "</color>" and "pple"
                // stays plain.
                currentLetter.Add(currentWord.Substring(j, 1));
            }
            //将字母拼接到数组中对应位置上，文本框名字与替换word一致
            wordText[i].name = currentWord;
            // Reset to null so the rebuild starts empty; in C#, concatenating a string onto null
            // gives just that string.
            currentWord = null;
            foreach (string JudgeLetter in currentLetter)
            {
                if (JudgeLetter == currentLetterN.ToLower())
                {
                    currentWord += colorCurrent + JudgeLetter + "</color>";
                }
                else
                {
                    currentWord += JudgeLetter;
                }
            }
            wordText[i].text = currentWord;
            wordText[i].gameObject.SetActive(true);
        }
    }

}
