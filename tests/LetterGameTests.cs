using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Boot;

/// <summary>
/// Scenes of the letter games and the 20-question test, wired as the Unity scenes wire them.
/// </summary>
public static class LetterGameScenes
{
    public static void NoErrors()
    {
        Assert.DoesNotContain(Player.Log, l => l.Contains("Exception:"));
    }

    public static string Sound()
    {
        AudioSource a = AudioController.instance.GetAudioSource();
        return a.isPlaying ? a.clip.name : null;
    }

    // Drags the item onto the zone as Unity's input module would: begin, move, drop, end.
    public static void Drag(GameObject item, GameObject zone)
    {
        PointerEventData e = new PointerEventData { pointerDrag = item, position = new Vector2(zone.transform.position.x, zone.transform.position.y) };
        ExecuteEvents.Execute(item, e, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(item, e, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(zone, e, ExecuteEvents.dropHandler);
        ExecuteEvents.Execute(item, e, ExecuteEvents.endDragHandler);
    }

    public static GameObject DragItem(string name, Transform parent, float x)
    {
        GameObject go = Node(name, parent);
        go.transform.position = new Vector3(x, -300, 0);
        go.AddComponent<Image>();
        go.AddComponent<Draggable>();
        go.AddComponent<Dropable>();
        return go;
    }

    public static void Tap(Component c)
    {
        ExecuteEvents.Execute(c.gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);
    }

    public static Button[] Choices(Transform parent)
    {
        Button[] b = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            b[i] = NewButton("Choice" + i, parent);
            Node("Correct", b[i].transform).SetActive(false);
        }
        return b;
    }

    public static Text Label(string name, Transform parent)
    {
        return Add<Text>(name, parent);
    }

    public static GameObject Page(string name, TestType type)
    {
        GameObject page = Root(name);
        page.AddComponent<TestCompleteEvent>().testType = type;
        page.AddComponent<ShowAnimation>();
        return Player.Prefab(page);
    }

    // The TestModel scene: the page controller, the manager, the AR question page, the AR card
    // and the question pages (stand-ins that report when told).
    public static TestModelUICtrl Quiz(bool start)
    {
        foreach (string word in MWDefine.getAllWords().Values.SelectMany(w => w))
        {
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, MWDefine.wordEx(word) + ".assetbundle"), new byte[1]);
        }
        GameObject root = Root("TestModel");
        Transform t = root.transform;
        root.AddComponent<TestManager>().enabled = start;
        TestModelUICtrl ui = root.AddComponent<TestModelUICtrl>();
        ui.testUIParent = Node("Pages", t).transform;
        ui.background = Node("Background", t);
        ui.AudioButton = Node("AudioButton", t);
        ui.progressText = Label("Progress", t);
        ui.clickLetterPrefab = Page("ClickLetter", TestType.ClickLetter);
        ui.dragLetterPrefab = Page("DragLetter", TestType.DragLetter);
        ui.dragImagePrefab = Page("DragImage", TestType.DragImage);
        ui.findDoorPrefab = Page("FindDoor", TestType.FindDoor);
        ui.Title_ClickLetterPrefab = Page("Title1", TestType.Title_ClickLetter);
        ui.ClickWordShowModelImagePrefab = Page("Title2", TestType.Title_ClickWordShowModelImage);
        ui.WP444Prefab = Page("WP444", TestType.ClickLetter);
        GameObject target = Root("ImageTarget");
        target.AddComponent<EasyAR.ImageTargetBehaviour>();
        Player.Prefab(target);
        EasyAR.ImageTrackerBehaviour tracker = Add<EasyAR.ImageTrackerBehaviour>("Tracker", t);

        ui.spellCard = Node("SpellCard", t);
        SpellARCard card = ui.spellCard.AddComponent<SpellARCard>();
        card.imageTargetPrefab = target;
        card.imageTargetParent = Node("Targets", ui.spellCard.transform).transform;
        card.frontCameraLoader = tracker;

