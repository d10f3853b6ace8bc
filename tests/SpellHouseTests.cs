using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The spell-house scenes as their Unity scenes wire them, and a way to hear what they play.
/// </summary>
static class SpellHouseScenes
{
    static readonly Dictionary<AudioSource, bool> s_playing = new Dictionary<AudioSource, bool>();
    static readonly Dictionary<AudioSource, AudioClip> s_clips = new Dictionary<AudioSource, AudioClip>();

    /// <summary>
    /// Runs the player for the given time and returns the sounds started meanwhile, in order, on
    /// the app's voice source and on the one of the given object, if it has one.
    /// </summary>
    public static List<string> Hear(float seconds, Component also = null)
    {
        List<string> heard = new List<string>();
        double end = Time.time + seconds;
        while (Time.time < end - 1e-4)
        {
            Player.Frame();
            AudioSource[] sources = { also == null ? null : also.GetComponent<AudioSource>(), AudioController.instance.audioSource };
            foreach (AudioSource source in sources.Where(s => s != null))
            {
                bool was = s_playing.TryGetValue(source, out bool p) && p;
                bool same = s_clips.TryGetValue(source, out AudioClip c) && c == source.clip;
                if (source.isPlaying && (!was || !same))
                {
                    heard.Add(source.clip.name);
                }
                s_playing[source] = source.isPlaying;
                s_clips[source] = source.clip;
            }
        }
        return heard;
    }

    public static string Message()
    {
        return NotifyWindow.instance.panel.activeSelf ? NotifyWindow.instance.messageText.text : null;
    }

    public static void Ok()
    {
        NotifyWindow.instance.btnOk.onClick.Invoke();
    }

    public static string Scene()
    {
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

    public static readonly RecordType[] All = { RecordType.LearnLetter, RecordType.LearnWord, RecordType.SpellWord };

    public static Image Image(string name, Transform parent)
    {
        return Boot.Add<Image>(name, parent);
    }

    // WP5: the letter buttons (each with its "Lock"), back, test and CVC buttons.
    public static WP5Controller Map(out Button test, out Button cvc)
    {
        GameObject root = Boot.Root("WP5");
        WP5Controller map = root.AddComponent<WP5Controller>();
        Transform content = Boot.Node("Content", Boot.Add<ScrollRect>("Scroll", root.transform).transform).transform;
        map.buttonParent = Boot.Node("Letters", content).transform;
        map.lettersParent = map.buttonParent.gameObject;
        for (int i = 0; i < 26; i++)
        {
            Button letter = Boot.NewButton(MWDefine.arrSpellHouseLetter[i], map.buttonParent);
            letter.transform.localPosition = new Vector3(150 * i, 0, 0);
            Boot.Node("Lock", letter.transform);
        }
        map.btnBack = Boot.NewButton("Back", root.transform);
        test = Boot.NewButton("Test", root.transform);
        test.onClick.AddListener(map.onTestClick);
        cvc = Boot.NewButton("CVC", root.transform);
        cvc.onClick.AddListener(map.onCvcClick);
        root.SetActive(true);
        Player.Frame();
        return map;
    }

    public static Button Letter(WP5Controller map, string letter)
    {
        return map.buttonParent.Find(letter).GetComponent<Button>();
    }
    // WP5.1: the fruit word and the three lesson buttons, each with its "Label".
    public static WP51Controller Hub(string letter)
    {
        MainLoader.selectedLetter = letter;
        GameObject root = Boot.Root("WP5.1");
        WP51Controller hub = root.AddComponent<WP51Controller>();
        hub.learnText = Boot.Add<Text>("Word", root.transform);
        hub.buttonsImage = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            hub.buttonsImage[i] = Boot.NewButton("Lesson" + i, root.transform).GetComponent<Image>();
            Image("Label", hub.buttonsImage[i].transform);
        }
        UnityEngine.Events.UnityAction[] taps = { hub.OnBtnLearnLetterlick, hub.OnBtnLearnWordClick, hub.OnBtnMagicWordClick };
        for (int i = 0; i < 3; i++)
        {
            hub.buttonsImage[i].GetComponent<Button>().onClick.AddListener(taps[i]);
        }
        Boot.NewButton("Back", root.transform).onClick.AddListener(hub.OnBackClick);
        root.SetActive(true);
        Player.Frame();
        return hub;
    }
    // WP5.1.1: twelve shells, their twelve labels, the twelve pearls "Pearl (i)" and the word.
    public static WP511PageManager Shells(string letter)
    {
        MainLoader.selectedLetter = letter;
        GameObject root = Boot.Root("WP5.1.1");
        WP511PageManager page = root.AddComponent<WP511PageManager>();
        page.conchParent = Boot.Node("Shells", root.transform);
        page.pearlObj = Boot.Node("Pearls", root.transform);
        page.wordImage = Image("Word", root.transform);
        page.cameraFade = new List<HW.CameraFade>();
        page.letterTextList = new List<Text>();
        for (int i = 0; i < 12; i++)
        {
            Button shell = Boot.NewButton("Shell" + i, page.conchParent.transform);
            ConchItem item = shell.gameObject.AddComponent<ConchItem>();
            item.conchImage = shell.GetComponent<Image>();
            item.letterText = shell.transform.Find("Text").GetComponent<Text>();
            item.pearl = Image("Pearl", shell.transform);
            item.closeSprite = Resources.Load<Sprite>("Sprites/WP5/WP511/close");
            item.openSprite = Resources.Load<Sprite>("Sprites/WP5/WP511/open");
            Image("Pearl (" + i + ")", page.pearlObj.transform);
            page.letterTextList.Add(Boot.Add<Text>("Label" + i, root.transform));
            page.letterTextList[i].gameObject.SetActive(false);
        }
        root.SetActive(true);
        Player.Frame();
        return page;
    }

