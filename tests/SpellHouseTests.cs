/*
 * Drives the spell-house scenes by building each page's objects in code, activating the page and
 * stepping frames: map WP5, lesson hub WP5.1, shells WP5.1.1, fishing WP5.1.2 and AR spelling
 * WP5.1.3. SpellHouseScenes does the wiring and the probing. Hear steps the player for a span and
 * returns the clips that started, Tap invokes button handlers directly, and Message, Done and
 * Coins read the outcome. The static s_playing map carries the last clip seen on each source from
 * one Hear call to the next. A clip still playing across two calls is therefore reported once. The
 * using static directives expose WP514Controller's test-mode state to the random test scene
 * checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EasyAR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static SpellHouseScenes;
using static WP514Controller;

// The spell-house scenes wired as their Unity scenes wire them, and what they make heard.
static class SpellHouseScenes
{
    /// <summary>
    /// Holds the last clip seen playing on each source, or null when that source was silent. It
    /// lives outside Hear so that consecutive calls share it.
    /// </summary>
    static readonly Dictionary<AudioSource, AudioClip> s_playing = new Dictionary<AudioSource, AudioClip>();

    // Runs the player; the sounds started meanwhile (on the object's own source, then the voice).
    public static List<string> Hear(float seconds, Component also = null)
    {
        var heard = new List<string>();
        // The end is set just under now plus seconds, so float error in Time.time does not add one
        // more frame to the span.
        for (double end = Time.time + seconds - 1e-4; Time.time < end;)
        {
            Player.Frame();
            // The component's own source is checked before the shared voice source, which fixes
            // the order of two clips that start on the same frame. A null `also`, or a component
            // without a source, is filtered out.
            foreach (AudioSource source in new[] { also?.GetComponent<AudioSource>(), AudioController.instance.audioSource }.Where(a => a != null))
            {
                var clip = source.isPlaying ? source.clip : null;
                // A clip is counted when it is playing and differs from the one last seen on that
                // source. The same clip played twice therefore counts twice only if a frame with
                // the source silent lies between.
                if (clip != null && clip != s_playing.GetValueOrDefault(source))
                {
                    heard.Add(clip.name);
                }
                s_playing[source] = clip;
            }
        }
        return heard;
    }

    public static string Message() => NotifyWindow.instance.panel.activeSelf ? NotifyWindow.instance.messageText.text : null;

    public static void Ok() => NotifyWindow.instance.btnOk.onClick.Invoke();

    public static void Tap(Component c) => c.GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Compares only the voice source's assigned clip with the loaded one, not whether it is still
    /// playing.
    /// </summary>
    public static bool Playing(string path) => AudioController.instance.audioSource.clip == Resources.Load<AudioClip>(path);

    /// <summary>
    /// A record counts as done once it can no longer be recorded.
    /// </summary>
    public static bool Done(int house, RecordType type) => !DataManager.instance.canRecordSpellHouse(house, type);

    public static int Coins() => DataManager.instance.data.coin.Get();

    /// <summary>
    /// True when no log line mentions an exception.
    /// </summary>
    public static bool Clean() => !Player.Log.Any(l => l.Contains("Exception"));

    public static string Scene()
    {
        // The frame lets a scene load started by a handler take effect before the last loaded name
        // is read; the result is null when nothing has loaded.
        Player.Frame();
        return Player.LoadedScenes.LastOrDefault();
    }

    public static void Finish(int house, params RecordType[] types)
    {
        foreach (RecordType type in types)
        {
            DataManager.instance.setSpellHouseLevelValue(house, type);
        }
    }

    static Image Img(string name, Transform parent) => Boot.Add<Image>(name, parent);

    static Sprite Sp(string name) => Resources.Load<Sprite>(name);

    static Button Btn(string name, Transform parent, UnityAction tap)
    {
        var button = Boot.NewButton(name, parent);
        button.onClick.AddListener(tap);
        return button;
    }

    /// <summary>
    /// The selected letter is set before the page is created, so a page built for a letter sees it
    /// when Open activates it.
    /// </summary>
    static T Page<T>(string scene, string letter) where T : Component
    {
        MainLoader.selectedLetter = letter;
        return Boot.Root(scene).AddComponent<T>();
    }

    static T Open<T>(T page) where T : Component
    {
        // Activating the page and running one frame lets it do its start-up work before the caller
        // inspects or taps it.
        page.gameObject.SetActive(true);
        Player.Frame();
        return page;
    }

    // WP5: letter buttons named by letter, each with its "Lock"; back, test and CVC.
    public static WP5Controller Map()
    {
        var map = Page<WP5Controller>("WP5", null);
        // Letter buttons sit under Content/Letters; buttonParent and lettersParent name the same
        // object.
        map.buttonParent = Boot.Node("Letters", Boot.Node("Content", map.transform).transform).transform;
        map.lettersParent = map.buttonParent.gameObject;
        for (int i = 0; i < 26; i++)
        {
            // Each letter button is named by its letter and gets a Lock child, which the map shows
            // or hides.
            Boot.Node("Lock", Boot.NewButton(MWDefine.arrSpellHouseLetter[i], map.buttonParent).transform);
        }
        // Back is only assigned here, while Test and CVC are hooked straight to the map's
        // handlers.
        map.btnBack = Boot.NewButton("Back", map.transform);
        Btn("Test", map.transform, map.onTestClick);
        Btn("CVC", map.transform, map.onCvcClick);
        return Open(map);
    }

    /// <summary>
    /// Letter buttons are searched first, then the map's own children such as Test, CVC and Back.
    /// </summary>
    public static void Press(WP5Controller map, string button) => Tap(map.buttonParent.Find(button) ?? map.transform.Find(button));

    // WP5.1: the fruit word, the three lessons with their "Label"s, back.
    public static WP51Controller Hub(string letter)
    {
        var hub = Page<WP51Controller>("WP5.1", letter);
        hub.learnText = Boot.Add<Text>("Word", hub.transform);
        UnityAction[] taps = { hub.OnBtnLearnLetterlick, hub.OnBtnLearnWordClick, hub.OnBtnMagicWordClick, hub.OnBackClick };
        // Four buttons are made so that Back can be tapped, but only the first three images go
        // into buttonsImage. With Word as child 0, Button i is child i + 1.
        hub.buttonsImage = taps.Select((tap, i) => Btn("Button" + i, hub.transform, tap).GetComponent<Image>()).ToArray()[..3];
        Array.ForEach(hub.buttonsImage, b => Img("Label", b.transform));
        return Open(hub);
    }

    // WP5.1.1: twelve shells, their labels (hidden), the pearls "Pearl (i)", the word.
    public static WP511PageManager Shells(string letter)
    {
        var page = Page<WP511PageManager>("WP5.1.1", letter);
        page.conchParent = Boot.Node("Shells", page.transform);
        page.pearlObj = Boot.Node("Pearls", page.transform);
        page.wordImage = Img("Word", page.transform);
        page.letterTextList = new List<Text>();
        for (int i = 0; i < 12; i++)
        {
            // Each shell is a button whose Text child becomes its letter label. Its Pearl child
            // receives the pearl sprite that Pair groups by.
            var shell = Boot.NewButton("Shell" + i, page.conchParent.transform).gameObject.AddComponent<ConchItem>();
            shell.conchImage = shell.GetComponent<Image>();
            shell.letterText = shell.transform.Find("Text").GetComponent<Text>();
            shell.pearl = Img("Pearl", shell.transform);
            shell.closeSprite = Sp("close");
            shell.openSprite = Sp("open");
            // The Pearl (i) slots under Pearls are filled as pairs are found. The labels start
            // hidden, and two are shown per match.
            Img("Pearl (" + i + ")", page.pearlObj.transform);
            page.letterTextList.Add(Boot.Add<Text>("Label" + i, page.transform));
            page.letterTextList[i].gameObject.SetActive(false);
        }
        return Open(page);
    }

    // The two shells of the n-th pearl type.
    public static ConchItem[] Pair(WP511PageManager page, int n)
    {
        // Inactive shells are included because matched shells are hidden and Pair is called again
        // after a match.
        var items = page.conchParent.GetComponentsInChildren<ConchItem>(true);
        // Groups follow the first appearance of each pearl sprite among the shells, so n picks the
        // same pair on each call while the sprites stay the same.
        return items.GroupBy(i => i.pearl.sprite.name).ElementAt(n).ToArray();
    }

    // Finds the six pairs in turn (each hides its shells, shows two labels); what was heard.
    public static List<string> MatchAll(WP511PageManager page)
    {
        var heard = new List<string>();
        for (int n = 0; n < 6; n++)
        {
            // Both shells of pair n are tapped, then 1.6 s lets the match play out. After pair n,
            // 2n + 2 labels are shown, for example six after the third pair (n = 2).
            Pair(page, n).ToList().ForEach(Tap);
            heard.AddRange(Hear(1.6f));
            Assert.All(Pair(page, n), s => Assert.False(s.gameObject.activeSelf));
            Assert.Equal(2 * n + 2, page.letterTextList.Count(t => t.gameObject.activeSelf));
        }
        return heard;
    }

    // WP5.1.2: nine fish, the rod's frames, the caught fish, the flying word, three cards, the pearl.
    public static WP512Contriller Fishing(string letter)
    {
        var page = Page<WP512Contriller>("WP5.1.2", letter);
        var t = page.transform;
        // Select's index gives each fish its own number for OnLetterButtonClick, so Fish3 calls it
        // with 3.
        page.fishObjs = Enumerable.Range(0, 9).Select(i => Btn("Fish" + i, t, () => page.OnLetterButtonClick(i)).gameObject).ToArray();
        page.letterObj = Boot.Node("Word", t);
        Boot.Add<Text>("Text", Img("letter", page.letterObj.transform).transform);
        page.fishSprite = new[] { Sp("fish0"), Sp("fish1") };
        // The language button's Text child is the label the page switches between its two values.
        page.EnglishCchineseButton = Btn("Language", t, page.OnClikEnglishCchineseButton).transform.Find("Text").GetComponent<Text>();
        page.fishObj = Img("Caught", t).gameObject;
        page.wordCardObj = Boot.Node("Cards", t);
        for (int i = 0; i < 3; i++)
        {
            var card = Boot.NewButton(i.ToString(), page.wordCardObj.transform);
            // Each card plays its own word through its WP512CardPlayAudio component when tapped.
            card.onClick.AddListener(card.gameObject.AddComponent<WP512CardPlayAudio>().clipPlayAudio);
            Img("Image", card.transform);
        }
        // The rod animates over five frames, rod0 to rod4, with a Body and with Left and Right
        // parts that each hold pieces 1 and 2.
        var rod = page.spriteAnimation = Img("Rod", t).gameObject.AddComponent<UGUISpriteAnimation>();
        rod.ImageSource = rod.GetComponent<Image>();
        rod.Body = Img("Body", rod.transform).gameObject;
        rod.Left = Boot.Node("Left", rod.transform);
        rod.Right = Boot.Node("Right", rod.transform);
        foreach (string part in new[] { "1", "2" })
        {
            Img(part, rod.Left.transform);
            Img(part, rod.Right.transform);
        }
        rod.SpriteFrames = Enumerable.Range(0, 5).Select(i => Sp("rod" + i)).ToList();
        (t.gameObject.AddComponent<ButtonManager>().pearl = Boot.Node("Pearl", t)).SetActive(false);
        // Before opening, the page root also gets a ButtonManager whose pearl starts hidden; the
        // fishing test expects the pearl shown once every fish is caught.
        return Open(page);
    }

    /// <summary>
    /// Reads the word on the flying card from Word/letter/Text.
    /// </summary>
    public static string Shown(WP512Contriller page) => page.letterObj.transform.Find("letter/Text").GetComponent<Text>().text;

    public static IEnumerable<string> Cards(WP512Contriller page) => page.wordCardObjs.Select(c => c.transform.Find("Text").GetComponent<Text>().text);

    // Taps the fish left in turn, each after the last cast; the words shown.
    public static List<string> CastAll(WP512Contriller page)
    {
        var words = new List<string>();
        // The active fish are copied first because each catch hides its fish. Each cast takes 5.5
        // s: 3 s until the word is read, then 2.5 s more before the next tap.
        foreach (GameObject fish in page.fishObjs.Where(f => f.activeSelf).ToArray())
        {
            Tap(fish.transform);
            Hear(3f);
            words.Add(Shown(page));
            Hear(2.5f);
        }
        return words;
    }

    // WP5.1.3: tracker, target prefab, five slots with their "finger", pictures, audio button; models.
    public static WordSprite Spelling(string letter, string dataPath)
    {
        // A file named wordEx(word).assetbundle is written under dataPath for each of the letter's
        // words, so the scene finds a model file for each one on disk.
        MWDefine.getWordsOfLetter(letter).ForEach(w => File.WriteAllText(Path.Combine(dataPath, MWDefine.wordEx(w) + ".assetbundle"), w));
        // The ImageTarget object becomes the prefab that the scene is given for its image targets.
        var target = Boot.Root("ImageTarget").AddComponent<ImageTargetBehaviour>().gameObject;
        var ar = Page<WP513ARCard>("WP5.1.3", letter);
        ar.frontCameraLoader = Boot.Add<ImageTrackerBehaviour>("Tracker", ar.transform);
        ar.imageTargetPrefab = Player.Prefab(target);
        ar.imageTargetParent = ar.transform;
        var ws = Boot.Add<WordSprite>("UI", ar.transform);
        ws.currentButtonNumber = Boot.Add<Text>("Number", ws.transform);
        ws.wordGrid = Boot.Node("Grid", ws.transform);
        ws.finger = new List<Image>();
        // Makes five slots under Grid. Each starts hidden, with a white background, an AlphaTween
        // and a finger child.
        ws.imageList = Enumerable.Range(0, 5).Select(i => Img("Slot" + i, ws.wordGrid.transform).gameObject).ToList();
        foreach (GameObject slot in ws.imageList)
        {
            slot.GetComponent<Image>().sprite = Sp("Sprites/background/white_bg-02");
            slot.AddComponent<AlphaTween>();
            Img("finger", slot.transform);
            slot.SetActive(false);
        }
        ws.right = Boot.Node("Right", ws.transform);
        ws.wordImage = Img("WordImage", ws.transform);
        ws.wordImageNull = Img("WordModel", ws.transform);
        ws.audioBtn = Btn("Audio", ws.transform, ws.audioButtonClick).gameObject;
        ar.gameObject.AddComponent<UIController>();
        Open(ar);
        return ws;
    }

    // Shows each card to the camera in turn, then waits.
    public static List<string> Spell(string cards, float wait, Component ws)
    {
        var heard = new List<string>();
        foreach (char card in cards)
        {
            // Each card is shown for 0.1 s and hidden before the next, and the whole word then
            // gets `wait` seconds. The word UI is passed so its own source is heard first.
            ARCameraSim.Show(card.ToString());
            heard.AddRange(Hear(0.1f, ws));
            ARCameraSim.Hide(card.ToString());
        }
        heard.AddRange(Hear(wait, ws));
        return heard;
    }

    /// <summary>
    /// Active slots are written as their sprite names, or _ where a slot's image is off; a c in the
    /// first of three slots reads c__.
    /// </summary>
    public static string Slots(WordSprite ws) => string.Concat(ws.imageList.Where(s => s.activeSelf).Select(s => s.GetComponent<Image>().enabled ? s.GetComponent<Image>().sprite.name : "_"));

    /// <summary>
    /// Gives one flag per slot, true where its AlphaTween is running. In the spelling tests this
    /// follows the slot where the next card is expected.
    /// </summary>
    public static IEnumerable<bool> Blinking(WordSprite ws) => ws.imageList.Select(s => s.GetComponent<AlphaTween>().enabled);
}

public class SpellMapTests : World
{
    [Fact]
    public void MapOpensTheLearnedLettersAndLocksTheRest()
    {
        // With house 1 fully done and house 2 unlocked, B is the current letter and C is still
        // locked.
        Finish(1, RecordType.LearnLetter, RecordType.LearnWord, RecordType.SpellWord);
        DataManager.instance.unlockSpellHouse(2);
        var map = Map();
        Assert.Equal("Bgm_Pinduwu", AudioController.instance.bgmSource.clip.name);
        Assert.Equal("B", map.currentLetter);
        Assert.Equal(new[] { false, true }, new[] { "B", "C" }.Select(l => map.buttonParent.Find(l + "/Lock").gameObject.activeSelf));
        Press(map, "C");
        // Pressing a locked letter shows the message box and loads nothing.
        Assert.Equal("请先学完前面的字母!", Message());
        Press(map, "B");
        Assert.Equal("WP5.1", Scene());
        Assert.Equal("B", MainLoader.selectedLetter);
    }

    [Fact]
    public void TestAndCvcOpenInTurnAndBackEndsTestMode()
    {
        // isTests is set first to show that opening the map clears it.
        isTests = true;
        DataManager.instance.unlockSpellHouse(25);
        var map = Map();
        Assert.False(isTests);
        // With spell house 25 unlocked the test is refused; unlocking house 26 makes it ask for
        // confirmation.
        Press(map, "Test");
        Assert.Equal("请先学完前面的字母!", Message());
        DataManager.instance.unlockSpellHouse(26);
        Press(map, "Test");
        Assert.Equal("是否解锁测试?", Message());
        Ok();
        Scene();
        Press(Map(), "CVC");
        Assert.Equal("是否解锁CVC?", Message());
        Ok();
        // After being confirmed once, CVC and Test open with no prompt. The loaded scenes read
        // TestModel, WP5.1.5 twice, TestModel, then WP2 from Back.
        foreach (string button in new[] { "CVC", "Test", "Back" })
        {
            Scene();
            Press(Map(), button);
        }
        Scene();
        Assert.Equal(new[] { "TestModel", "WP5.1.5", "WP5.1.5", "TestModel", "WP2" }, Player.LoadedScenes);
        Assert.Equal("Bgm_WP2", AudioController.instance.bgmSource.clip.name);
    }
}

public class SpellHubTests : World
{
    [Fact]
    public void LessonsLoadWithTheirSoundsAndGreyUntilDone()
    {
        Finish(3, RecordType.LearnLetter);
        var hub = Hub("C");
        Assert.Equal("carrot", hub.learnText.text);
        // Only the finished learn-letter lesson is in colour; the other two lessons use the grey
        // material.
        Assert.Equal(new[] { "C False", "C True", "C True" }, hub.buttonsImage.Select(b => b.sprite.name + " " + (b.material == MWTool.getMaterialGrey())));

        // The download host points at a file URL with nothing behind it, so the magic-word
        // lesson's download is still under way when checked.
        Hosts("files.example=file:///none");
        string[] scenes = { "WP5.1.1", "WP5.1.2", "WP5.1.3", "WP5" }, sounds = { "WP421", "WP431", "WP513", "WP513" };
        for (int i = 0; i < 4; i++)
        {
            // A fresh hub is built each round because each tap leaves for another scene; child i +
            // 1 is Button i.
            Tap(Hub("C").transform.GetChild(i + 1));
            Assert.Equal(sounds[i], AudioController.instance.audioSource.clip.name);
            // Only the magic-word lesson (i == 2) is required to be downloading.
            Assert.True(i != 2 || DownloadManager.instance.downloading);
            Assert.Equal(scenes[i], Scene());
        }
    }
}

public class ShellTests : World
{
    [Fact]
    public void ShellsPairALetterWithItsSoundAndSixPairsPayOnce()
    {
        var page = Shells("A");
        // Pair sprites are named pearl followed by a PearType, so [5..] strips the prefix and the
        // pairs sort by type.
        var pairs = Enumerable.Range(0, 6).Select(n => Pair(page, n)).OrderBy(p => Enum.Parse<PearType>(p[0].pearl.sprite.name[5..]));
        // Each pair holds the sound /a/ and a letter. Sorting by first character puts /a/ first,
        // and the first three pairs use A while the last three use a.
        Assert.Equal("/a/ A /a/ A /a/ A /a/ a /a/ a /a/ a", string.Join(" ", pairs.SelectMany(p => p.Select(c => c.letterText.text).OrderBy(t => t[0]))));
        ConchItem[] three = { Pair(page, 0)[0], Pair(page, 1)[0], Pair(page, 2)[0] };
        three.ToList().ForEach(Tap);
        // Three taps land on different pairs: the first two shells open and the third stays
        // closed. After 1.6 s the unmatched shells close again.
        Assert.Equal(new[] { "open", "open", "close" }, three.Select(s => s.conchImage.sprite.name));
        Hear(1.6f);
        Assert.All(three, s => Assert.Equal("close", s.conchImage.sprite.name));

        var heard = MatchAll(page);
        // The twelve pearl slots show each type twice, in order. i runs from 2 to 13, so i / 2
        // gives 1, 1, 2, 2 ... 6, 6.
        Assert.Equal(Enumerable.Range(2, 12).Select(i => "pearl" + (PearType)(i / 2)), page.pearlObj.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        heard.AddRange(Hear(0.7f));
        // After 0.7 s the pearl group is turned more than 10 degrees either way from level.
        Assert.InRange(page.pearlObj.transform.eulerAngles.z, 10f, 350f);
        heard.AddRange(Hear(8f));
        // Across matching and finishing, the voice source plays only the letter, the clap and
        // Summon1. Learn-letter is then recorded and WP5.1.2 opens.
        Assert.Equal(new[] { "A says a", "handclap", "Summon1" }, heard);
        Assert.True(Done(1, RecordType.LearnLetter));
        Assert.Equal(new[] { "WP5.1.2" }, Player.LoadedScenes);

        // A second full round skips Summon1 and pays nothing, so the coins stay at 10.
        heard = MatchAll(Shells("A"));
        heard.AddRange(Hear(2.5f));
        Assert.Equal(new[] { "A says a", "handclap" }, heard);
        Assert.Equal(new[] { "WP5.1.2", "WP5.1.2" }, Player.LoadedScenes);
        Assert.Equal(10, Coins());
        Assert.True(Clean());
    }
}

public class FishingTests : World
{
    [Fact]
    public void CastsCatchTheWordsInTurnThenPayThePearlOnce()
    {
        var page = Fishing("A");
        // Fish 1 is tapped while fish 0's cast is under way and is ignored; the check below finds
        // it still active.
        Tap(page.fishObjs[0].transform);
        var heard = Hear(0.5f);
        Tap(page.fishObjs[1].transform);
        heard.AddRange(Hear(1f));
        Assert.True(page.fishObj.activeSelf);
        heard.AddRange(Hear(1.5f));
        Assert.False(page.fishObj.activeSelf);
        // The caught word sad shows both as text and as the card sprite.
        Assert.Equal("sad sad", Shown(page) + " " + page.letterObj.transform.Find("letter").GetComponent<Image>().sprite.name);
        Tap(page.EnglishCchineseButton.transform.parent);
        // The language button switches the shown word and all cards to the translation and back,
        // changing its own label too.
        Assert.Equal("汉" + FileController.getChanise("sad"), page.EnglishCchineseButton.text + Shown(page));
        Assert.Equal(new[] { "pan", "sad", "ham" }.Select(FileController.getChanise), Cards(page));
        Tap(page.EnglishCchineseButton.transform.parent);
        Assert.Equal("英sad", page.EnglishCchineseButton.text + Shown(page));
        Assert.Equal(new[] { "pan", "sad", "ham" }, Cards(page));
        heard.AddRange(Hear(1f));
        Assert.True(Playing("Audio/WordInChanise/sad"));
        heard.AddRange(Hear(2.5f));
        // The sounds heard are water, the word twice, then the flying sound. The card for sad is
        // the only one left visible.
        Assert.Equal(new[] { "sound_of_water", "sad", "sad", "flyAudio" }, heard);
        Assert.Equal(new[] { false, true, false }, page.wordCardObjs.Select(c => c.activeSelf));
        Assert.Equal(new[] { false, true }, page.fishObjs.Take(2).Select(o => o.activeSelf));
        // Tapping the card plays the English word, then the translation 1.1 s later.
        Tap(page.wordCardObjs[1].transform);
        Assert.True(Playing("Audio/Word/sad"));
        Hear(1.1f);
        Assert.True(Playing("Audio/WordInChanise/sad"));

        // The remaining eight fish give the three words in rotation.
        Assert.Equal(new[] { "ham", "pan", "sad", "ham", "pan", "sad", "ham", "pan" }, CastAll(page));
        Hear(8f);
        Assert.True(Done(1, RecordType.LearnWord));
        Assert.True(ButtonManager.instance.pearl.activeSelf);
        Assert.Equal(new[] { "WP5.1.3" }, Player.LoadedScenes);

        // A second full round shows the praise message and pays nothing more.
        CastAll(Fishing("A"));
        Assert.Equal("你真棒!", Message());
        Hear(8f);
        Assert.Equal(10, Coins());
        Assert.Equal(new[] { "WP5.1.3", "WP5.1.3" }, Player.LoadedScenes);
        Assert.True(Clean());
    }
}

public class SpellARTests : World
{
    [Fact]
    public void ScannedCardsSpellTwelveWordsStageByStageThenPayAndReport()
    {
        var ws = Spelling("C", dataPath);
        // The first 6.5 s hold the opening prompts. The first clip heard is dropped, and the rest
        // are the prompts for word 1.
        var prompts = Hear(6.5f).Skip(1).ToList();
        for (int i = 0; i < 12; i++)
        {
            string w = WP513ARCard.instance.wordList()[i], model = ws.wordImageNull.enabled ? ws.wordImageNull.sprite.name : "-";
            // The stage changes every three words, and i / 3 picks the expected word image, model,
            // audio button and slots. For example, word 7 (i = 6) shows neither image nor model,
            // with slots ___.
            string[] stage = { w + " - True c__", "white_bg-02 " + w + " True ___", "- - True ___", "white_bg-02 " + w + " False ___" };
            string shown = (ws.wordImage.enabled ? ws.wordImage.sprite.name : "-") + " " + model + " " + ws.audioBtn.GetComponent<Image>().enabled + " " + Slots(ws);
            Assert.Equal((i + 1) + "/12 " + stage[i / 3], ws.currentButtonNumber.text + " " + shown);
            // Stages 0 and 1 say please1 then the word three times. Stage 2 says WP513_Please2
            // then the word, and stage 3 says please1 then the word once.
            string[] said = i / 3 == 2 ? new[] { "WP513_Please2", w } : i / 3 == 3 ? new[] { "please1", w } : new[] { "please1", w, w, w };
            Assert.Equal(said, prompts);
            if (i > 0)
            {
                // Spelling a word plays its letters then the word twice, so skipping length + 2
                // clips leaves the next prompts; cat skips 5. The last word waits 2.5 s instead of
                // 8.
                prompts = Spell(w, i < 11 ? 8f : 2.5f, ws).Skip(w.Length + 2).ToList();
                continue;
            }
            // The first word is spelled by hand: c and u, where u gives no sound, then a, then a
            // flipped t card. The flipped t must bring up the cat model, and the first five clips
            // heard are C, A, T and cat twice.
            var heard = Spell("cu", 0f, ws);
            Assert.Equal("ca_", Slots(ws));
            Assert.Equal(new[] { false, true, false }, Blinking(ws).Take(3));
            heard.AddRange(Spell("a", 0f, ws));
            ARCameraSim.Show("t_flipped");
            heard.AddRange(Hear(1.5f, ws));
            Assert.True(ws.transform.parent.Find("cat").gameObject.activeSelf);
            ARCameraSim.Hide("t_flipped");
            heard.AddRange(Hear(6.5f, ws));
            Assert.Equal(new[] { "C", "A", "T", "cat", "cat" }, heard.Take(5));
            prompts = heard.Skip(5).ToList();
        }
        // After twelve words come the praise message, the spell-word record and 10 coins. 2 s
        // later the report panel shows, with the entry saved under StudyReportKey.
        Assert.Equal("你真棒!", Message());
        Assert.True(Done(3, RecordType.SpellWord));
        Assert.Equal(10, Coins());
        Hear(2f);
        Assert.True(LearningReportSend.instance.panels.activeSelf);
        Assert.EndsWith("魔力拼读屋 拼读测试 C", PlayerPrefs.GetString(LearningReportSend.StudyReportKey));
        // Scanning again brings the share prompt. Ok sends a share whose invitation code is the
        // user's ObjectId and returns to WP5.
        Spell("c", 3f, ws);
        Assert.Equal("炫耀一下!", Message());
        Assert.True(Clean());
        Ok();
        Assert.Equal(PlayerPrefs.GetString("ObjectId"), Share.QZoneShare.Requests.Last().invitationCode);
        Assert.Equal("WP5", Scene());
    }

    [Fact]
    public void QueenKeepsItsTwoEsApartAndARepeatPaysNothing()
    {
        // House 17 is already done, so this round should pay nothing.
        Finish(17, RecordType.SpellWord);
        var ws = Spelling("Q", dataPath);
        Hear(6.5f);
        // The second e slot is named e2, which keeps the two es apart.
        Assert.Equal("q u e e2 n", string.Join(" ", ws.imageList.Select(s => s.name)));
        // After q, u, e and a, slot 3, the second e, blinks; showing a flipped e card then moves
        // the blink to slot 4.
        Spell("quea", 0f, ws);
        Assert.Equal(new[] { false, false, false, true, false }, Blinking(ws));
        ARCameraSim.Show("e1_flipped");
        Assert.Equal(new[] { false, false, false, false, true }, Blinking(ws));
        // Showing n finishes queen, then each remaining word is spelled without its Ex suffix. The
        // word quit shows four slots.
        foreach (string word in WP513ARCard.instance.wordList().Skip(1).Prepend("n"))
        {
            if (word == "quit") Assert.Equal(4, ws.imageList.Count(s => s.activeSelf));
            Spell(word.Replace("Ex", ""), 8f, ws);
        }
        Assert.Equal(0, Coins());
        Assert.True(Clean());
    }
}

public class RandomTestSceneTests : World
{
    [Fact]
    public void TestScenesCoverThePoolShuffledEachWithALetter()
    {
        // The shuffle state is reset, including the private static _sceneIndex through reflection,
        // so the first round starts a fresh shuffle.
        sceneIndexArray = null;
        typeof(WP514Controller).GetField("_sceneIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        var letters = new List<string>();
        for (int i = 0; i < 20; i++)
        {
            RandomTestScene();
            letters.Add(MainLoader.selectedLetter);
            Assert.True(isTests);
            // _counter is 1 only in rounds that opened WP4.4.3.
            Assert.Equal(Scene() == "WP4.4.3" ? 1 : 0, _counter);
        }
        // The twenty loaded scenes are the pool's scenes, in a different order from the pool.
        Assert.Equal(randomSceneName1.OrderBy(n => n), Player.LoadedScenes.OrderBy(n => n));
        Assert.NotEqual(randomSceneName1, Player.LoadedScenes);
        Assert.True(letters.Distinct().Count() > 5);
        RandomTestScene(); // a 21st round starts a new shuffle
        Assert.Contains(Scene(), randomSceneName1);
        RefreshTestScene();
        Assert.False(isTests);
        Assert.Equal(0, _counter);

        // With an empty pool the round opens WP5.1.4 and leaves test mode. The pool is put back
        // right after.
        var pool = randomSceneName1;
        randomSceneName1 = new List<string>();
        isTests = true;
        RandomTestScene();
        randomSceneName1 = pool;
        Assert.Equal("WP5.1.4", Scene());
        Assert.False(isTests);
    }
}