        ui.titleArCardObj = Node("ARPage", t);
        ui.titleArCardObj.SetActive(false);
        Transform p = ui.titleArCardObj.transform;
        ui.titleArCardObj.AddComponent<Title_ARCard>().testType = TestType.Title_AR_Image;
        SpellARMgr mgr = ui.titleArCardObj.AddComponent<SpellARMgr>();
        mgr.imageTargetPrefab = target;
        mgr.imageTargetParent = Node("Targets", p).transform;
        mgr.frontCameraLoader = tracker;
        Title_ARCard_UI board = ui.titleArCardObj.AddComponent<Title_ARCard_UI>();
        board.currentButtonNumber = Label("Number", p);
        board.wordGrid = Node("Grid", p);
        board.right = Node("Right", p);
        board.audioBtn = Node("AudioBtn", p);
        board.wordImage = Add<Image>("WordImage", p);
        board.wordImageNull = Add<Image>("Image", Node("WordSprite", p).transform);
        board.finger = new List<Image>();
        board.imageList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject tile = Node("Tile" + i, board.wordGrid.transform);
            tile.AddComponent<Image>();
            tile.AddComponent<AlphaTween>();
            Add<Image>("finger", tile.transform);
            tile.SetActive(false);
            board.imageList.Add(tile);
        }
        root.SetActive(true);
        return ui;
    }
}

public class TapPictureTests : World
{
    [Fact]
    public void RightPictureTiltsOnceAndOpensTheGameWrongOneOnlyLogs()
    {
        GameObject root = Root("WP4.4.1");
        Button right = NewButton("Right", root.transform);
        right.gameObject.AddComponent<WP441AnimationEffects>().correct = true;
        Button wrong = NewButton("Wrong", root.transform);
        wrong.gameObject.AddComponent<WP441AnimationEffects>();
        root.SetActive(true);
        Player.Frame();

        wrong.onClick.Invoke();
        right.onClick.Invoke();
        Player.Frame();
        right.onClick.Invoke();
        Player.Run(1.9f);
        Assert.Empty(Player.LoadedScenes);
        Assert.Equal(60f, right.transform.eulerAngles.x, 1);
        Assert.Equal(0f, wrong.transform.eulerAngles.x);
        Assert.Contains("哦， 你点错了", Player.Log);
        Player.Run(0.2f);
        Assert.Equal("WP4.4.2", Player.LoadedScenes.First());
        LetterGameScenes.NoErrors();
    }
}

public class TapLetterTests : World
{
    static TestModelController Scene(int tiles, List<TestType> done)
    {
        MainLoader.selectedLetter = "B";
        GameObject root = Root("TestModel");
        TestModelController game = root.AddComponent<TestModelController>();
        game.notifyText = Add<Text>("Notify", root.transform);
        game.targetList = new List<GameObject>();
        for (int i = 0; i < tiles; i++)
        {
            Button b = NewButton("Tile" + i, root.transform);
            TestModelTarget t = b.gameObject.AddComponent<TestModelTarget>();
            t.sp = Resources.Load<Sprite>("Sprites/TestModel/Highlight");
            b.onClick.AddListener(() => game.OnTargetClick(t));
            game.targetList.Add(b.gameObject);
        }
        game.onTestComplete += done.Add;
        root.SetActive(true);
        return game;
    }

    static Button Tile(TestModelController game, bool right)
    {
        return game.targetList.Select(g => g.GetComponent<Button>()).First(b => (b.GetComponent<TestModelTarget>().letter == "B") == right);
    }

    [Fact]
    public void LetterRepeatsUntilTheRightTapWhichCheersAndReportsOnce()
    {
        List<TestType> done = new List<TestType>();
        TestModelController game = Scene(4, done);
        Player.Frame();
        Assert.Equal("点击字母B", game.notifyText.text);
        Assert.Equal("B", LetterGameScenes.Sound());
        Player.Run(3.5f);
        Assert.Equal("B", LetterGameScenes.Sound());

        Tile(game, false).onClick.Invoke();
        Assert.Equal("Wrong", LetterGameScenes.Sound());
        Assert.Empty(done);

        Button right = Tile(game, true);
        right.onClick.Invoke();
        right.onClick.Invoke();
        Assert.Equal("Highlight", right.GetComponent<Image>().sprite.name);
        Assert.Equal("OnTargetClick", LetterGameScenes.Sound());
        Player.Run(1.1f);
        Assert.Equal("Correct", LetterGameScenes.Sound());
        Player.Run(8f);
        Assert.Equal(new[] { TestType.ClickLetter }, done);
        Assert.Null(LetterGameScenes.Sound());
        LetterGameScenes.NoErrors();
    }

