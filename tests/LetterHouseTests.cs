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

/// <summary>
/// The letter-house scenes, built and wired as their Unity scenes wire them.
/// </summary>
static class LetterHouseScenes
{
    public static void Tap(Component c)
    {
        ExecuteEvents.Execute(c.gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);
    }

    public static Button Btn(string name, Transform parent, Action<Button> onClick)
    {
        Button b = Boot.NewButton(name, parent);
        b.onClick.AddListener(() => onClick(b));
        return b;
    }

    public static Button Child(Component c, string path)
    {
        return c.transform.Find(path).GetComponent<Button>();
    }

    // An Image with a "Label" Image under it, as the menu buttons are drawn.
    public static Image Labelled(string name, Transform parent, Action<Button> onClick)
    {
        Button b = Btn(name, parent, onClick);
        Boot.Add<Image>("Label", b.transform);
        return b.GetComponent<Image>();
    }

    public static string Voice()
    {
        AudioClip clip = AudioController.instance.audioSource.clip;
        return clip == null ? null : clip.name;
    }

    // Runs frames; the clips started on the voice source, one entry per change of clip.
    public static List<string> Heard(float seconds)
    {
        List<string> heard = new List<string>();
        for (double end = Time.time + seconds; Time.time < end - 1e-6;)
        {
            Player.Frame();
            string now = Voice();
            if (now != null && (heard.Count == 0 || heard[heard.Count - 1] != now)) heard.Add(now);
        }
        return heard;
    }

    public static void Record(int level, int mask)
    {
        DataManager.instance.setLetterHouseLevelValue(level, (RecordType)mask);
    }

    public static WP4PageManager Map()
    {
        GameObject root = Boot.Root("WP4");
        WP4PageManager map = root.AddComponent<WP4PageManager>();
        Transform content = Boot.Node("Content", Boot.Add<ScrollRect>("Scroll", root.transform).transform).transform;
        map.buttonParent = Boot.Node("Houses", content).transform;
        for (int i = 0; i < 26; i++)
        {
            Button house = Btn(MWDefine.arrLetters[i], map.buttonParent, map.OnBtnClick);
            house.transform.localPosition = new Vector3(0, 200 * i, 0);
            Boot.Node("Lock", house.transform);
        }
        Btn("Test", root.transform, map.OnBtnClick);
        Btn("Back", root.transform, b => map.OnBackClick());
        root.SetActive(true);
        Player.Frame();
        return map;
    }

    public static WP41PageManager LetterMenu()
    {
        GameObject root = Boot.Root("WP4.1");
        WP41PageManager menu = root.AddComponent<WP41PageManager>();
        menu.btnJumpImage = Labelled("Jump", root.transform, b => menu.OnBtnJumpClick());
        menu.btnSingImage = Labelled("Sing", root.transform, b => menu.OnBtnSingClick());
        menu.btnGameImage = Labelled("Game", root.transform, b => menu.OnBtnGameClick());
        Btn("Back", root.transform, b => menu.OnBackClick());
        root.SetActive(true);
        Player.Frame();
        return menu;
    }

    public static WP42Manager LetterActivities()
    {
        GameObject root = Boot.Root("WP4.2");
        WP42Manager menu = root.AddComponent<WP42Manager>();
        menu.buttons = new[] { Labelled("Learn", root.transform, b => menu.OnBtnXZMClick()),
            Labelled("Maze", root.transform, b => menu.OnBtnMLDZMClick()),
            Labelled("Dance", root.transform, b => menu.OnBtnTWDZMClick()) };
        Btn("Back", root.transform, b => menu.Back());
        root.SetActive(true);
        Player.Frame();
        return menu;
    }

    public static WP421Controller Learn()
    {
        GameObject root = Boot.Root("WP421");
        WP421Controller learn = root.AddComponent<WP421Controller>();
        learn.wordImage = Boot.Add<Image>("Picture", root.transform);
        learn.firstLetter = Boot.Add<Text>("First", root.transform);
        learn.otherLetter = Boot.Add<Text>("Other", root.transform);
        learn.buttonParent = Boot.Add<GridLayoutGroup>("Tiles", root.transform).gameObject;
        for (int i = 0; i < 9; i++) Btn("Tile" + i, learn.buttonParent.transform, learn.OnBtnClick);
        learn.notifyHand = Boot.Node("Hand", root.transform);
        learn.notifyHand.SetActive(false);
        root.SetActive(true);
        Player.Frame();
        return learn;
    }