    public static ConchItem[] Pair(WP511PageManager page, int n)
    {
        ConchItem[] items = page.conchParent.GetComponentsInChildren<ConchItem>(true);
        string kind = items.Select(i => i.pearl.sprite.name).Distinct().ElementAt(n);
        return items.Where(i => i.pearl.sprite.name == kind).ToArray();
    }

    public static void Tap(Component c)
    {
        Tap(c.gameObject);
    }

    public static void Tap(GameObject go)
    {
        go.GetComponent<Button>().onClick.Invoke();
    }
    // WP5.1.2: nine fish to tap, the rod's frames, the fish, the flying word, its three cards and the pearl.
    public static WP512Contriller Fishing(string letter)
    {
        MainLoader.selectedLetter = letter;
        GameObject root = Boot.Root("WP5.1.2");
        Transform t = root.transform;
        WP512Contriller page = root.AddComponent<WP512Contriller>();
        page.fishObjs = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            int fish = i;
            page.fishObjs[i] = Boot.NewButton("Fish" + i, t).gameObject;
            page.fishObjs[i].GetComponent<Button>().onClick.AddListener(() => page.OnLetterButtonClick(fish));
        }
        page.letterObj = Boot.Node("Word", t);
        Boot.Add<Text>("Text", Image("letter", page.letterObj.transform).transform);
        page.fishSprite = new[] { Resources.Load<Sprite>("Sprites/WP5/WP512/fish0"), Resources.Load<Sprite>("Sprites/WP5/WP512/fish1") };
        Button language = Boot.NewButton("Language", t);
        language.onClick.AddListener(page.OnClikEnglishCchineseButton);
        page.EnglishCchineseButton = language.transform.Find("Text").GetComponent<Text>();
        page.fishObj = Image("Caught", t).gameObject;
        page.wordLetter = Image("WordLetter", t);
        page.wordCardObj = Boot.Node("Cards", t);
        for (int i = 0; i < 3; i++)
        {
            Button card = Boot.NewButton(i.ToString(), page.wordCardObj.transform);
            card.onClick.AddListener(card.gameObject.AddComponent<WP512CardPlayAudio>().clipPlayAudio);
            Image("Image", card.transform);
        }
        GameObject rod = Image("Rod", t).gameObject;
        UGUISpriteAnimation cast = page.spriteAnimation = rod.AddComponent<UGUISpriteAnimation>();
        cast.ImageSource = rod.GetComponent<Image>();
        cast.Body = Image("Body", rod.transform).gameObject;
        cast.Left = Boot.Node("Left", rod.transform);
        cast.Right = Boot.Node("Right", rod.transform);
        foreach (string part in new[] { "1", "2" })
        {
            Image(part, cast.Left.transform);
            Image(part, cast.Right.transform);
        }
        cast.SpriteFrames = Enumerable.Range(0, 5).Select(i => Resources.Load<Sprite>("Sprites/WP5/WP512/rod" + i)).ToList();
        root.AddComponent<ButtonManager>().pearl = Boot.Node("Pearl", t);
        root.GetComponent<ButtonManager>().pearl.SetActive(false);
        root.SetActive(true);
        Player.Frame();
        return page;
    }

    public static Text WordText(WP512Contriller page)
    {
        return page.letterObj.transform.Find("letter/Text").GetComponent<Text>();
    }

    public static Text CardText(WP512Contriller page, int i)
    {
        return page.wordCardObj.transform.Find(i + "/Text").GetComponent<Text>();
    }
    // Taps the nine fish in turn; the word each cast shows.
    public static List<string> CastAll(WP512Contriller page)
    {
        List<string> words = new List<string>();
        for (int i = 0; i < 9; i++)
        {
            Tap(page.fishObjs[i]);
            Hear(3f);
            words.Add(WordText(page).text);
            Hear(2.5f);
        }
        return words;
    }
    // WP5.1.3: the tracker and target prefab, the five letter slots (each with its "finger"), the
    // pictures, the audio button and the card hint; the word models on the device.
    public static WordSprite Spelling(string letter, string dataPath)
    {
        MainLoader.selectedLetter = letter;
        foreach (string word in MWDefine.getWordsOfLetter(letter))
        {
            File.WriteAllText(Path.Combine(dataPath, MWDefine.wordEx(word) + ".assetbundle"), word);
        }
        GameObject target = Boot.Root("ImageTarget");
        target.AddComponent<EasyAR.ImageTargetBehaviour>();
        GameObject root = Boot.Root("WP5.1.3");
        WP513ARCard ar = root.AddComponent<WP513ARCard>();
        ar.frontCameraLoader = Boot.Add<EasyAR.ImageTrackerBehaviour>("Tracker", root.transform);
        ar.imageTargetPrefab = Player.Prefab(target);
        ar.imageTargetParent = Boot.Node("Targets", root.transform).transform;
        WordSprite ws = Boot.Add<WordSprite>("UI", root.transform);
        ws.currentButtonNumber = Boot.Add<Text>("Number", ws.transform);
        ws.wordGrid = Boot.Node("Grid", ws.transform);
        ws.imageList = new List<GameObject>();
        ws.finger = new List<Image>();
        for (int i = 0; i < 5; i++)
        {
            Image slot = Image("Slot" + i, ws.wordGrid.transform);
            slot.sprite = Resources.Load<Sprite>("Sprites/background/white_bg-02");
            slot.gameObject.AddComponent<AlphaTween>();
            Image("finger", slot.transform);
            slot.gameObject.SetActive(false);
            ws.imageList.Add(slot.gameObject);
        }
        ws.right = Boot.Node("Right", ws.transform);
        ws.wordImage = Image("WordImage", ws.transform);
        ws.wordImageNull = Image("WordModel", ws.transform);
        ws.audioBtn = Boot.NewButton("Audio", ws.transform).gameObject;
        ws.audioBtn.GetComponent<Button>().onClick.AddListener(ws.audioButtonClick);
        UIController ui = root.AddComponent<UIController>();
        ui.notify = Boot.Node("Notify", root.transform);
        ui.prevScene = "WP5.1";
        root.SetActive(true);
        Player.Frame();
        return ws;
    }

    // Shows each card of the word to the camera in turn, then waits for the next word.
    public static List<string> Spell(string cards, float wait = 2.5f, Component ws = null)
    {
        List<string> heard = new List<string>();
        foreach (char card in cards)
        {
            EasyAR.ARCameraSim.Show(card.ToString());
            heard.AddRange(Hear(0.1f, ws));
            EasyAR.ARCameraSim.Hide(card.ToString());
        }
        heard.AddRange(Hear(wait, ws));
        return heard;
    }

    public static string Slots(WordSprite ws)
    {
        return string.Concat(ws.imageList.Where(s => s.activeSelf).Select(s => s.GetComponent<Image>().enabled ? s.GetComponent<Image>().sprite.name : "_"));
    }
    // Spells the twelve words; for each word its stage as shown (pictures, audio button, count)
    // and the prompts it got; the last word is left for its end.
    public static List<string> SpellAll(WordSprite ws, List<List<string>> prompts)
    {
        List<string> stages = new List<string>();
        prompts.Add(Hear(6.5f).Skip(1).ToList());
        for (int i = 0; i < 12; i++)
        {
            Image model = ws.wordImageNull;
            stages.Add(string.Format("{0} {1} {2} {3} {4}", ws.wordImage.enabled ? ws.wordImage.sprite.name : "-",
                model.enabled ? model.sprite.name : "-", ws.audioBtn.GetComponent<Image>().enabled, ws.currentButtonNumber.text, Slots(ws)));
            string word = WP513ARCard.instance.wordList()[i];
            List<string> heard = Spell(word, i < 11 ? 8f : 0.2f, ws);
            prompts.Add(heard.Skip(word.Length + 2).ToList());
        }
        return stages;
    }
}