    [Fact]
    public void OneTileHoldsTheLetterTheOthersOtherLetters()
    {
        TestModelController game = Scene(12, new List<TestType>());
        Player.Frame();
        string[] shown = game.targetList.Select(g => g.transform.Find("Text").GetComponent<Text>().text).ToArray();
        Assert.Single(shown, s => s == "B b");
        Assert.All(shown, s => Assert.Equal(s.Substring(0, 1).ToLower(), s.Substring(2)));
    }

    [Fact]
    public void ContinueRoutesByTheTestAndGameFlags()
    {
        TestModelController game = Scene(3, new List<TestType>());
        Player.Frame();
        WP514Controller.isTests = false;
        WP41PageManager.isPlayGameButton = false;
        game.OnContinueClick();
        Player.Frame();
        Assert.Empty(Player.LoadedScenes);

        WP41PageManager.isPlayGameButton = true;
        game.OnContinueClick();
        Player.Frame();
        Assert.Equal("WP4.1", Player.LoadedScenes.Last());
        Assert.False(WP41PageManager.isPlayGameButton);

        game = Scene(3, new List<TestType>());
        WP514Controller.isTests = true;
        WP41PageManager.isPlayGameButton = true;
        game.OnContinueClick();
        Player.Frame();
        Assert.Equal("WP5", Player.LoadedScenes.Last());
        Assert.False(WP514Controller.isTests);
        Assert.False(WP41PageManager.isPlayGameButton);
    }
}

public class DragLettersTests : World
{
    static TestModel2ndController Scene(DragObjType type, int items, List<TestType> done)
    {
        MainLoader.selectedLetter = "B";
        GameObject root = Root("WP4.4.2");
        Transform t = root.transform;
        TestModel2ndController game = root.AddComponent<TestModel2ndController>();
        game.dragType = type;
        game.imageTarget = Add<Image>("Picture", t);
        game.capital = Add<Image>("Capital", t).gameObject;
        game.lower_case = Add<Image>("LowerCase", t).gameObject;
        game.firstLetter = LetterGameScenes.Label("First", t);
        game.firstLetter.gameObject.AddComponent<Outline>();
        game.otherLetter = LetterGameScenes.Label("Other", t);
        game.letterTargetList = new List<GameObject>();
        for (int i = 0; i < 2; i++)
        {
            GameObject zone = Node("Target" + i, t);
            zone.transform.position = new Vector3(200 * i, 300, 0);
            zone.AddComponent<Dropzone>();
            Node("DropZone0", zone.transform).AddComponent<DropzoneItmeCell>().transform.localPosition = new Vector3(5, 5, 0);
            game.letterTargetList.Add(zone);
        }
        game.dropzone = game.letterTargetList.Select(z => z.GetComponent<Dropzone>()).ToList();
        game.dragObjList = new List<GameObject>();
        for (int i = 0; i < items; i++)
        {
            GameObject item = LetterGameScenes.DragItem("Item" + i, t, 100 * i);
            item.AddComponent<DragItem>().letterScripts.Add(LetterGameScenes.Label("Letter", item.transform).gameObject.AddComponent<LetterScript>());
            game.dragObjList.Add(item);
        }
        game.onTestComplete += done.Add;
        root.SetActive(true);
        return game;
    }

    static string Shown(GameObject item)
    {
        return item.transform.Find("Letter").GetComponent<Text>().text;
    }

    [Fact]
    public void LettersDroppedOnTheirOutlinesStayAndCompleteOnce()
    {
        List<TestType> done = new List<TestType>();
        TestModel2ndController game = Scene(DragObjType.SingleLetter, 2, done);
        Player.Frame();
        Assert.Equal("B", game.capital.GetComponent<Image>().sprite.name);
        Assert.Equal("b", game.lower_case.GetComponent<Image>().sprite.name);
        Assert.Equal("roccoli", game.otherLetter.text);
        Assert.Equal("B", game.imageTarget.sprite.name);
        GameObject upper = game.dragObjList.First(i => Shown(i) == "B");
        GameObject lower = game.dragObjList.First(i => Shown(i) == "b");
        GameObject capitalZone = game.letterTargetList[0], smallZone = game.letterTargetList[1];

        LetterGameScenes.Drag(upper, capitalZone);
        Assert.Equal(-300f, upper.transform.position.y);
        Assert.Equal("请选择正确的字母拽到虚线的位置", LetterGameScenes.Sound());
        Player.Run(1f);
        Assert.True(upper.GetComponent<Draggable>().enabled);

        Vector3 start = lower.transform.position;
        LetterGameScenes.Drag(lower, capitalZone);
        Assert.Equal(start, lower.transform.position);
        LetterGameScenes.Drag(upper, capitalZone);
        Assert.Equal(new Vector3(5, 305, 0), upper.transform.position);
        Assert.False(upper.GetComponent<Draggable>().enabled);
        LetterGameScenes.Drag(lower, smallZone);
        Assert.Equal(new Vector3(205, 305, 0), lower.transform.position);
        Player.Run(2f);
        Assert.Equal(new[] { TestType.DragLetter }, done);
        LetterGameScenes.NoErrors();
    }