    // Nine maze prefabs, each marked "Group<i>", with three letters under "Letters".
    public static WP422Manager Maze()
    {
        GameObject root = Boot.Root("WP4.2.2");
        WP422Manager maze = root.AddComponent<WP422Manager>();
        maze.mazePrefabs = new List<GameObject>();
        for (int i = 0; i < 9; i++)
        {
            GameObject prefab = Boot.Root("Maze" + i);
            prefab.AddComponent<MazeController>();
            Boot.Node("Group" + i, prefab.transform);
            Transform letters = Boot.Node("Letters", prefab.transform).transform;
            for (int j = 0; j < 3; j++) Boot.Add<Text>("Letter" + j, letters);
            maze.mazePrefabs.Add(Player.Prefab(prefab));
        }
        maze.panel = Boot.Node("Panel", root.transform).transform;
        maze.tfSpiritGirl = Boot.Node("Girl", root.transform).transform;
        maze.tfSpiritGirl.position = new Vector3(-90, 0, 0);
        maze.tpr = Boot.Node("Tpr", root.transform);
        maze.tpr.AddComponent<Animator>();
        maze.animController = maze.tpr.AddComponent<AnimationCtr>();
        maze.tpr.SetActive(false);
        Btn("Back", root.transform, b => maze.OnBackClick());
        root.SetActive(true);
        Player.Frame();
        return maze;
    }

    public static WP423ARCtrl Dance()
    {
        GameObject root = Boot.Root("WP4.2.3");
        UIController ui = Boot.Add<UIController>("UI", root.transform);
        ui.imageTarget = Boot.Add<Image>("CardHint", ui.transform);
        ui.notify = Boot.Node("Notify", ui.transform);
        ui.notify.SetActive(false);
        WP423ARCtrl ar = root.AddComponent<WP423ARCtrl>();
        ar.tpr = Boot.Node("Tpr", root.transform);
        ar.tpr.AddComponent<Animator>();
        ar.animationController = ar.tpr.AddComponent<AnimationCtr>();
        ar.tpr.SetActive(false);
        ar.imageTargetBehaviour = Boot.Add<ImageTargetBehaviour>("Target", root.transform);
        ar.imageTargetBehaviour2 = Boot.Add<ImageTargetBehaviour>("TargetFlipped", root.transform);
        ar._NotifyText_1 = Boot.Node("DownloadText", root.transform);
        WP423PageManager page = Boot.Add<WP423PageManager>("Page", root.transform);
        page.promptimage = Boot.Add<RawImage>("Prompt", page.transform);
        page.arGameObject = Boot.Add<MeshRenderer>("Model", ar.imageTargetBehaviour.transform).gameObject;
        page.arGameObject.GetComponent<MeshRenderer>().enabled = false;
        root.SetActive(true);
        Player.Frame();
        return ar;
    }