public class SpellMapTests : World
{
    [Fact]
    public void MapOpensTheLearnedLettersAndLocksTheRest()
    {
        SpellHouseScenes.Finish(1, SpellHouseScenes.All);
        DataManager.instance.unlockSpellHouse(2);
        WP5Controller map = SpellHouseScenes.Map(out _, out _);

        Assert.Equal("Bgm_Pinduwu", AudioController.instance.bgmSource.clip.name);
        Assert.Equal("B", map.currentLetter);
        Assert.False(map.buttonParent.Find("B/Lock").gameObject.activeSelf);
        Assert.True(map.buttonParent.Find("C/Lock").gameObject.activeSelf);
        Assert.Equal(-150f, map.scenePostion.localPosition.x);

        SpellHouseScenes.Letter(map, "C").onClick.Invoke();
        Assert.Equal("请先学完前面的字母!", SpellHouseScenes.Message());
        SpellHouseScenes.Letter(map, "F").onClick.Invoke();
        Assert.Equal("请到商城购买自然拼读卡套装,然后继续学习.", SpellHouseScenes.Message());
        SpellHouseScenes.Letter(map, "B").onClick.Invoke();
        Assert.Equal("WP5.1", SpellHouseScenes.Scene());
        Assert.Equal("B", MainLoader.selectedLetter);
    }