    [Fact]
    public void MultipleLayoutPutsTheRightPairInARandomSlotPair()
    {
        TestModel2ndController game = Scene(DragObjType.MultipleLetter, 6, new List<TestType>());
        Player.Frame();
        string[] shown = game.dragObjList.Select(Shown).ToArray();
        string[] targets = game.dragObjList.Select(i => i.GetComponent<Dropable>().targetName).ToArray();
        Assert.Equal(shown, targets);
        int pair = System.Array.IndexOf(shown, "B") / 2;
        Assert.Equal(new[] { "B", "b" }, shown.Skip(pair * 2).Take(2));
        List<string> others = shown.Where((s, i) => i / 2 != pair).ToList();
        Assert.Equal(4, others.Distinct().Count());
        Assert.All(others, s => Assert.NotEqual("B", s.ToUpper()));
        Assert.Equal(others.Where((s, i) => i % 2 == 0).Select(s => s.ToLower()), others.Where((s, i) => i % 2 == 1));
    }
}

public class DragPictureTests : World
{
    static TestModel3rdController Scene(List<TestType> done)
    {
        MainLoader.selectedLetter = "B";
        GameObject root = Root("WP4.4.3");
        Transform t = root.transform;
        TestModel3rdController game = root.AddComponent<TestModel3rdController>();
        game.testType = TestType.DragImage;
        game.dropzone = Add<Dropzone>("TV", t);
        game.dropzone.transform.position = new Vector3(0, 400, 0);
        game.endT = Node("End", t).transform;
        game.endT.position = new Vector3(0, 380, 0);
        game.t1 = LetterGameScenes.Label("T1", t);
        game.t2 = LetterGameScenes.Label("T2", t);
        game.finger = Node("Finger", t);
        game.targetList = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            game.targetList.Add(LetterGameScenes.DragItem("Picture" + i, t, 100 * i).GetComponent<Image>());
        }
        game.onTestComplete += done.Add;
        root.SetActive(true);
        return game;
    }

    [Fact]
    public void RightPictureOnTheTvIsSpokenCheeredAndReported()
    {
        WP514Controller.isTests = false;
        List<TestType> done = new List<TestType>();
        TestModel3rdController game = Scene(done);
        Player.Frame();
        Assert.Equal("Broccoli", game.t1.text);
        Assert.Equal("broccoli", game.t2.text);
        Image right = game.targetList.Single(i => i.sprite.name == "B");
        Assert.All(game.targetList, i => Assert.Equal(i.sprite.name, i.GetComponent<Dropable>().targetName));
        Assert.Equal(3, game.targetList.Select(i => i.sprite.name).Distinct().Count());
        Assert.Equal("Drag and drop to TV", LetterGameScenes.Sound());
        Player.Run(1.1f);
        Assert.Equal("B broccoli", LetterGameScenes.Sound());

        Image wrong = game.targetList.First(i => i != right);
        Vector3 start = wrong.transform.position;
        LetterGameScenes.Drag(wrong.gameObject, game.dropzone.gameObject);
        Assert.Equal(start, wrong.transform.position);
        Player.Run(1f);
        LetterGameScenes.Drag(right.gameObject, game.dropzone.gameObject);
        Assert.Equal("B broccoli", LetterGameScenes.Sound());
        Player.Run(1.1f);
        Assert.Equal(new Vector3(0, 400, 0), right.transform.position);
        Player.Run(2f);
        Assert.Equal(new[] { TestType.DragImage }, done);
        Player.Run(1f);
        Assert.Equal("Correct", LetterGameScenes.Sound());
        Player.Run(20f);
        Assert.False(game.finger.activeSelf);
        Assert.Single(done);
        LetterGameScenes.NoErrors();
    }

    [Fact]
    public void HintFingerAfterFifteenIdleSecondsButNotInATestRun()
    {
        WP514Controller.isTests = false;
        TestModel3rdController game = Scene(new List<TestType>());
        Player.Run(14.9f);
        Assert.False(game.finger.activeSelf);
        Player.Run(0.2f);
        Assert.True(game.finger.activeSelf);
        Player.Run(2f);
        Assert.Equal(new Vector3(0, 380, 0), game.finger.transform.position);

        WP514Controller.isTests = true;
        game = Scene(new List<TestType>());
        game.finger.SetActive(false);
        Player.Run(20f);
        Assert.False(game.finger.activeSelf);
        LetterGameScenes.NoErrors();
    }
}