    public static WP43Manager WordMenu()
    {
        GameObject root = Boot.Root("WP4.3");
        WP43Manager menu = root.AddComponent<WP43Manager>();
        Action<Button>[] taps = { b => menu.OnBtnXDCClick(), b => menu.OnBtnMLDDCClick(), b => menu.OnBtnTWDDCClick() };
        menu.buttonsImage = new Image[3];
        menu.buttonsText = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            Button b = Btn("Word" + i, root.transform, taps[i]);
            menu.buttonsImage[i] = b.GetComponent<Image>();
            menu.buttonsText[i] = b.GetComponentInChildren<Text>();
        }
        Btn("Back", root.transform, b => menu.Back());
        root.SetActive(true);
        Player.Frame();
        return menu;
    }

    // Three slots (picture with its word, shadow, button) each behind a door at its own place.
    public static WP432Controller Doors()
    {
        GameObject root = Boot.Root("Doors");
        WP432Controller game = root.AddComponent<WP432Controller>();
        game.targetList = new List<GameObject>();
        game.doorList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            Button target = Btn("Slot" + i, root.transform, b => game.onButtonClick(slot));
            Boot.Add<Text>("Word", Boot.Add<Image>("Image", target.transform).transform);
            Boot.Node("Shadow", target.transform);
            game.targetList.Add(target.gameObject);
            GameObject door = Boot.Node("Door" + i, root.transform);
            door.transform.position = new Vector3(200 * i, 0, 0);
            door.SetActive(false);
            game.doorList.Add(door);
        }
        game.currentTarget = Boot.Node("Question", root.transform);
        Boot.Add<Image>("Image", game.currentTarget.transform);
        Boot.Add<Text>("Word", game.currentTarget.transform);
        game.fingerTarget = Boot.Node("Finger", root.transform);
        game.fingerTarget.SetActive(false);
        game.wrongSound = root.AddComponent<AudioSource>();
        game.wrongSound.clip = Resources.Load<AudioClip>("Audio/Effect/Wrong");
        root.SetActive(true);
        Player.Frame();
        return game;
    }

    // The door game as the test model hosts it: the test UI with its audio button.
    public static WP432Controller DoorsInTest()
    {
        GameObject ui = Boot.Root("TestUI");
        TestModelUICtrl ctrl = ui.AddComponent<TestModelUICtrl>();
        ctrl.spellCard = Boot.Node("SpellCard", ui.transform);
        ctrl.titleArCardObj = Boot.Node("TitleCard", ui.transform);
        ctrl.AudioButton = Boot.Node("AudioButton", ui.transform);
        ui.SetActive(true);
        return Doors();
    }
}