    [Fact]
    public void NextLetterIsBoughtWithCoinsOnceThePreviousIsFinished()
    {
        SpellHouseScenes.Finish(1, SpellHouseScenes.All);
        WP5Controller map = SpellHouseScenes.Map(out _, out _);

        SpellHouseScenes.Letter(map, "B").onClick.Invoke();
        Assert.Equal("是否解锁这个字母?", SpellHouseScenes.Message());
        SpellHouseScenes.Ok();
        Assert.Equal("您的金币不足30", SpellHouseScenes.Message());

        DataManager.instance.earnCoin(35);
        SpellHouseScenes.Letter(map, "B").onClick.Invoke();
        SpellHouseScenes.Ok();
        Assert.Equal("WP5.1", SpellHouseScenes.Scene());
        Assert.Equal(5, DataManager.instance.data.coin.Get());
        Assert.Equal(2, DataManager.instance.data.unlockedSpellHouse.Get());
    }

    [Fact]
    public void TestAndCvcOpenInTurnAfterTheLetters()
    {
        DataManager.instance.unlockSpellHouse(25);
        SpellHouseScenes.Map(out Button test, out Button cvc);
        test.onClick.Invoke();
        Assert.Equal("请先学完前面的字母!", SpellHouseScenes.Message());
        cvc.onClick.Invoke();
        Assert.Equal("请先学完前面的字母!", SpellHouseScenes.Message());

        DataManager.instance.unlockSpellHouse(26);
        test.onClick.Invoke();
        Assert.Equal("是否解锁测试?", SpellHouseScenes.Message());
        SpellHouseScenes.Ok();
        Assert.Equal("TestModel", SpellHouseScenes.Scene());
        Assert.Equal(27, DataManager.instance.data.unlockedSpellHouse.Get());

        SpellHouseScenes.Map(out test, out cvc);
        cvc.onClick.Invoke();
        Assert.Equal("是否解锁CVC?", SpellHouseScenes.Message());
        SpellHouseScenes.Ok();
        Assert.Equal("WP5.1.5", SpellHouseScenes.Scene());

        SpellHouseScenes.Map(out test, out cvc);
        cvc.onClick.Invoke();
        Assert.Equal("WP5.1.5", SpellHouseScenes.Scene());
        test.onClick.Invoke();
        Assert.Equal("TestModel", SpellHouseScenes.Scene());
        Assert.Equal(28, DataManager.instance.data.unlockedSpellHouse.Get());
    }

    [Fact]
    public void BackReturnsToTheMenuWithItsMusicAndEndsTestMode()
    {
        WP514Controller.isTests = true;
        WP514Controller._counter = 1;
        WP5Controller map = SpellHouseScenes.Map(out _, out _);
        Assert.False(WP514Controller.isTests);
        Assert.Equal(0, WP514Controller._counter);

        map.btnBack.onClick.Invoke();
        Assert.Equal("Bgm_WP2", AudioController.instance.bgmSource.clip.name);
        Assert.Equal("WP2", SpellHouseScenes.Scene());
        Assert.True(AudioController.instance.bgmSource.isPlaying);
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }
}

public class SpellHubTests : World
{
    [Fact]
    public void HubShowsTheFruitWordAndGreysTheLessonsNotDone()
    {
        SpellHouseScenes.Finish(3, RecordType.LearnLetter);
        WP51Controller hub = SpellHouseScenes.Hub("C");

        Assert.Equal("carrot", hub.learnText.text);
        Assert.All(hub.buttonsImage, b => Assert.Equal("C", b.sprite.name));
        Assert.Equal(new[] { false, true, true }, hub.buttonsImage.Select(b => b.material == MWTool.getMaterialGrey()));
        Assert.Equal(new[] { false, true, true }, hub.buttonsImage.Select(b => b.transform.Find("Label").GetComponent<Image>().material == MWTool.getMaterialGrey()));
    }