public class StoryTests : World
{
    static WP444Controller Story()
    {
        LetterGameScenes.Quiz(false);
        MainLoader.selectedLetter = "C";
        GameObject root = Root("WP444");
        WP444Controller story = root.AddComponent<WP444Controller>();
        story.audioSource = root.AddComponent<AudioSource>();
        story.depictAudioSource = root.AddComponent<AudioSource>();
        story.testPromptMessage = LetterGameScenes.Label("Story", root.transform);
        story.girlObject = Node("Girl", root.transform);
        Add<Image>("girl", story.girlObject.transform);
        root.SetActive(true);
        Player.Frame();
        return story;
    }

    static void Offer()
    {
        Player.Run(13f);
        Assert.Equal("炫耀一下!", NotifyWindow.instance.messageText.text);
        Assert.True(NotifyWindow.instance.btnCancel.gameObject.activeSelf);
    }

    [Fact]
    public void StoryIsTypedThenTheReportAndCoinsOnceThenShareOrBack()
    {
        WP444Controller story = Story();
        Assert.Equal("小", story.testPromptMessage.text);
        Assert.True(story.audioSource.isPlaying);
        Assert.Equal("tap", story.audioSource.clip.name);
        Assert.Equal("WP444Depict", story.depictAudioSource.clip.name);
        Player.Run(1f);
        Assert.Equal("小精灵和", story.testPromptMessage.text);
        Assert.Equal("Help! Help! Help!", LetterGameScenes.Sound());
        Player.Run(3f);
        Assert.True(LearningReportSend.instance.ReportPanel.activeSelf);
        Assert.Contains("字母 C", LearningReportSend.instance.reportText.text);
        Player.Run(6f);
        Assert.False(LearningReportSend.instance.ReportPanel.activeSelf);
        Assert.True(LearningReportSend.instance.panels.activeSelf);
        Assert.EndsWith("字母测试 C", PlayerPrefs.GetString(LearningReportSend.StudyReportKey));
        Assert.Equal(0, DataManager.instance.data.coin.Get());
        Player.Run(3f);
        Assert.Equal(200, DataManager.instance.data.coin.Get());
        Assert.Equal("炫耀一下!", NotifyWindow.instance.messageText.text);
        Player.Run(11.4f);
        Assert.EndsWith("溶洞，她需要小朋友去解救，快去拼读屋召唤所有的字母小勇士去解救我们的小精灵吧!", story.testPromptMessage.text);
        Assert.True(story.audioSource.isPlaying);
        Assert.False(story.girlObject.activeSelf);
        Player.Run(1.3f);
        Assert.False(story.audioSource.isPlaying);
        Assert.True(story.girlObject.activeSelf);
        int shares = Share.QZoneShare.Requests.Count;
        NotifyWindow.instance.btnOk.onClick.Invoke();
        Player.Frame();
        Assert.Equal(shares + 1, Share.QZoneShare.Requests.Count);
        Assert.Equal(new[] { "WP5" }, Player.LoadedScenes);

        WP4PageManager.isTestSwitch = true;
        Story();
        Offer();
        NotifyWindow.instance.btnCancel.onClick.Invoke();
        Player.Frame();
        Assert.Equal("WP4", Player.LoadedScenes.Last());
        Assert.False(WP4PageManager.isTestSwitch);
        Assert.Equal(200, DataManager.instance.data.coin.Get());
        LetterGameScenes.NoErrors();
    }

