/*
 * An AR spelling test driven by SpellType. initSpellScene picks a random word of at most three
 * letters, hands its letters to SpellARMgr as image targets and tells Title_ARCard_UI which layout
 * index to use before playing the word. Letter and word detections reported by SpellARMgr are
 * forwarded to Title_ARCard_UI, and word detection starts its audio coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

public class Title_ARCard : TestCompleteEvent
{
    SpellARMgr arMgr;

    public static Title_ARCard instance;

    int WordCounter;
    int LetterCounter;


    private SpellType _spellTypeNew;

    private string currentWord;
    private List<string> _letterList = new List<string>();
    List<string> currentWordContainer = new List<string>();




    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // SpellARMgr must sit on the same object. It is fetched in Awake, so it is ready when
        // initSpellScene runs right after TestModelUICtrl activates the object.
        arMgr = this.gameObject.GetComponent<SpellARMgr>();
    }

    void Start()
    {
        arMgr.OnLetterFound += onLetterFound;

        arMgr.OnWordFound += onWordFound;

        getStartLetterWord();
    }
    public void getStartLetterWord()
    {

    }

    private void initTarget()
    {
        _letterList.Clear();
        _letterList = new List<string>();


        // Picks a random letter's word list, then one of its first three words.
        currentWordContainer = MWDefine.getWordsOfLetter(MWDefine.arrLetters[UnityEngine.Random.Range(0, MWDefine.arrLetters.Length)]);
        currentWord = currentWordContainer[Random.Range(0, 3)];

        // Any word longer than three letters is replaced by "fox", so the target never exceeds
        // three letters.
        if (currentWord.Length > 3)
        {
            currentWord = "fox";
        }




        //保存在当前数组中

        for (int i = 0; i < currentWord.Length; i++)
        {
            _letterList.Add(currentWord.Substring(i, 1));
        }
        Debug.Log("刚生成时单词是：" + currentWord);
        Debug.Log("Title_ArCard initTarget _letterList in:" + _letterList);
        arMgr.setImageTarget(_letterList);
    }

    void onLetterFound(string letter)
    {
        // The index depends on SpellType, in steps of three: WordAndImage 2, SoundAndImage 5,
        // Sound 8, Image 11. An unlisted type leaves 0; setUI uses the same table.
        int wordIndex = 0;
        switch (_spellTypeNew)
        {
            case SpellType.WordAndImage:

                wordIndex = 2;

                break;
            case SpellType.SoundAndImage:

                wordIndex = 5;

                break;
            case SpellType.Sound:

                wordIndex = 8;

                break;
            case SpellType.Image:

                wordIndex = 11;

                break;
        }
        // The index is written before targetFound so the UI uses the right layout for this letter.
        Title_ARCard_UI.instance._wordIndex = wordIndex;
        Title_ARCard_UI.instance.targetFound(currentWord, letter);

        Debug.Log("Tile_AR found letter " + letter);
    }

    void onWordFound(string word)
    {

        // The UI's coroutine is started on this component, so it stops if this object is disabled.
        StartCoroutine(Title_ARCard_UI.instance.AudioLetterSoundAfter(word));
        Debug.Log("Tile_AR found word " + word);
    }
    private void setUI(SpellType type)
    {
        Debug.Log(type);
        switch (type)
        {
            case SpellType.WordAndImage:
                Title_ARCard_UI.instance._wordIndex = 2;

                break;
            case SpellType.SoundAndImage:

                Title_ARCard_UI.instance._wordIndex = 5;

                break;
            case SpellType.Sound:

                Title_ARCard_UI.instance._wordIndex = 8;

                break;
            case SpellType.Image:

                Title_ARCard_UI.instance._wordIndex = 11;
                break;
        }

        Title_ARCard_UI.instance.playAfter(currentWord);
        Debug.Log("在SetUI方法中图片的名字是：" + currentWord);
    }

    /// <summary>
    /// initTarget must run first because setUI plays currentWord.
    /// </summary>
    public void initSpellScene(SpellType type)
    {
        _spellTypeNew = type;
        initTarget();
        setUI(type);
    }
}
