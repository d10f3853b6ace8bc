/*
 * Builds each letter-house page in memory from Boot helpers and drives it through a simulated
 * Player frame loop. Tests check it through taps, elapsed time, the loaded-scene list, the voice
 * clip and saved progress. LetterHouseScenes holds the page builders and shortcuts, and every test
 * class derives from World and reaches them through the static import. A builder attaches the page
 * component to a new root, wires buttons to its handlers and fills its fields, then calls Open so
 * the page's start-up code has run before any assert. Progress, the selected letter and static
 * mode flags are set before a page is built, so the values are in place when it opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LetterHouseScenes;

// The letter-house scenes, wired as in Unity.
static class LetterHouseScenes
{
    /// <summary>
    /// Sends a pointer-click event through the EventSystem to the component's GameObject, so a
    /// Button's onClick runs at once as if clicked; no frame passes.
    /// </summary>
    public static void Tap(Component c) => ExecuteEvents.Execute(c.gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);

    /// <summary>
    /// Objects that a page is expected to show later (hint hand, tpr, notify, finger, doors) are
    /// created inactive through this, so tests can assert the moment they turn on.
    /// </summary>
    public static GameObject N(string name, Transform parent, bool active = true)
    {
        GameObject go = Boot.Node(name, parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The listener is handed the button itself, which suits handlers such as OnBtnClick that take
    /// a Button and can tell houses or tiles apart by its name.
    /// </summary>
    public static Button Btn(string name, Transform parent, Action<Button> onClick)
    {
        Button b = Boot.NewButton(name, parent);
        b.onClick.AddListener(() => onClick(b));
        return b;
    }

    /// <summary>
    /// Transform.Find takes a slash-separated path relative to c; if the path is missing, Find
    /// returns null and GetComponent throws.
    /// </summary>
    public static Button Child(Component c, string path) => c.transform.Find(path).GetComponent<Button>();

    // A menu button: its Image and a "Label" Image.
    public static Image Labelled(string name, Transform parent, Action<Button> onClick)
    {
        Button b = Btn(name, parent, onClick);
        Boot.Add<Image>("Label", b.transform);
        return b.GetComponent<Image>();
    }

    /// <summary>
    /// Gives null when no scene has loaded yet, which is how a test asserts that a tap loaded
    /// nothing.
    /// </summary>
    public static string Scene() => Player.LoadedScenes.LastOrDefault();

    // The scene that a tap on the named button loads.
    public static string Opened(Component c, string button)
    {
        Tap(Child(c, button));
        // One frame runs after the tap so that a load made on that frame also shows in the
        // returned name, not only one made inside the click.
        Player.Frame();
        return Scene();
    }

    public static T Open<T>(T c) where T : Component
    {
        // Activating first and then running a frame lets the component's enable and start code
        // run, and finish its first frame, before the test reads its state.
        c.gameObject.SetActive(true);
        Player.Frame();
        return c;
    }

    public static string Voice() => AudioController.instance.audioSource.clip?.name;

    // The clips the voice source starts while frames run.
    public static List<string> Heard(float seconds)
    {
        List<string> heard = new List<string>();
        // The end time is fixed once and trimmed by 1e-6 so float rounding cannot add an extra
        // frame; Heard(2.3f) from time 0 stops once Time.time reaches 2.299999.
        for (double end = Time.time + seconds - 1e-6; Time.time < end;)
        {
            Player.Frame();
            string now = Voice();
            // A clip is added only when it differs from the last one added, so a clip held over
            // many frames counts once; null frames are skipped, so A, none, A still yields only
            // [A].
            if (now != null && (heard.Count == 0 || heard.Last() != now)) heard.Add(now);
        }
        return heard;
    }

    /// <summary>
    /// The int is cast straight to the RecordType flags, so 127 sets the seven low bits in one
    /// call, and 127 minus one flag sets all of them but that one.
    /// </summary>
    public static void Record(int level, int mask) => DataManager.instance.setLetterHouseLevelValue(level, (RecordType)mask);
    public static void Unlock(int level) => DataManager.instance.unlockLetterHouse(level);
    public static void Pick(string letter) => MainLoader.selectedLetter = letter;
    public static int Coins() => DataManager.instance.data.coin.Get();
    /// <summary>
    /// True when canRecordLetterHouse returns false for that level and type, which the tests use to
    /// see that a finished activity was stored.
    /// </summary>
    public static bool Done(int level, RecordType type) => !DataManager.instance.canRecordLetterHouse(level, type);
    /// <summary>
    /// Fails if any logged line contains the text "Exception".
    /// </summary>
    public static void NoExceptions() => Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));

    public static WP4PageManager Map()
    {
        // Twenty-six house buttons named by MWDefine.arrLetters, each with a "Lock" child, sit 200
        // units apart vertically under a ScrollRect content; the Test and Back buttons sit on the
        // root.
        WP4PageManager map = Boot.Root("WP4").AddComponent<WP4PageManager>();
        Transform content = N("Content", Boot.Add<ScrollRect>("Scroll", map.transform).transform).transform;
        map.buttonParent = N("Houses", content).transform;
        for (int i = 0; i < 26; i++)
        {
            // The house's name is its letter, and OnBtnClick gets the button, so a tap on "B"
            // selects B.
            Button house = Btn(MWDefine.arrLetters[i], map.buttonParent, map.OnBtnClick);
            house.transform.localPosition = new Vector3(0, 200 * i, 0);
            N("Lock", house.transform);
        }
        Btn("Test", map.transform, map.OnBtnClick);
        Btn("Back", map.transform, b => map.OnBackClick());
        return Open(map);
    }

    public static WP41PageManager LetterMenu()
    {
        WP41PageManager menu = Boot.Root("WP4.1").AddComponent<WP41PageManager>();
        Transform t = menu.transform;
        // Labelled returns the button's Image, the type these fields hold, and the child "Label"
        // image is what the grey-material check also reads.
        menu.btnJumpImage = Labelled("Jump", t, b => menu.OnBtnJumpClick());
        menu.btnSingImage = Labelled("Sing", t, b => menu.OnBtnSingClick());
        menu.btnGameImage = Labelled("Game", t, b => menu.OnBtnGameClick());
        Btn("Back", t, b => menu.OnBackClick());
        return Open(menu);
    }

    public static WP42Manager Activities()
    {
        WP42Manager menu = Boot.Root("WP4.2").AddComponent<WP42Manager>();
        Transform t = menu.transform;
        // The order Learn, Maze, Dance matters: LetterActivitiesTests compares the grey flags by
        // index.
        menu.buttons = new[] { Labelled("Learn", t, b => menu.OnBtnXZMClick()),
            Labelled("Maze", t, b => menu.OnBtnMLDZMClick()), Labelled("Dance", t, b => menu.OnBtnTWDZMClick()) };
        Btn("Back", t, b => menu.Back());
        return Open(menu);
    }

    public static WP421Controller Learn()
    {
        WP421Controller learn = Boot.Root("WP421").AddComponent<WP421Controller>();
        Transform t = learn.transform;
        learn.wordImage = Boot.Add<Image>("Picture", t);
        learn.firstLetter = Boot.Add<Text>("First", t);
        learn.otherLetter = Boot.Add<Text>("Other", t);
        learn.buttonParent = Boot.Add<GridLayoutGroup>("Tiles", t).gameObject;
        // Nine tiles; LetterLearnTests reads their texts in child order.
        for (int i = 0; i < 9; i++) Btn("Tile" + i, learn.buttonParent.transform, learn.OnBtnClick);
        learn.notifyHand = N("Hand", t, false);
        return Open(learn);
    }

    // Nine maze prefabs, marked "Group<i>".
    public static WP422Manager Maze()
    {
        // Each prefab carries a "Group<i>" marker child so a test can tell which of the nine
        // prefabs the manager placed under the panel as "Maze"; "Letters" holds three Text fields.
        WP422Manager maze = Boot.Root("WP4.2.2").AddComponent<WP422Manager>();
        Transform t = maze.transform;
        maze.mazePrefabs = new List<GameObject>();
        for (int i = 0; i < 9; i++)
        {
            GameObject prefab = Boot.Root("Maze" + i);
            prefab.AddComponent<MazeController>();
            N("Group" + i, prefab.transform);
            Transform letters = N("Letters", prefab.transform).transform;
            for (int j = 0; j < 3; j++) Boot.Add<Text>("Letter" + j, letters);
            maze.mazePrefabs.Add(Player.Prefab(prefab));
        }
        maze.panel = N("Panel", t).transform;
        maze.tfSpiritGirl = N("Girl", t).transform;
        // tpr starts inactive and carries an Animator alongside the AnimationCtr the manager
        // drives.
        maze.tpr = N("Tpr", t, false);
        maze.tpr.AddComponent<Animator>();
        maze.animController = maze.tpr.AddComponent<AnimationCtr>();
        Btn("Back", t, b => maze.OnBackClick());
        return Open(maze);
    }

    public static WP423ARCtrl Dance()
    {
        WP423ARCtrl ar = Boot.Root("WP4.2.3").AddComponent<WP423ARCtrl>();
        Transform t = ar.transform;
        UIController ui = Boot.Add<UIController>("UI", t);
        ui.imageTarget = Boot.Add<Image>("CardHint", ui.transform);
        ui.notify = N("Notify", ui.transform, false);
        ar.tpr = N("Tpr", t, false);
        ar.tpr.AddComponent<Animator>();
        ar.animationController = ar.tpr.AddComponent<AnimationCtr>();
        ar.imageTargetBehaviour = Boot.Add<ImageTargetBehaviour>("Target", t);
        // A second image target is set for the flipped card, which NoCardLostAndFlippedCard shows
        // to the camera.
        ar.imageTargetBehaviour2 = Boot.Add<ImageTargetBehaviour>("TargetFlipped", t);
        ar._NotifyText_1 = N("DownloadText", t);
        WP423PageManager page = Boot.Add<WP423PageManager>("Page", t);
        page.promptimage = Boot.Add<RawImage>("Prompt", page.transform);
        // The model sits under the first target with its renderer disabled.
        page.arGameObject = N("Model", ar.imageTargetBehaviour.transform);
        page.arGameObject.AddComponent<MeshRenderer>().enabled = false;
        return Open(ar);
    }

    public static WP43Manager WordMenu()
    {
        WP43Manager menu = Boot.Root("WP4.3").AddComponent<WP43Manager>();
        // The order of taps sets which handler "Word0", "Word1" and "Word2" call;
        // LetterWordMenuTests relies on it.
        Action<Button>[] taps = { b => menu.OnBtnXDCClick(), b => menu.OnBtnMLDDCClick(), b => menu.OnBtnTWDDCClick() };
        Button[] buttons = taps.Select((tap, i) => Btn("Word" + i, menu.transform, tap)).ToArray();
        menu.buttonsImage = buttons.Select(b => b.GetComponent<Image>()).ToArray();
        // Reads the "Text" child that each button from Boot.NewButton has, since Find is given
        // that name.
        menu.buttonsText = buttons.Select(b => b.transform.Find("Text").GetComponent<Text>()).ToArray();
        Btn("Back", menu.transform, b => menu.Back());
        return Open(menu);
    }

    public static WP432Controller Doors()
    {
        WP432Controller game = Boot.Root("Doors").AddComponent<WP432Controller>();
        Transform t = game.transform;
        game.targetList = new List<GameObject>();
        game.doorList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            // A copy of i is taken because the lambda captures the variable; with i itself every
            // slot would report 3, its value after the loop.
            int slot = i;
            Button target = Btn("Slot" + i, t, b => game.onButtonClick(slot));
            // The Letter helper reads this Image's sprite name, and the Text under it holds the
            // slot's word.
            Boot.Add<Text>("Word", Boot.Add<Image>("Image", target.transform).transform);
            N("Shadow", target.transform);
            game.targetList.Add(target.gameObject);
            game.doorList.Add(N("Door" + i, t, false));
            // Doors are spaced 200 apart on x so the finger's position can be matched to one door.
            game.doorList[i].transform.position = new Vector3(200 * i, 0, 0);
        }
        game.currentTarget = N("Question", t);
        Boot.Add<Image>("Image", game.currentTarget.transform);
        Boot.Add<Text>("Word", game.currentTarget.transform);
        game.fingerTarget = N("Finger", t, false);
        game.wrongSound = game.gameObject.AddComponent<AudioSource>();
        game.wrongSound.clip = Resources.Load<AudioClip>("Audio/Effect/Wrong");
        return Open(game);
    }

    /// <summary>
    /// The test-model UI is opened before the door game is built; InATestReportsCompletion then
    /// reads TestModelUICtrl.instance.
    /// </summary>
    public static WP432Controller DoorsInTest()
    {
        TestModelUICtrl ui = Boot.Root("TestUI").AddComponent<TestModelUICtrl>();
        ui.spellCard = N("SpellCard", ui.transform);
        ui.titleArCardObj = N("TitleCard", ui.transform);
        ui.AudioButton = N("AudioButton", ui.transform);
        Open(ui);
        return Doors();
    }
}

public class LetterMapTests : World
{
    /// <summary>
    /// Shortcut to the shared message box whose text and OK button the map tests check.
    /// </summary>
    static NotifyWindow Box => NotifyWindow.instance;

    [Fact]
    public void LocksScrollsAndOpens()
    {
        // Levels 1 and 2 get every bit of the mask and level 3 is unlocked; the lock must then
        // show exactly for houses whose indexOfLetter is 3 or more.
        Record(1, 127);
        Record(2, 127);
        Unlock(3);
        WP4PageManager map = Map();
        Assert.All(map.buttonParent.Cast<Transform>(), h => Assert.Equal(MWTool.indexOfLetter(h.name) >= 3, h.Find("Lock").gameObject.activeSelf));
        // The expected scroll height, -400, is twice the 200-unit house spacing used in Map.
        Assert.Equal(-400f, map.scenePostion.localPosition.y);
        Assert.Equal("Bgm_Zimuwu", AudioController.instance.bgmSource.clip.name);
        Assert.Equal("WP4.1", Opened(map.buttonParent, "B"));
        Assert.Equal("B", MainLoader.selectedLetter);
        NoExceptions();
    }

    [Fact]
    public void UnlockSpendsConfiguredCoins()
    {
        Record(1, 127);
        // 49 coins is one short of the 50 named in the refusal, so the first OK leaves the coins
        // at 49; adding 1 lets the second OK spend all 50, raise the unlocked count to 2 and load
        // WP4.1.
        DataManager.instance.earnCoin(49);
        Button b = Child(Map().buttonParent, "B");
        Tap(b);
        Assert.Equal("是否解锁这个字母?", Box.messageText.text);
        Tap(Box.btnOk);
        Assert.Equal("您的金币不足50", Box.messageText.text);
        Assert.Equal(49, Coins());

        DataManager.instance.earnCoin(1);
        Tap(b);
        Tap(Box.btnOk);
        // A frame runs before the coin and scene checks so the load after OK is recorded.
        Player.Frame();
        Assert.Equal(0, Coins());
        Assert.Equal(2, DataManager.instance.data.unlockedLetterHouse.Get());
        Assert.Equal(new[] { "WP4.1" }, Player.LoadedScenes);
    }

    [Fact]
    public void FreeBoundOrderRuleDebugMode()
    {
        // With no earlier level recorded, tapping B is refused even with 500 coins; debugMode 1
        // lifts the order rule, so the same tap asks for confirmation.
        DataManager.instance.earnCoin(500);
        WP4PageManager map = Map();
        Tap(Child(map.buttonParent, "B"));
        Assert.Equal("请先学完前面的字母!", Box.messageText.text);
        GlobalSetting.instance.getConfig().debugMode = 1;
        Tap(Child(map.buttonParent, "B"));
        Assert.Equal("是否解锁这个字母?", Box.messageText.text);

        // Past the free letters only the shop opens.
        for (int level = 1; level <= 5; level++) Record(level, 127);
        // Levels 1 to 5 are finished and 5 unlocked, yet F still only offers the shop: after OK a
        // URL open is logged, while the unlocked count, coins and scenes stay unchanged.
        Unlock(5);
        Tap(Child(map.buttonParent, "F"));
        Assert.Equal("请到商城购买自然拼读卡套装,然后继续学习.", Box.messageText.text);
        Tap(Box.btnOk);
        Player.Frame();
        Assert.Contains("OpenURL: https://shop.example", Player.Log);
        Assert.Equal(5, DataManager.instance.data.unlockedLetterHouse.Get());
        Assert.Equal(500, Coins());
        Assert.Empty(Player.LoadedScenes);
    }

    [Fact]
    public void TestButtonAndBack()
    {
        // The Test button is refused with 25 houses unlocked and accepted at 26; it loads
        // TestModel and sets isTestSwitch, which building the map again clears.
        Unlock(25);
        Button test = Child(Map(), "Test");
        Tap(test);
        Assert.Equal("请先学完前面的字母!", Box.messageText.text);
        Unlock(26);
        Tap(test);
        Tap(Box.btnOk);
        Player.Frame();
        Assert.True(WP4PageManager.isTestSwitch);
        Assert.Equal(new[] { "TestModel" }, Player.LoadedScenes);

        WP4PageManager map = Map();
        Assert.False(WP4PageManager.isTestSwitch);
        Assert.Equal("WP2", Opened(map, "Back"));
        Assert.Equal("Bgm_WP2", AudioController.instance.bgmSource.clip.name);
    }
}

public class LetterLessonLockTests : World
{
    [Fact]
    public void FirstOpenOthersDimmed()
    {
        GameObject root = Boot.Root("WP5.1");
        for (int i = 0; i < 4; i++) Boot.NewButton("Lesson" + i, root.transform);
        Shackles shackles = root.AddComponent<Shackles>();
        // With unlockName 2 the first two lessons keep full alpha and stay enabled; the other two
        // drop to 0.2 alpha and are disabled, so tapping Lesson3 loads nothing.
        shackles.unlockName = 2;
        Open(shackles);
        Button[] lessons = root.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { 1f, 1f, 0.2f, 0.2f }, lessons.Select(b => b.GetComponent<Image>().color.a));
        Assert.Equal(new[] { true, true, false, false }, lessons.Select(b => b.enabled));
        Assert.Null(Opened(root.transform, "Lesson3"));
        Assert.Equal("WP5.1.1", Opened(root.transform, "Lesson1"));
    }
}

public class LetterMenuTests : World
{
    [Fact]
    public void GreyForUnfinishedAndButtons()
    {
        Pick("C");
        // Level 3 gets every bit except DanceWord: Jump keeps no material, while Sing and its
        // Label use the grey material, and showShareScreen stays false until DanceWord is recorded
        // as well.
        Record(3, 127 - (int)RecordType.DanceWord);
        WP41PageManager menu = LetterMenu();
        Material grey = MWTool.getMaterialGrey();
        Assert.Null(menu.btnJumpImage.material);
        Assert.Same(grey, menu.btnSingImage.material);
        Assert.Same(grey, menu.btnSingImage.transform.Find("Label").GetComponent<Image>().material);
        Assert.False(menu.showShareScreen());
        Record(3, (int)RecordType.DanceWord);
        Assert.True(menu.showShareScreen());

        // Game loads WP4.4, fills the test-model dictionary and sets both play-game flags.
        Assert.Equal("WP4.4", Opened(LetterMenu(), "Game"));
        Assert.NotNull(ConfigManager.instance.dictTestModel);
        Assert.True(TestModel2ndController.playGame && WP41PageManager.isPlayGameButton);
        Assert.Equal("WP4.2", Opened(LetterMenu(), "Jump"));
        Assert.Equal("WP4.3", Opened(LetterMenu(), "Sing"));
        Assert.Equal("WP4", Opened(LetterMenu(), "Back"));
    }
}

public class LetterActivitiesTests : World
{
    [Fact]
    public void GreyForUnfinishedAndButtons()
    {
        Pick("D");
        // D has only LoseWayLetter, so in Learn, Maze, Dance order only Maze is not grey.
        Record(4, (int)RecordType.LoseWayLetter);
        WP42Manager menu = Activities();
        Assert.All(menu.buttons, b => Assert.Equal("D", b.sprite.name));
        Assert.Equal(new[] { true, false, true }, menu.buttons.Select(b => b.material == MWTool.getMaterialGrey()));

        Assert.Equal("WP421", Opened(Activities(), "Learn"));
        Assert.True(WP42Manager._isLearnLetter);
        Assert.Equal("WP4.2.2", Opened(Activities(), "Maze"));
        Assert.Equal("WP4.1", Opened(Activities(), "Back"));
        // Dance waits before loading: the scene is still WP4.1 at 2.9 s and WP4.2.3 by 3.1 s.
        Assert.Equal("WP4.1", Opened(Activities(), "Dance"));
        Player.Run(2.9f);
        Assert.Equal("WP4.1", Scene());
        Player.Run(0.2f);
        Assert.Equal("WP4.2.3", Scene());
    }
}

public class LetterLearnTests : World
{
    [Fact]
    public void TilesThenPicturePaysOnce()
    {
        Pick("B");
        // Set as when the learn page is reached from the activities menu.
        WP42Manager._isLearnLetter = true;
        WP421Controller learn = Learn();
        Button[] tiles = learn.buttonParent.GetComponentsInChildren<Button>();
        Assert.Equal("B", learn.wordImage.sprite.name);
        Assert.Equal("B roccoli", learn.firstLetter.text + " " + learn.otherLetter.text);
        Assert.Equal("BbBbBbBbB", string.Concat(tiles.Select(t => t.GetComponentInChildren<Text>().text)));

        // A picture tap before the tiles are done plays nothing; each tile then says "B" and
        // hides.
        Tap(learn.wordImage);
        Player.Run(1.5f);
        Assert.Null(Voice());
        foreach (Button tile in tiles)
        {
            Tap(tile);
            Assert.Equal("B", Voice());
            Assert.False(tile.gameObject.activeSelf);
        }
        // Two picture taps still pay once: after 1.1 s LearnLetter is stored for level 2 with 10
        // coins, and WP4.2.2 loads between 5.4 and 5.7 s after the taps.
        Tap(learn.wordImage);
        Tap(learn.wordImage);
        Assert.Equal("Broccoli", Voice());
        Player.Run(1.1f);
        Assert.True(Done(2, RecordType.LearnLetter));
        Assert.Equal(10, Coins());
        Player.Run(4.3f);
        Assert.Empty(Player.LoadedScenes);
        Player.Run(0.3f);
        Assert.Equal(new[] { "WP4.2.2" }, Player.LoadedScenes);
        NoExceptions();
    }

    [Fact]
    public void HintHandOnlyWhenIdle()
    {
        // Two learn pages run side by side; only the untouched one shows the hand, between 7.8 and
        // 8.1 s, and the one with a tapped tile never does.
        WP421Controller idle = Learn(), busy = Learn();
        Tap(busy.buttonParent.GetComponentInChildren<Button>());
        Player.Run(7.8f);
        Assert.False(idle.notifyHand.activeSelf);
        Player.Run(0.3f);
        Assert.True(idle.notifyHand.activeSelf);
        Assert.False(busy.notifyHand.activeSelf);
    }
}

public class LetterCorrectPageTests : World
{
    [Fact]
    public void CorrectHidesGridThenMaze()
    {
        // Correct hides the grid at once and loads WP4.2.2 between 0.9 and 1.1 s later.
        WP421PageManager page = Boot.Root("WP421").AddComponent<WP421PageManager>();
        GameObject grid = Boot.Add<GridLayoutGroup>("Grid", page.transform).gameObject;
        Btn("Correct", page.transform, b => page.OnCorrectButtonClick());
        Tap(Child(Open(page), "Correct"));
        Assert.False(grid.activeSelf);
        Player.Run(0.9f);
        Assert.Empty(Player.LoadedScenes);
        Player.Run(0.2f);
        Assert.Equal(new[] { "WP4.2.2" }, Player.LoadedScenes);
    }
}

public class MazeTests : World
{
    [Fact]
    public void AllLettersPayAndDance()
    {
        Pick("B");
        WP422Manager game = Maze();
        // For B the manager places the Group1 prefab, and all three letter texts read "B".
        Transform maze = game.panel.Find("Maze");
        Assert.NotNull(maze.Find("Group1"));
        GameObject letters = maze.Find("Letters").gameObject;
        Text[] texts = letters.GetComponentsInChildren<Text>(true);
        Assert.All(texts, t => Assert.Equal("B", t.text));
        // The intro clip plays once within 2.3 s while the letters stay hidden; by 2.7 s the
        // letters and the girl show, and by 3.8 s the girl is gone.
        Assert.Equal(new[] { "broccoli lose way" }, Heard(2.3f));
        Assert.False(letters.activeSelf);
        Player.Run(0.4f);
        Assert.True(letters.activeSelf && game.tfSpiritGirl.gameObject.activeSelf);
        Player.Run(1.1f);
        Assert.False(game.tfSpiritGirl.gameObject.activeSelf);

        // Repeated taps on the first and third letters must not finish the maze early or pay
        // twice: tpr shows only once all three are hit, and exactly 10 coins are paid.
        Tap(texts[0]);
        Tap(texts[0]);
        Tap(texts[1]);
        Assert.False(game.tpr.activeSelf);
        Tap(texts[2]);
        Tap(texts[2]);
        Assert.True(game.tpr.activeSelf);
        Assert.True(Done(2, RecordType.LoseWayLetter));
        Assert.Equal(10, Coins());
        Player.Run(1.1f);
        Assert.False(game.tpr.activeSelf);
        Assert.Equal("WP4.2", Opened(game, "Back"));
        NoExceptions();
    }

    [Fact]
    public void PrefabByLetterGroup()
    {
        // Letters for groups 0 to 8 in order; each maze is destroyed and a frame is run before the
        // next one is built.
        string[] letters = { "A", "W", "T", "U", "Y", "Q", "K", "Z", "V" };
        for (int group = 0; group < 9; group++)
        {
            Pick(letters[group]);
            WP422Manager game = Maze();
            Assert.NotNull(game.panel.Find("Maze/Group" + group));
            UnityEngine.Object.Destroy(game.gameObject);
            Player.Frame();
        }
    }
}

public class DanceTests : World
{
    [Fact]
    public void ASecondCopyOfALetterHintShowsTheLetter()
    {
        UIController ui = Boot.Add<UIController>("UI");
        ui.imageList = new List<GameObject> { Boot.Add<AlphaTween>("Hint1").gameObject, Boot.Add<AlphaTween>("Hint2").gameObject };
        ui.imageList.ForEach(hint => hint.AddComponent<Image>());
        // A hint named with "_ex" shows the same sprite as the plain letter, so "a" and "a_ex"
        // both show "a".
        ui.setImageNotify(new List<string> { "a", "a_ex" });
        Assert.Equal(new[] { "a", "a" }, ui.imageList.Select(hint => hint.GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void NinthAnimationPaysAndReturns()
    {
        Pick("D");
        WP423ARCtrl dance = Dance();
        UIController ui = UIController.instance;
        RawImage prompt = dance.GetComponentInChildren<RawImage>();
        // Halfway into its fade the prompt's alpha lies between 0.3 and 0.7; showing card D starts
        // tpr, hides the card hint and says "D".
        Player.Run(0.5f);
        Assert.InRange(prompt.color.a, 0.3f, 0.7f);
        ARCameraSim.Show("D");
        Assert.True(dance.tpr.activeSelf);
        Assert.False(ui.imageTarget.gameObject.activeSelf);
        Assert.Equal("D", Voice());
        // The prompt is clear by 8.5 s and the notify shows between 8.5 and 9.5 s, when
        // DanceLetter is stored for level 4 with 10 coins; WP4.1 loads 4 s later.
        Player.Run(8.5f);
        Assert.Equal(0f, prompt.color.a);
        Assert.False(ui.notify.activeSelf);
        Player.Run(1f);
        Assert.True(ui.notify.activeSelf);
        Assert.True(Done(4, RecordType.DanceLetter));
        Assert.Equal(10, Coins());
        Player.Run(4f);
        Assert.Equal(new[] { "WP4.1" }, Player.LoadedScenes);
        NoExceptions();
    }

    [Fact]
    public void NoCardLostAndFlippedCard()
    {
        Pick("D");
        WP423ARCtrl dance = Dance();
        // Without a card the download text and the "NoCard" voice come between 9.8 and 10.1 s.
        Player.Run(9.8f);
        Assert.False(dance._NotifyText_1.activeSelf);
        Player.Run(0.3f);
        Assert.Equal("NoCard", Voice());
        Assert.True(dance._NotifyText_1.activeSelf);

        ARCameraSim.Show("D");
        // Losing the card after 4.5 s stops tpr with nothing stored; the flipped card restarts it,
        // and its notify appears between 4 and 5.5 s later.
        Player.Run(4.5f);
        ARCameraSim.Hide("D");
        Assert.False(dance.tpr.activeSelf);
        Assert.False(Done(4, RecordType.DanceLetter));
        Assert.Equal(0, Coins());
        ARCameraSim.Show("D_flipped");
        Assert.True(dance.tpr.activeSelf);
        Player.Run(4f);
        Assert.False(UIController.instance.notify.activeSelf);
        Player.Run(1.5f);
        Assert.True(UIController.instance.notify.activeSelf);

        // With downlaodCardNotify 0, a new dance page never shows the download text, even after
        // 10.5 s.
        GlobalSetting.instance.getConfig().downlaodCardNotify = 0;
        UnityEngine.Object.Destroy(dance.gameObject);
        dance = Dance();
        Player.Run(10.5f);
        Assert.False(dance._NotifyText_1.activeSelf);
    }
}

public class LetterWordMenuTests : World
{
    [Fact]
    public void GreyForUnfinishedAndButtons()
    {
        // No model to download.
        foreach (string word in MWDefine.arrWordsEx.Concat(MWDefine.getAllWords().Values.SelectMany(w => w).Select(MWDefine.wordEx)))
            File.WriteAllBytes(Path.Combine(dataPath, word + ".assetbundle"), new byte[0]);
        // E has LearnWord and DanceWord, so of the three word buttons only the middle one is grey;
        // each shows the E sprite and the word "eggplant".
        Pick("E");
        Record(5, (int)(RecordType.LearnWord | RecordType.DanceWord));
        WP43Manager menu = WordMenu();
        Assert.All(menu.buttonsImage, b => Assert.Equal("E", b.sprite.name));
        Assert.All(menu.buttonsText, t => Assert.Equal("eggplant", t.text));
        Assert.Equal(new[] { false, true, false }, menu.buttonsImage.Select(b => b.material == MWTool.getMaterialGrey()));

        Assert.Equal("WP4.3.1", Opened(WordMenu(), "Word0"));
        Assert.Equal("WP4.3.2", Opened(WordMenu(), "Word1"));
        Assert.Equal("WP4.1", Opened(WordMenu(), "Back"));
        // Word2 first stays on WP4.1, without starting a download, then loads WP4.3.3 between 2.9
        // and 3.1 s.
        Assert.Equal("WP4.1", Opened(WordMenu(), "Word2"));
        Assert.False(DownloadManager.instance.downloading);
        Player.Run(2.9f);
        Assert.Equal("WP4.1", Scene());
        Player.Run(0.2f);
        Assert.Equal("WP4.3.3", Scene());
        NoExceptions();
    }
}

public class DoorTests : World
{
    static string Letter(GameObject slot) => slot.transform.Find("Image").GetComponent<Image>().sprite.name;
    /// <summary>
    /// Builds a word's clip name from the letter plus the rest of its arrWords entry; if the entry
    /// is "apple", Word("A") gives "Apple".
    /// </summary>
    static string Word(string letter) => letter + MWDefine.arrWords[MWTool.indexOfLetter(letter)].Substring(1);

    [Fact]
    public void WrongShowsRightPaysOnce()
    {
        Pick("A");
        WP43Manager._isLoseWayWord = true;
        WP514Controller.isTests = false;
        // WP4.3.2 is loaded as the current scene before the game is built inside it.
        SceneManager.LoadScene("WP4.3.2");
        Player.Frame();
        WP432Controller game = Doors();
        List<string> letters = game.targetList.Select(Letter).ToList();
        // The slot after the right one, modulo 3, is never the right one.
        int right = letters.IndexOf("A"), wrong = (right + 1) % 3;
        Assert.Equal(new[] { "A", "B", "C" }, letters.OrderBy(l => l));
        Assert.Equal("<color=#FF0000>A</color>pple", game.targetList[right].GetComponentsInChildren<Text>()[1].text);

        // A tap on slot 0 comes while the intro plays; the checks after it expect the intro, then
        // the three words in slot order, then "Apple", with the question and every door shown.
        Tap(game.targetList[0].transform);
        Assert.Equal(new[] { "WP432" }.Concat(letters.Select(Word)), Heard(4.1f).Take(4));
        Assert.Equal("Apple", Voice());
        Assert.True(game.currentTarget.activeSelf);
        Assert.All(game.doorList, d => Assert.True(d.activeSelf));
        // The finger appears between 7.8 and 8.1 s, over the right door.
        Player.Run(7.8f);
        Assert.False(game.fingerTarget.activeSelf);
        Player.Run(0.3f);
        Assert.True(game.fingerTarget.activeSelf);
        Assert.Equal(game.doorList[right].transform.position, game.fingerTarget.transform.position);

        // A wrong tap hides the finger, plays the wrong sound and that slot's word, and hides its
        // door for under 3.1 s.
        Tap(game.targetList[wrong].transform);
        Assert.False(game.fingerTarget.activeSelf);
        Assert.True(game.wrongSound.isPlaying);
        Assert.Equal(Word(letters[wrong]), Voice());
        Assert.False(game.doorList[wrong].activeSelf);
        Player.Run(3.1f);
        Assert.True(game.doorList[wrong].activeSelf);

        // A double tap on the right slot plays Correct then Apple only once, stores LoseWayWord
        // for level 1 with 10 coins, and WP4.3.3 loads within 2 s.
        Tap(game.targetList[right].transform);
        Tap(game.targetList[right].transform);
        Assert.Equal(new[] { "Correct", "Apple" }, Heard(2.1f));
        Assert.True(Done(1, RecordType.LoseWayWord));
        Assert.Equal(10, Coins());
        Player.Run(2f);
        Assert.Equal("WP4.3.3", Scene());
        NoExceptions();
    }

    [Fact]
    public void InATestReportsCompletion()
    {
        Pick("Z");
        // In test mode the slots show X, Y and Z; after 4 s the audio button is on with "zucchini"
        // as its clip, and no finger shows even after 13 s.
        WP514Controller.isTests = true;
        WP43Manager._isLoseWayWord = false;
        WP432Controller game = DoorsInTest();
        List<TestType> done = new List<TestType>();
        game.onTestComplete = done.Add;
        List<string> letters = game.targetList.Select(Letter).ToList();
        Assert.Equal(new[] { "X", "Y", "Z" }, letters.OrderBy(l => l));
        Player.Run(4f);
        Assert.True(TestModelUICtrl.instance.AudioButton.activeSelf);
        Assert.Equal("zucchini", TestModelUICtrl.instance.currentWordOrLetterAudio.name);
        Player.Run(9f);
        Assert.False(game.fingerTarget.activeSelf);

        // Tapping Z reports FindDoor between 3.9 and 4.1 s later, with no coins paid and no scene
        // loaded.
        Tap(game.targetList[letters.IndexOf("Z")].transform);
        Player.Run(3.9f);
        Assert.Empty(done);
        Player.Run(0.2f);
        Assert.Equal(new[] { TestType.FindDoor }, done);
        Assert.Equal(0, Coins());
        Assert.Empty(Player.LoadedScenes);
    }
}