    [Fact]
    public void ShareNeedsTheLoginElseWithoutParentCenterBackToWP5()
    {
        Story();
        PlayerPrefs.SetString("ObjectId", "");
        Offer();
        NotifyWindow.instance.btnOk.onClick.Invoke();
        Assert.Equal("请确保网络连接正常,并重新登录再试。", NotifyWindow.instance.messageText.text);
        Assert.Empty(Player.LoadedScenes);

        GlobalSetting.instance.getConfig().parentCenter = 0;
        UnityEngine.SceneManagement.SceneManager.LoadScene("TestModel");
        Player.Frame();
        Story();
        Player.Run(13f);
        Assert.False(LearningReportSend.instance.panels.activeSelf);
        Player.Run(1f);
        Assert.Equal(new[] { "TestModel", "WP5" }, Player.LoadedScenes);
        LetterGameScenes.NoErrors();
    }
}

public class TwentyQuestionsTests : World
{
    static Transform Last(TestModelUICtrl ui)
    {
        return ui.testUIParent.Cast<Transform>().LastOrDefault();
    }

    // Waits for each question and has it report, as its page (or the AR page) does; gives the
    // pages asked.
    static List<string> Answer(TestModelUICtrl ui, int n)
    {
        List<string> asked = new List<string>();
        for (int i = 0; i < n; i++)
        {
            Player.Run(3.1f);
            bool ar = ui.titleArCardObj.activeSelf;
            asked.Add(ar ? "AR" : Last(ui).name);
            if (ar) TestManager.instance.onTestComplete(TestType.Title_AR_Image);
            else Last(ui).GetComponent<TestCompleteEvent>().onTestComplete(TestType.ClickLetter);
        }
        return asked;
    }

    [Fact]
    public void EachQuestionFollowsTheLastAndALetterHouseTestEndsOnTheStory()
    {
        WP4PageManager.isTestSwitch = true;
        TestModelUICtrl ui = LetterGameScenes.Quiz(true);
        Answer(ui, 1);
        Transform first = Last(ui);
        Assert.Equal("1/20", ui.progressText.text);
        Assert.False(ui.background.activeSelf);
        Assert.Equal(Vector3.zero, first.localPosition);
        Player.Run(3.1f);
        Assert.Equal("2/20", ui.progressText.text);
        Assert.Null(first.GetComponent<TestCompleteEvent>().onTestComplete);
        Assert.Equal(1, TestManager.instance.TestProgress);
        Transform second = Last(ui);
        Assert.Equal(720f, second.localPosition.x);
        Assert.Equal("SceneTransitionAudio", LetterGameScenes.Sound());
        Player.Run(1.4f);
        Assert.Equal(0f, second.localPosition.x);
        Assert.True(first == null);
        second.GetComponent<TestCompleteEvent>().onTestComplete(TestType.ClickLetter);
        Assert.DoesNotContain("AR", Answer(ui, 18));
        Assert.Equal("WP444(Clone)", Last(ui).name);
        Assert.Equal(0, DataManager.instance.data.coin.Get());
        LetterGameScenes.NoErrors();
    }

    [Fact]
    public void SpellHouseTestReusesTheArPageAndPaysOnceThenReportAndShareOrBack()
    {
        WP4PageManager.isTestSwitch = false;
        TestModelUICtrl ui = LetterGameScenes.Quiz(true);
        List<string> asked = Answer(ui, 20);
        Assert.Contains("AR", asked);
        Assert.Equal(20, TestManager.instance.TestProgress);
        Assert.Equal(200, DataManager.instance.data.coin.Get());
        Player.Run(4f);
        Assert.True(LearningReportSend.instance.ReportPanel.activeSelf);
        Player.Run(3f);
        Assert.True(LearningReportSend.instance.panels.activeSelf);
        Assert.Equal("恭喜你完成了所有\n测试题.炫耀一下!", NotifyWindow.instance.messageText.text);
        NotifyWindow.instance.btnCancel.onClick.Invoke();
        Player.Frame();
        Assert.Equal(new[] { "WP5" }, Player.LoadedScenes);

        ui = LetterGameScenes.Quiz(true);
        Answer(ui, 20);
        Player.Run(7f);
        int shares = Share.QZoneShare.Requests.Count;
        NotifyWindow.instance.btnOk.onClick.Invoke();
        Player.Frame();
        Assert.Equal(shares + 1, Share.QZoneShare.Requests.Count);
        Assert.Equal(200, DataManager.instance.data.coin.Get());

        GlobalSetting.instance.getConfig().parentCenter = 0;
        ui = LetterGameScenes.Quiz(true);
        asked = Answer(ui, 20);
        Assert.Contains("AR", asked);
        Player.Run(5.1f);
        Assert.False(LearningReportSend.instance.ReportPanel.activeSelf);
        Assert.Equal(new[] { "WP5", "WP5", "WP5" }, Player.LoadedScenes);
        LetterGameScenes.NoErrors();
    }
}