public class LetterMapTests : World
{
    [Fact]
    public void MapLocksScrollsPlaysAndOpensUnlockedHouse()
    {
        LetterHouseScenes.Record(1, 127);
        LetterHouseScenes.Record(2, 127);
        DataManager.instance.unlockLetterHouse(3);
        WP4PageManager map = LetterHouseScenes.Map();

        foreach (Transform house in map.buttonParent)
        {
            Assert.Equal(MWTool.indexOfLetter(house.name) >= 3, house.Find("Lock").gameObject.activeSelf);
        }
        Assert.Equal("C", map.currentLetter);
        Assert.Equal(-400f, map.scenePostion.localPosition.y);
        Assert.Equal("Bgm_Zimuwu", AudioController.instance.bgmSource.clip.name);

        LetterHouseScenes.Tap(LetterHouseScenes.Child(map.buttonParent, "B"));
        Player.Frame();
        Assert.Equal("B", MainLoader.selectedLetter);
        Assert.Equal("WP4.1", Player.LoadedScenes.Last());
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void UnlockSpendsExactlyTheConfiguredCoins()
    {
        NotifyWindow box = NotifyWindow.instance;
        LetterHouseScenes.Record(1, 127);
        DataManager.instance.earnCoin(49);
        WP4PageManager map = LetterHouseScenes.Map();
        Button b = LetterHouseScenes.Child(map.buttonParent, "B");

        LetterHouseScenes.Tap(b);
        Assert.Equal("是否解锁这个字母?", box.messageText.text);
        Assert.True(box.btnCancel.gameObject.activeSelf);
        LetterHouseScenes.Tap(box.btnOk);
        Assert.Equal("您的金币不足50", box.messageText.text);
        Assert.Equal(49, DataManager.instance.data.coin.Get());

        DataManager.instance.earnCoin(1);
        LetterHouseScenes.Tap(b);
        LetterHouseScenes.Tap(box.btnOk);
        Player.Frame();
        Assert.Equal(0, DataManager.instance.data.coin.Get());
        Assert.Equal(2, DataManager.instance.data.unlockedLetterHouse.Get());
        Assert.Equal(new[] { "WP4.1" }, Player.LoadedScenes);
    }

    [Fact]
    public void FreeBoundAndOrderRuleWithDebugModeException()
    {
        NotifyWindow box = NotifyWindow.instance;
        DataManager.instance.earnCoin(500);
        WP4PageManager map = LetterHouseScenes.Map();

        // The order rule: the previous letter is not learned.
        LetterHouseScenes.Tap(LetterHouseScenes.Child(map.buttonParent, "B"));
        Assert.Equal("请先学完前面的字母!", box.messageText.text);
        Assert.False(box.btnCancel.gameObject.activeSelf);
        GlobalSetting.instance.getConfig().debugMode = 1;
        LetterHouseScenes.Tap(LetterHouseScenes.Child(map.buttonParent, "B"));
        Assert.Equal("是否解锁这个字母?", box.messageText.text);

        // Past the free letters, coins and the order rule do not open a house: the shop does.
        for (int level = 1; level <= 5; level++) LetterHouseScenes.Record(level, 127);
        DataManager.instance.unlockLetterHouse(5);
        LetterHouseScenes.Tap(LetterHouseScenes.Child(map.buttonParent, "F"));
        Assert.Equal("请到商城购买自然拼读卡套装,然后继续学习.", box.messageText.text);
        LetterHouseScenes.Tap(box.btnOk);
        Player.Frame();
        Assert.Contains("OpenURL: https://shop.example", Player.Log);
        Assert.Equal(5, DataManager.instance.data.unlockedLetterHouse.Get());
        Assert.Equal(500, DataManager.instance.data.coin.Get());
        Assert.Empty(Player.LoadedScenes);
    }

    [Fact]
    public void TestButtonNeedsAllHousesAndBackGoesToMainMenu()
    {
        NotifyWindow box = NotifyWindow.instance;
        DataManager.instance.unlockLetterHouse(25);
        WP4PageManager map = LetterHouseScenes.Map();
        Button test = LetterHouseScenes.Child(map, "Test");
        LetterHouseScenes.Tap(test);
        Assert.Equal("请先学完前面的字母!", box.messageText.text);

        DataManager.instance.unlockLetterHouse(26);
        LetterHouseScenes.Tap(test);
        LetterHouseScenes.Tap(box.btnOk);
        Player.Frame();
        Assert.True(WP4PageManager.isTestSwitch);
        Assert.Equal(new[] { "TestModel" }, Player.LoadedScenes);

        map = LetterHouseScenes.Map();
        Assert.False(WP4PageManager.isTestSwitch);
        LetterHouseScenes.Tap(LetterHouseScenes.Child(map, "Back"));
        Assert.Equal("Bgm_WP2", AudioController.instance.bgmSource.clip.name);
        Player.Frame();
        Assert.Equal("WP2", Player.LoadedScenes.Last());
    }
}

public class LetterLessonLockTests : World
{
    [Fact]
    public void FirstButtonsOpenTheLessonOthersAreDimmed()
    {
        GameObject root = Boot.Root("WP5.1");
        for (int i = 0; i < 4; i++) Boot.NewButton("Lesson" + i, root.transform);
        root.AddComponent<Shackles>().unlockName = 2;
        root.SetActive(true);
        Button[] lessons = root.GetComponentsInChildren<Button>();

        Assert.Equal(new[] { 1f, 1f, 0.2f, 0.2f }, lessons.Select(b => b.GetComponent<Image>().color.a));
        Assert.Equal(new[] { true, true, false, false }, lessons.Select(b => b.enabled));
        LetterHouseScenes.Tap(lessons[3]);
        Player.Frame();
        Assert.Empty(Player.LoadedScenes);
        LetterHouseScenes.Tap(lessons[1]);
        Player.Frame();
        Assert.Equal(new[] { "WP5.1.1" }, Player.LoadedScenes);
    }
}

public class LetterMenuTests : World
{
    static string Opened(string button)
    {
        LetterHouseScenes.Tap(LetterHouseScenes.Child(LetterHouseScenes.LetterMenu(), button));
        Player.Frame();
        return Player.LoadedScenes.Last();
    }