    [Fact]
    public void LessonsLoadTheirScenesWithTheirSounds()
    {
        SpellHouseScenes.Finish(1, SpellHouseScenes.All);
        string[] scenes = { "WP5.1.1", "WP5.1.2", "WP5.1.3", "WP5" };
        string[] sounds = { "WP421", "WP431", "WP513", "WP513" };
        System.Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", "files.example=file://" + dataPath + "/none");
        for (int i = 0; i < 4; i++)
        {
            WP51Controller hub = SpellHouseScenes.Hub("A");
            Assert.DoesNotContain(hub.buttonsImage, b => b.material == MWTool.getMaterialGrey());
            hub.transform.GetChild(i < 3 ? 1 + i : 4).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(sounds[i], AudioController.instance.audioSource.clip.name);
            Assert.True(i != 2 || DownloadManager.instance.downloading);
            Assert.Equal(scenes[i], SpellHouseScenes.Scene());
        }
        System.Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", null);
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }
}

public class ShellTests : World
{
    [Fact]
    public void SixPairsFoundPayOnceAndOpenFishing()
    {
        WP511PageManager page = SpellHouseScenes.Shells("A");
        List<string> heard = new List<string>();
        for (int n = 0; n < 6; n++)
        {
            foreach (ConchItem shell in SpellHouseScenes.Pair(page, n))
            {
                SpellHouseScenes.Tap(shell);
            }
            Assert.True(SpellHouseScenes.Pair(page, n).All(s => s.gameObject.activeSelf));
            heard.AddRange(SpellHouseScenes.Hear(1.6f));
            Assert.DoesNotContain(SpellHouseScenes.Pair(page, n), s => s.gameObject.activeSelf);
            Assert.Equal(2 * n + 2, page.letterTextList.Count(t => t.gameObject.activeSelf));
        }
        Assert.True(page.pearlObj.activeSelf);
        string[] colours = { "pearlWhite", "pearlWhite", "pearlGolden", "pearlGolden", "pearlSilver", "pearlSilver",
            "pearlBlack", "pearlBlack", "pearlBlue", "pearlBlue", "pearlPink", "pearlPink" };
        Assert.Equal(colours, page.pearlObj.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        heard.AddRange(SpellHouseScenes.Hear(0.7f));
        Assert.InRange(page.pearlObj.transform.eulerAngles.z, 10f, 350f);
        heard.AddRange(SpellHouseScenes.Hear(5f));
        Assert.Equal(new[] { "A says a", "handclap", "Summon1" }, heard);
        Assert.True(page.wordImage.gameObject.activeSelf);
        Assert.Equal(10, DataManager.instance.data.coin.Get());
        Assert.False(DataManager.instance.canRecordSpellHouse(1, RecordType.LearnLetter));
        SpellHouseScenes.Hear(3f);
        Assert.Equal("WP5.1.2", Player.LoadedScenes.Last());
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void EveryPearlTypeIsOnOneLetterAndOneSoundShell()
    {
        WP511PageManager page = SpellHouseScenes.Shells("B");
        ConchItem[] shells = page.conchParent.GetComponentsInChildren<ConchItem>();
        string[] capitals = { "pearlWhite", "pearlGolden", "pearlSilver" };
        string[] smalls = { "pearlBlack", "pearlBlue", "pearlPink" };
        foreach (IGrouping<string, ConchItem> pair in shells.GroupBy(c => c.pearl.sprite.name))
        {
            string letter = capitals.Contains(pair.Key) ? "B" : "b";
            Assert.Equal(new[] { "/b/", letter }, pair.Select(c => c.letterText.text).OrderBy(t => t, System.StringComparer.Ordinal));
        }
        Assert.Equal(capitals.Concat(smalls).OrderBy(n => n), shells.Select(c => c.pearl.sprite.name).Distinct().OrderBy(n => n));
        Assert.All(page.letterTextList.Where((t, i) => i % 2 == 0), t => Assert.Equal("B", t.text));
        Assert.All(page.letterTextList.Where((t, i) => i % 2 == 1), t => Assert.Equal("/b/", t.text));
    }

    [Fact]
    public void MismatchClosesBothAndAThirdTapWaits()
    {
        WP511PageManager page = SpellHouseScenes.Shells("A");
        ConchItem a = SpellHouseScenes.Pair(page, 0)[0], b = SpellHouseScenes.Pair(page, 1)[0], c = SpellHouseScenes.Pair(page, 2)[0];
        SpellHouseScenes.Tap(a);
        SpellHouseScenes.Tap(b);
        SpellHouseScenes.Tap(c);
        Assert.Equal(new[] { true, true, false }, new[] { a, b, c }.Select(s => s.letterText.gameObject.activeSelf));
        Assert.Equal("open", a.conchImage.sprite.name);
        SpellHouseScenes.Hear(1.6f);
        Assert.All(new[] { a, b, c }, s => Assert.Equal("close", s.conchImage.sprite.name));
        Assert.All(new[] { a, b, c }, s => Assert.True(s.gameObject.activeSelf));
        Assert.DoesNotContain(page.letterTextList, t => t.gameObject.activeSelf);
        SpellHouseScenes.Tap(c);
        Assert.Equal("open", c.conchImage.sprite.name);

        Player.PressKey(KeyCode.Escape);
        Player.Frame();
        Assert.Equal("WP5.1", SpellHouseScenes.Scene());
    }

    [Fact]
    public void ARepeatPaysNothingAndStillOpensFishing()
    {
        SpellHouseScenes.Finish(1, RecordType.LearnLetter);
        WP511PageManager page = SpellHouseScenes.Shells("A");
        List<string> heard = new List<string>();
        for (int n = 0; n < 6; n++)
        {
            SpellHouseScenes.Pair(page, n).ToList().ForEach(SpellHouseScenes.Tap);
            heard.AddRange(SpellHouseScenes.Hear(1.6f));
        }
        heard.AddRange(SpellHouseScenes.Hear(2.5f));
        Assert.Equal(new[] { "A says a", "handclap" }, heard);
        Assert.Equal("WP5.1.2", Player.LoadedScenes.Last());
        Assert.Equal(0, DataManager.instance.data.coin.Get());
    }
}

public class FishingTests : World
{
    [Fact]
    public void ACastCatchesTheNextWordAndFliesItToItsCard()
    {
        WP512Contriller page = SpellHouseScenes.Fishing("A");
        Assert.Equal(new[] { "pan", "sad", "ham" }, Enumerable.Range(0, 3).Select(i => SpellHouseScenes.CardText(page, i).text));
        Assert.DoesNotContain(page.wordCardObjs, c => c.activeSelf);

        SpellHouseScenes.Tap(page.fishObjs[0]);
        List<string> heard = SpellHouseScenes.Hear(0.5f);
        SpellHouseScenes.Tap(page.fishObjs[1]);
        heard.AddRange(SpellHouseScenes.Hear(1f));
        Assert.True(page.fishObj.activeSelf);
        heard.AddRange(SpellHouseScenes.Hear(1.5f));
        Assert.False(page.fishObj.activeSelf);
        Assert.Equal("sad", SpellHouseScenes.WordText(page).text);
        Assert.Equal("sad", page.letterObj.transform.Find("letter").GetComponent<Image>().sprite.name);
        heard.AddRange(SpellHouseScenes.Hear(1f));
        Assert.Same(Resources.Load<AudioClip>("Audio/WordInChanise/sad"), AudioController.instance.audioSource.clip);
        heard.AddRange(SpellHouseScenes.Hear(2.5f));
        Assert.Equal(new[] { "sound_of_water", "sad", "sad", "flyAudio" }, heard);
        Assert.Equal(new[] { false, true, false }, page.wordCardObjs.Select(c => c.activeSelf));
        Assert.False(page.letterObj.activeSelf);
        Assert.False(page.fishObjs[0].activeSelf);
        Assert.True(page.fishObjs[1].activeSelf);
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void NineCastsCycleTheWordsThenPayThePearlOnce()
    {
        WP512Contriller page = SpellHouseScenes.Fishing("A");
        List<string> words = SpellHouseScenes.CastAll(page);
        Assert.Equal(new[] { "sad", "ham", "pan", "sad", "ham", "pan", "sad", "ham", "pan" }, words);
        Assert.Empty(Player.LoadedScenes);
        SpellHouseScenes.Hear(8f);
        Assert.All(page.wordCardObjs, c => Assert.True(c.activeSelf));
        Assert.False(DataManager.instance.canRecordSpellHouse(1, RecordType.LearnWord));
        Assert.True(ButtonManager.instance.pearl.activeSelf);
        Assert.Equal(10, DataManager.instance.data.coin.Get());
        Assert.Equal("WP5.1.3", Player.LoadedScenes.Last());
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ARepeatOnlyPraisesBeforeSpelling()
    {
        SpellHouseScenes.Finish(1, RecordType.LearnWord);
        WP512Contriller page = SpellHouseScenes.Fishing("A");
        for (int i = 0; i < 8; i++)
        {
            SpellHouseScenes.Tap(page.fishObjs[i]);
            SpellHouseScenes.Hear(5.5f);
        }
        SpellHouseScenes.Tap(page.fishObjs[8]);
        SpellHouseScenes.Hear(4f);
        Assert.Equal("你真棒!", SpellHouseScenes.Message());
        SpellHouseScenes.Hear(8f);
        Assert.Null(SpellHouseScenes.Message());
        Assert.False(ButtonManager.instance.pearl.activeSelf);
        Assert.Equal(0, DataManager.instance.data.coin.Get());
        Assert.Equal("WP5.1.3", Player.LoadedScenes.Last());
    }

    [Fact]
    public void LanguageButtonSwitchesWordsAndCardsSpeakBothLanguages()
    {
        WP512Contriller page = SpellHouseScenes.Fishing("A");
        SpellHouseScenes.Tap(page.fishObjs[0]);
        SpellHouseScenes.Hear(3f);
        SpellHouseScenes.Tap(page.EnglishCchineseButton.transform.parent);
        Assert.Equal("汉", page.EnglishCchineseButton.text);
        Assert.Equal(FileController.getChanise("sad"), SpellHouseScenes.WordText(page).text);
        Assert.Equal(new[] { "pan", "sad", "ham" }.Select(FileController.getChanise), Enumerable.Range(0, 3).Select(i => SpellHouseScenes.CardText(page, i).text));
        Assert.NotEqual("pan", SpellHouseScenes.CardText(page, 0).text);
        SpellHouseScenes.Tap(page.EnglishCchineseButton.transform.parent);
        Assert.Equal("英", page.EnglishCchineseButton.text);
        Assert.Equal("sad", SpellHouseScenes.WordText(page).text);
        Assert.Equal("pan", SpellHouseScenes.CardText(page, 0).text);

        SpellHouseScenes.Hear(3f);
        SpellHouseScenes.Tap(page.wordCardObjs[1]);
        SpellHouseScenes.Hear(0.5f);
        Assert.Same(Resources.Load<AudioClip>("Audio/Word/sad"), AudioController.instance.audioSource.clip);
        SpellHouseScenes.Hear(1f);
        Assert.Same(Resources.Load<AudioClip>("Audio/WordInChanise/sad"), AudioController.instance.audioSource.clip);
    }
}

public class SpellARTests : World
{
    [Fact]
    public void ScannedLettersFillTheSlotsAndAFinishedWordShowsItsModel()
    {
        WordSprite ws = SpellHouseScenes.Spelling("C", dataPath);
        Transform targets = WP513ARCard.instance.imageTargetParent;
        Assert.Contains(targets.Cast<Transform>(), t => t.GetComponent<EasyAR.ImageTargetBehaviour>().Name == "cat_flipped");
        Assert.Equal("1/12", ws.currentButtonNumber.text);
        Assert.Equal("cat", ws.wordImage.sprite.name);
        Assert.Equal("c__", SpellHouseScenes.Slots(ws));
        Assert.True(ws.imageList[0].GetComponent<AlphaTween>().enabled);
        List<string> heard = SpellHouseScenes.Hear(6.5f);
        Assert.Equal(new[] { "WP513_Please_come_up_with_the_card_shown_in_the_picture_above", "please1", "cat", "cat", "cat" }, heard);

        heard = SpellHouseScenes.Spell("cu", 0f, ws);
        Assert.Equal("ca_", SpellHouseScenes.Slots(ws));
        Assert.Equal(new[] { false, true, false }, ws.imageList.Take(3).Select(s => s.GetComponent<AlphaTween>().enabled));
        heard.AddRange(SpellHouseScenes.Spell("a", 0f, ws));
        Assert.Equal("cat", SpellHouseScenes.Slots(ws));
        Assert.True(ws.imageList[2].GetComponent<AlphaTween>().enabled);
        EasyAR.ARCameraSim.Show("t_flipped");
        heard.AddRange(SpellHouseScenes.Hear(1.5f, ws));
        Assert.True(WP513ARCard.instance.transform.Find("cat").gameObject.activeSelf);
        EasyAR.ARCameraSim.Hide("t_flipped");
        Assert.False(WP513ARCard.instance.transform.Find("cat").gameObject.activeSelf);
        heard.AddRange(SpellHouseScenes.Hear(1f, ws));
        Assert.Equal(new[] { "C", "A", "T", "cat", "cat", "please1" }, heard);
        Assert.Equal("2/12", ws.currentButtonNumber.text);
        Assert.Equal("cup", ws.wordImage.sprite.name);
        Assert.Equal("c__", SpellHouseScenes.Slots(ws));
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TwelveWordsGoThroughFourStagesThenPayAndReport()
    {
        WordSprite ws = SpellHouseScenes.Spelling("C", dataPath);
        List<List<string>> prompts = new List<List<string>>();
        List<string> stages = SpellHouseScenes.SpellAll(ws, prompts);
        for (int i = 0; i < 12; i++)
        {
            string w = new[] { "cat", "cup", "cap" }[i % 3], n = (i + 1) + "/12 " + (i < 3 ? w[0] : '_') + "__";
            string[] stage = { w + " - True ", "white_bg-02 " + w + " True ", "- - True ", "white_bg-02 " + w + " False " };
            Assert.Equal(stage[i / 3] + n, stages[i]);
            string[] said = i / 3 == 2 ? new[] { "WP513_Please2", w } : i / 3 == 3 ? new[] { "please1", w } : new[] { "please1", w, w, w };
            Assert.Equal(said, prompts[i]);
        }
        SpellHouseScenes.Hear(2.5f);
        Assert.Equal("你真棒!", SpellHouseScenes.Message());
        Assert.Equal("Great", AudioController.instance.audioSource.clip.name);
        Assert.False(DataManager.instance.canRecordSpellHouse(3, RecordType.SpellWord));
        Assert.Equal(10, DataManager.instance.data.coin.Get());
        SpellHouseScenes.Hear(2f);
        Assert.True(LearningReportSend.instance.panels.activeSelf);
        Assert.All(LearningReportSend.instance.buttons, b => Assert.False(b.activeSelf));
        Assert.EndsWith("魔力拼读屋 拼读测试 C", PlayerPrefs.GetString(LearningReportSend.StudyReportKey));
        SpellHouseScenes.Spell("c", 3f);
        Assert.Equal("炫耀一下!", SpellHouseScenes.Message());
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
        int shared = Share.QZoneShare.Requests.Count;
        SpellHouseScenes.Ok();
        Assert.Equal(shared + 1, Share.QZoneShare.Requests.Count);
        Assert.Equal("WP5", SpellHouseScenes.Scene());
    }

    [Fact]
    public void QueenKeepsItsTwoEsApartAndARepeatPaysNothing()
    {
        SpellHouseScenes.Finish(17, RecordType.SpellWord);
        WordSprite ws = SpellHouseScenes.Spelling("Q", dataPath);
        SpellHouseScenes.Hear(6.5f);
        Assert.Equal("q u e e2 n", string.Join(" ", ws.imageList.Select(s => s.name)));
        SpellHouseScenes.Spell("que", 0f, ws);
        Assert.Equal(new[] { false, false, false, true, false }, ws.imageList.Select(s => s.GetComponent<AlphaTween>().enabled));
        SpellHouseScenes.Spell("a", 0f, ws);
        Assert.Equal(new[] { false, false, false, true, false }, ws.imageList.Select(s => s.GetComponent<AlphaTween>().enabled));
        EasyAR.ARCameraSim.Show("e1_flipped");
        Player.Frame();
        Assert.Equal(new[] { false, false, false, false, true }, ws.imageList.Select(s => s.GetComponent<AlphaTween>().enabled));
        for (int i = 0; i < 12; i++)
        {
            string word = WP513ARCard.instance.wordList()[i].Replace("Ex", "");
            SpellHouseScenes.Spell(i == 0 ? "n" : word, 0f, ws);
            Assert.Equal(word, SpellHouseScenes.Slots(ws).Substring(0, word.Length));
            SpellHouseScenes.Hear(8f);
        }
        Assert.Equal(0, DataManager.instance.data.coin.Get());
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }
}

public class RandomTestSceneTests : World
{
    [Fact]
    public void TestScenesCoverThePoolShuffledEachWithALetter()
    {
        WP514Controller.sceneIndexArray = null;
        typeof(WP514Controller).GetField("_sceneIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
        List<string> scenes = new List<string>(), letters = new List<string>();
        for (int i = 0; i < 20; i++)
        {
            WP514Controller.RandomTestScene();
            scenes.Add(SpellHouseScenes.Scene());
            letters.Add(MainLoader.selectedLetter);
            Assert.True(WP514Controller.isTests);
            Assert.Equal(scenes[i] == "WP4.4.3" ? 1 : 0, WP514Controller._counter);
        }
        Assert.Equal(WP514Controller.randomSceneName1.OrderBy(n => n), scenes.OrderBy(n => n));
        Assert.NotEqual(WP514Controller.randomSceneName1, scenes);
        Assert.All(letters, l => Assert.Contains(l, MWDefine.arrLetters));
        Assert.True(letters.Distinct().Count() > 5);

        WP514Controller.RefreshTestScene();
        Assert.False(WP514Controller.isTests);
        Assert.Equal(0, WP514Controller._counter);
    }

    [Fact]
    public void AnEmptyPoolOpensTheTestPage()
    {
        List<string> pool = WP514Controller.randomSceneName1;
        WP514Controller.randomSceneName1 = new List<string>();
        WP514Controller.isTests = true;
        WP514Controller.RandomTestScene();
        WP514Controller.randomSceneName1 = pool;
        Assert.Equal("WP5.1.4", SpellHouseScenes.Scene());
        Assert.False(WP514Controller.isTests);
    }
}