public class PickWordTests : World
{
    [Fact]
    public void RightWordTicksCheersAndReportsOnceAfterTheCheer()
    {
        GameObject root = Root("Title1");
        Title_1Controller page = root.AddComponent<Title_1Controller>();
        page.mainWordSprite = Add<Image>("Picture", root.transform);
        Button[] b = LetterGameScenes.Choices(root.transform);
        page.wordText = b.Select(x => x.transform.Find("Text").GetComponent<Text>()).ToArray();
        for (int i = 0; i < 3; i++)
        {
            Text text = page.wordText[i];
            b[i].onClick.AddListener(() => page.OnButtonClick(text));
        }
        List<TestType> done = new List<TestType>();
        page.onTestComplete += done.Add;
        root.SetActive(true);
        Player.Frame();

        string[] words = page.wordText.Select(t => t.name).ToArray();
        string letter = MWDefine.arrLetters.Single(l => MWDefine.getWordsOfLetter(l).SequenceEqual(words));
        string tag = "<color=#" + MWDefine.getLetterColorHex(letter) + ">" + letter.ToLower() + "</color>";
        Assert.All(page.wordText, t => Assert.Equal(t.name.Replace(letter.ToLower(), tag), t.text));
        int right = System.Array.IndexOf(words, page.mainWordSprite.sprite.name);
        LetterGameScenes.Tap(b[(right + 1) % 3]);
        Assert.Equal("Wrong", LetterGameScenes.Sound());
        LetterGameScenes.Tap(b[right]);
        LetterGameScenes.Tap(b[right]);
        Assert.True(b[right].transform.Find("Correct").gameObject.activeSelf);
        Assert.Equal("Correct", LetterGameScenes.Sound());
        Assert.Empty(done);
        Player.Run(1.1f);
        Assert.Single(done);
        LetterGameScenes.NoErrors();
    }
}

public class PickPictureTests : World
{
    [Fact]
    public void RightPictureTicksCheersAndReportsAtOnce()
    {
        GameObject root = Root("Title2");
        Title_2Controller page = root.AddComponent<Title_2Controller>();
        page.mainWordObj = Add<Image>("Word", root.transform).gameObject;
        Text word = LetterGameScenes.Label("Text", page.mainWordObj.transform);
        Button[] b = LetterGameScenes.Choices(root.transform);
        page.TitleCard = b.Select(x => x.gameObject).ToArray();
        foreach (Button x in b) x.onClick.AddListener(() => page.OnButtonClick(x.gameObject));
        List<TestType> done = new List<TestType>();
        page.onTestComplete += done.Add;
        root.SetActive(true);
        Player.Frame();

        string[] words = b.Select(x => x.name).ToArray();
        Assert.Equal(words, b.Select(x => x.GetComponent<Image>().sprite.name));
        string letter = MWDefine.arrLetters.Single(l => MWDefine.getWordsOfLetter(l).SequenceEqual(words));
        string tag = "<color=#" + MWDefine.getLetterColorHex(letter) + ">" + letter.ToLower() + "</color>";
        int right = System.Array.FindIndex(words, w => w.Replace(letter.ToLower(), tag) == word.text);
        LetterGameScenes.Tap(b[(right + 2) % 3]);
        Assert.Equal("Wrong", LetterGameScenes.Sound());
        Assert.Empty(done);
        LetterGameScenes.Tap(b[right]);
        LetterGameScenes.Tap(b[right]);
        Assert.True(b[right].transform.Find("Correct").gameObject.activeSelf);
        Assert.Equal("Correct", LetterGameScenes.Sound());
        Assert.Single(done);
        LetterGameScenes.NoErrors();
    }
}

public class ARSpellingTests : World
{
    static void Scan(string letter, bool keep = false)
    {
        EasyAR.ARCameraSim.Show(letter);
        if (!keep) EasyAR.ARCameraSim.Hide(letter);
    }