    [Fact]
    public void GreyExactlyForUnfinishedGroupsAndButtonsLoadTheirScenes()
    {
        MainLoader.selectedLetter = "C";
        LetterHouseScenes.Record(3, 127 - (int)RecordType.DanceWord);
        WP41PageManager menu = LetterHouseScenes.LetterMenu();
        Material grey = MWTool.getMaterialGrey();

        Assert.Null(menu.btnJumpImage.material);
        Assert.Null(menu.btnJumpImage.transform.Find("Label").GetComponent<Image>().material);
        Assert.Same(grey, menu.btnSingImage.material);
        Assert.Same(grey, menu.btnSingImage.transform.Find("Label").GetComponent<Image>().material);
        Assert.Null(menu.btnGameImage.material);
        Assert.False(menu.showShareScreen());
        LetterHouseScenes.Record(3, (int)RecordType.DanceWord);
        Assert.True(menu.showShareScreen());

        Assert.Null(ConfigManager.instance.dictTestModel);
        Assert.Equal("WP4.4", Opened("Game"));
        Assert.NotNull(ConfigManager.instance.dictTestModel);
        Assert.True(TestModel2ndController.playGame);
        Assert.True(WP41PageManager.isPlayGameButton);
        Assert.Equal("WP4.2", Opened("Jump"));
        Assert.Equal("WP4.3", Opened("Sing"));
        Assert.Equal("WP4", Opened("Back"));
    }
}

public class LetterActivitiesTests : World
{
    static WP42Manager Tap(string button)
    {
        WP42Manager menu = LetterHouseScenes.LetterActivities();
        LetterHouseScenes.Tap(LetterHouseScenes.Child(menu, button));
        Player.Frame();
        return menu;
    }

    [Fact]
    public void LogosGreyForUnfinishedAndButtonsLoadTheirScenes()
    {
        MainLoader.selectedLetter = "D";
        LetterHouseScenes.Record(4, (int)RecordType.LoseWayLetter);
        WP42Manager menu = LetterHouseScenes.LetterActivities();
        Assert.All(menu.buttons, b => Assert.Equal("D", b.sprite.name));
        Assert.Equal(new[] { true, false, true }, menu.buttons.Select(b => b.material == MWTool.getMaterialGrey()));

        Tap("Learn");
        Assert.Equal("WP421", Player.LoadedScenes.Last());
        Assert.True(WP42Manager._isLearnLetter);
        Tap("Maze");
        Assert.Equal("WP4.2.2", Player.LoadedScenes.Last());
        Assert.False(WP42Manager._isLearnLetter);
        Assert.True(WP42Manager._isLoseWayLetter);
        Tap("Back");
        Assert.Equal("WP4.1", Player.LoadedScenes.Last());

        Tap("Dance");
        Player.Run(2.9f);
        Assert.Equal("WP4.1", Player.LoadedScenes.Last());
        Player.Run(0.2f);
        Assert.Equal("WP4.2.3", Player.LoadedScenes.Last());
    }
}

public class LetterLearnTests : World
{
    [Fact]
    public void NineTilesThenPictureRecordsPaysOnceAndMovesToMaze()
    {
        MainLoader.selectedLetter = "B";
        WP42Manager._isLearnLetter = true;
        WP421Controller learn = LetterHouseScenes.Learn();
        Button[] tiles = learn.buttonParent.GetComponentsInChildren<Button>();
        Assert.Equal("B", learn.wordImage.sprite.name);
        Assert.Equal("B", learn.firstLetter.text);
        Assert.Equal("roccoli", learn.otherLetter.text);
        Assert.Equal("BbBbBbBbB", string.Concat(tiles.Select(t => t.GetComponentInChildren<Text>().text)));

        LetterHouseScenes.Tap(learn.wordImage);
        Player.Run(1.5f);
        Assert.Null(LetterHouseScenes.Voice());
        foreach (Button tile in tiles)
        {
            LetterHouseScenes.Tap(tile);
            Assert.Equal("B", LetterHouseScenes.Voice());
            Assert.False(tile.gameObject.activeSelf);
        }
        Assert.True(DataManager.instance.canRecordLetterHouse(2, RecordType.LearnLetter));

        LetterHouseScenes.Tap(learn.wordImage);
        LetterHouseScenes.Tap(learn.wordImage);
        Assert.Equal("Broccoli", LetterHouseScenes.Voice());
        Player.Run(1.1f);
        Assert.False(DataManager.instance.canRecordLetterHouse(2, RecordType.LearnLetter));
        Assert.Equal(10, DataManager.instance.data.coin.Get());
        Player.Run(4.3f);
        Assert.Empty(Player.LoadedScenes);
        Player.Run(0.3f);
        Assert.Equal(new[] { "WP4.2.2" }, Player.LoadedScenes);
        Assert.True(WP42Manager._isLoseWayLetter);
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void HintHandOnlyWhenNothingWasTapped()
    {
        MainLoader.selectedLetter = "A";
        WP421Controller idle = LetterHouseScenes.Learn();
        Player.Run(7.8f);
        Assert.False(idle.notifyHand.activeSelf);
        Player.Run(0.3f);
        Assert.True(idle.notifyHand.activeSelf);

        WP421Controller busy = LetterHouseScenes.Learn();
        Player.Run(1f);
        LetterHouseScenes.Tap(busy.buttonParent.GetComponentInChildren<Button>());
        Player.Run(9f);
        Assert.False(busy.notifyHand.activeSelf);
        Assert.Empty(Player.LoadedScenes);
    }
}

public class LetterCorrectPageTests : World
{
    [Fact]
    public void CorrectButtonHidesGridAndLoadsMazeOneSecondLater()
    {
        GameObject root = Boot.Root("WP421");
        WP421PageManager page = root.AddComponent<WP421PageManager>();
        GameObject grid = Boot.Add<GridLayoutGroup>("Grid", root.transform).gameObject;
        LetterHouseScenes.Btn("Correct", root.transform, b => page.OnCorrectButtonClick());
        root.SetActive(true);
        Player.Frame();

        LetterHouseScenes.Tap(LetterHouseScenes.Child(page, "Correct"));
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
    public void LettersShowAfterTheAudioAndAllTappedRecordPayAndDance()
    {
        MainLoader.selectedLetter = "B";
        WP422Manager game = LetterHouseScenes.Maze();
        Transform maze = game.panel.Find("Maze");
        Assert.NotNull(maze.Find("Group1"));
        GameObject letters = maze.Find("Letters").gameObject;
        Text[] texts = letters.GetComponentsInChildren<Text>(true);
        Assert.All(texts, t => Assert.Equal("B", t.text));

        Assert.Equal(new[] { "broccoli lose way" }, LetterHouseScenes.Heard(2.3f));
        Assert.False(letters.activeSelf);
        Player.Run(0.4f);
        Assert.True(letters.activeSelf);
        Assert.True(game.tfSpiritGirl.gameObject.activeSelf);
        Player.Run(1.1f);
        Assert.False(game.tfSpiritGirl.gameObject.activeSelf);

        // The same letter twice counts once.
        LetterHouseScenes.Tap(texts[0]);
        LetterHouseScenes.Tap(texts[0]);
        LetterHouseScenes.Tap(texts[1]);
        Assert.False(game.tpr.activeSelf);
        LetterHouseScenes.Tap(texts[2]);
        Assert.True(game.tpr.activeSelf);
        Assert.False(DataManager.instance.canRecordLetterHouse(2, RecordType.LoseWayLetter));
        Assert.Equal(10, DataManager.instance.data.coin.Get());
        Player.Run(1.1f);
        Assert.False(game.tpr.activeSelf);

        LetterHouseScenes.Tap(LetterHouseScenes.Child(game, "Back"));
        Player.Frame();
        Assert.Equal(new[] { "WP4.2" }, Player.LoadedScenes);
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void PrefabChosenByLetterGroupAndPaidOnce()
    {
        string[] letters = { "A", "W", "T", "U", "Y", "Q", "K", "Z", "V" };
        for (int group = 0; group < 9; group++)
        {
            MainLoader.selectedLetter = letters[group];
            WP422Manager game = LetterHouseScenes.Maze();
            Assert.NotNull(game.panel.Find("Maze/Group" + group));
            UnityEngine.Object.Destroy(game.gameObject);
            Player.Frame();
        }

        MainLoader.selectedLetter = "B";
        LetterHouseScenes.Record(2, (int)RecordType.LoseWayLetter);
        WP422Manager again = LetterHouseScenes.Maze();
        Player.Run(3f);
        foreach (Text t in again.panel.GetComponentsInChildren<Text>()) LetterHouseScenes.Tap(t);
        Assert.True(again.tpr.activeSelf);
        Assert.Equal(0, DataManager.instance.data.coin.Get());
    }
}

public class DanceTests : World
{
    [Fact]
    public void NinthAnimationWithTheCardPaysOnceAndReturns()
    {
        MainLoader.selectedLetter = "D";
        WP423ARCtrl dance = LetterHouseScenes.Dance();
        UIController ui = UIController.instance;
        RawImage prompt = dance.GetComponentInChildren<RawImage>();
        Player.Run(0.5f);
        Assert.InRange(prompt.color.a, 0.3f, 0.7f);
        Assert.True(ui.imageTarget.gameObject.activeSelf);

        ARCameraSim.Show("D");
        Assert.True(dance.tpr.activeSelf);
        Assert.False(ui.imageTarget.gameObject.activeSelf);
        Assert.Equal("D", LetterHouseScenes.Voice());
        dance.imageTargetBehaviour.GetComponentInChildren<MeshRenderer>().enabled = true;
        Player.Run(8.5f);
        Assert.Equal(0f, prompt.color.a);
        Assert.False(ui.notify.activeSelf);
        Player.Run(1f);
        Assert.True(ui.notify.activeSelf);
        Assert.False(DataManager.instance.canRecordLetterHouse(4, RecordType.DanceLetter));
        Assert.Equal(10, DataManager.instance.data.coin.Get());
        ARCameraSim.Hide("D");
        Assert.False(dance.tpr.activeSelf);
        Assert.Equal(10, DataManager.instance.data.coin.Get());
        Player.Run(4f);
        Assert.Equal(new[] { "WP4.1" }, Player.LoadedScenes);
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void LostCardStopsCountingFlippedCardCountsAndNothingIsPaidEarly()
    {
        MainLoader.selectedLetter = "D";
        WP423ARCtrl dance = LetterHouseScenes.Dance();
        ARCameraSim.Show("D");
        Player.Run(4.5f);
        ARCameraSim.Hide("D");
        Assert.False(dance.tpr.activeSelf);
        Assert.True(DataManager.instance.canRecordLetterHouse(4, RecordType.DanceLetter));
        Assert.Equal(0, DataManager.instance.data.coin.Get());
        Player.Run(10f);

        ARCameraSim.Show("D_flipped");
        Assert.True(dance.tpr.activeSelf);
        Player.Run(4f);
        Assert.False(UIController.instance.notify.activeSelf);
        Player.Run(1.5f);
        Assert.True(UIController.instance.notify.activeSelf);
        Assert.Equal(10, DataManager.instance.data.coin.Get());
    }

    [Fact]
    public void NoCardForTenSecondsPromptsAndDownloadTextFollowsTheSetting()
    {
        MainLoader.selectedLetter = "D";
        WP423ARCtrl dance = LetterHouseScenes.Dance();
        Player.Run(9.8f);
        Assert.NotEqual("NoCard", LetterHouseScenes.Voice());
        Assert.False(dance._NotifyText_1.activeSelf);
        Player.Run(0.3f);
        Assert.Equal("NoCard", LetterHouseScenes.Voice());
        Assert.True(dance._NotifyText_1.activeSelf);

        GlobalSetting.instance.getConfig().downlaodCardNotify = 0;
        UnityEngine.Object.Destroy(dance.gameObject);
        dance = LetterHouseScenes.Dance();
        Player.Run(10.5f);
        Assert.Equal("NoCard", LetterHouseScenes.Voice());
        Assert.False(dance._NotifyText_1.activeSelf);
    }
}