    [Fact]
    public void LettersScannedInOrderFillTheTilesThenTheModelAndTheWordAreShown()
    {
        TestModelUICtrl ui = LetterGameScenes.Quiz(false);
        Random.InitState(58); // picks "van" on the picture board
        ui.showTestUI(1, TestType.Title_AR_Image);
        Player.Run(1.1f);
        Title_ARCard_UI board = Title_ARCard_UI.instance;
        Transform grid = board.wordGrid.transform;
        Assert.Equal("van", board._currentWordNew);
        Assert.Equal("van", board.wordImage.sprite.name);
        Assert.True(grid.Find("v").GetComponent<AlphaTween>().enabled);
        GameObject model = ui.titleArCardObj.transform.Find("vanEx").gameObject;

        Scan("n");
        Assert.False(grid.Find("n").GetComponent<Image>().enabled);
        Scan("v");
        Assert.Equal("v", grid.Find("v").GetComponent<Image>().sprite.name);
        Assert.True(grid.Find("a").GetComponent<AlphaTween>().enabled);
        Assert.True(board.finger[1].enabled);
        Scan("a");
        Assert.True(board.finger[2].enabled);
        Assert.False(model.activeSelf);
        Scan("n", true);
        Assert.True(grid.Find("n").GetComponent<Image>().enabled);
        Assert.True(model.activeSelf);
        Assert.True(board.right.activeSelf);
        Assert.Equal("van", LetterGameScenes.Sound());
        Player.Run(1.1f);
        Assert.Equal("van", LetterGameScenes.Sound());
        Assert.Equal(0, TestManager.instance.TestProgress);
        Player.Run(1f);
        Assert.False(board.right.activeSelf);
        Assert.Equal(1, TestManager.instance.TestProgress);
        LetterGameScenes.NoErrors();
    }

    [Fact]
    public void EachTypeHasItsBoardAndEveryLetterItsTargets()
    {
        TestModelUICtrl ui = LetterGameScenes.Quiz(false);
        ui.titleArCardObj.SetActive(true);
        Title_ARCard page = ui.titleArCardObj.GetComponent<Title_ARCard>();
        Title_ARCard_UI board = Title_ARCard_UI.instance;
        Random.InitState(19); // picks "quail"
        page.initSpellScene(SpellType.SoundAndImage);
        Assert.Equal("fox", board._currentWordNew);
        Assert.Equal("white_bg-02", board.wordImage.sprite.name);
        Assert.True(board.wordImageNull.enabled);
        Assert.Equal("fox", board.wordImageNull.sprite.name);
        Random.InitState(20); // picks "pet"
        page.initSpellScene(SpellType.Sound);
        Assert.False(board.wordImage.enabled);
        Assert.False(board.wordImageNull.enabled);
        Player.Run(1.1f);
        Assert.Equal("pet", LetterGameScenes.Sound());
        string names = string.Join(" ", ui.titleArCardObj.GetComponentsInChildren<EasyAR.ImageTargetBehaviour>().Select(t => t.Name));
        Assert.Equal("f f_flipped o o_flipped x x_flipped p p_flipped e e_flipped e1 e1_flipped e2 e2_flipped t t_flipped t1 t1_flipped t2 t2_flipped", names);
        LetterGameScenes.NoErrors();
    }
}

public class SpellCardTests : World
{
    [Fact]
    public void AllLettersOfTheWordShowTheModelAndReportTheCard()
    {
        TestModelUICtrl ui = LetterGameScenes.Quiz(false);
        Random.InitState(19); // picks "quail"
        Player.PressKey(KeyCode.A);
        Player.Run(0.1f);
        Transform targets = ui.spellCard.transform.Find("Targets");
        Assert.Equal(52, targets.childCount);
        GameObject model = ui.spellCard.transform.Find("quailEx").gameObject;
        foreach (string c in new[] { "q", "u", "a", "i" }) EasyAR.ARCameraSim.Show(c);
        EasyAR.ARCameraSim.Hide("a");
        EasyAR.ARCameraSim.Show("l");
        Assert.False(model.activeSelf);
        EasyAR.ARCameraSim.Show("a");
        Assert.Equal("Great", LetterGameScenes.Sound());
        Player.Frame();
        Assert.True(model.activeSelf);
        Player.Run(2.9f);
        Assert.Equal(0, TestManager.instance.TestProgress);
        Player.Run(0.2f);
        Assert.Equal(1, TestManager.instance.TestProgress);
        Assert.False(model.activeSelf);
        Player.PressKey(KeyCode.A);
        Player.Frame();
        Assert.Equal(52, targets.childCount);
        LetterGameScenes.NoErrors();
    }
}
