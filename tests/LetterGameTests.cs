/*
 * Builds the letter games, the 20-question test and the AR spelling pages with Boot, and drives
 * them through Unity's ExecuteEvents and the simulated clock. LetterGameScenes holds the shared
 * scene builders and helpers: simulated taps and drags, the name of the playing sound, and a
 * collector for onTestComplete reports. Each test first sets the static inputs the scenes read,
 * such as MainLoader.selectedLetter, the WP514Controller, WP41PageManager and WP4PageManager flags
 * and the Random seed, and only then activates the root. It then advances Player's clock to fixed
 * instants and checks sounds, texts, positions, coins and Player.LoadedScenes. Most tests end with
 * NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using EasyAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;
using static Boot;
using static LetterGameScenes;

// Scenes of the letter games and the 20-question test, wired as the Unity scenes wire them.
public static class LetterGameScenes
{
    public static int Coins => DataManager.instance.data.coin.Get();
    public static NotifyWindow Box => NotifyWindow.instance;
    public static LearningReportSend Report => LearningReportSend.instance;
    public static int Progress => TestManager.instance.TestProgress;

    /// <summary>
    /// Looks for "Exception:" in every logged line, so an exception that is caught and logged
    /// inside a callback still fails the test.
    /// </summary>
    public static void NoErrors() => DoesNotContain(Player.Log, l => l.Contains("Exception:"));

    /// <summary>
    /// Null means silence; otherwise this is the name of the clip on AudioController's shared
    /// source.
    /// </summary>
    public static string Sound()
    {
        AudioSource a = AudioController.instance.GetAudioSource();
        return a.isPlaying ? a.clip.name : null;
    }

    /// <summary>
    /// The list gains one TestType per report, so Single(done) asserts exactly one report and
    /// Empty(done) asserts none yet.
    /// </summary>
    public static List<TestType> Watch(TestCompleteEvent page)
    {
        List<TestType> done = new();
        page.onTestComplete += done.Add;
        return done;
    }

    // Drags the item onto the zone as Unity's input module would: begin, move, drop, end.
    public static void Drag(Component item, Component zone)
    {
        // One event object is shared by all four steps, and pointerDrag names the dragged object
        // so the zone's drop handler can see what was dropped.
        GameObject go = item.gameObject;
        PointerEventData e = new() { pointerDrag = go };
        ExecuteEvents.Execute(go, e, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(go, e, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(zone.gameObject, e, ExecuteEvents.dropHandler);
        ExecuteEvents.Execute(go, e, ExecuteEvents.endDragHandler);
    }

    public static Image DragItem(Transform parent)
    {
        GameObject item = Add<Draggable>("Item", parent).gameObject;
        // Items start at y -300, so a refused drop shows as the item back at -300.
        item.transform.position = new Vector3(0, -300, 0);
        item.AddComponent<Dropable>();
        return item.AddComponent<Image>();
    }

    public static void Tap(Component c) => ExecuteEvents.Execute(c.gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);

    public static Button[] Choices(Transform parent)
    {
        Button[] b = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            b[i] = NewButton("Choice", parent);
            // The hidden Correct child is what Choose expects the right choice to switch on.
            Node("Correct", b[i].transform).SetActive(false);
        }
        return b;
    }

    /// <summary>
    /// Single throws unless exactly one letter's word list equals the shown words, in the same
    /// order.
    /// </summary>
    public static string LetterOf(IEnumerable<string> words) => MWDefine.arrLetters.Single(l => MWDefine.getWordsOfLetter(l).SequenceEqual(words));

    // A wrong choice sounds wrong; the right one, tapped twice, ticks and cheers.
    public static void Choose(Button[] b, int right)
    {
        // (right + 1) % 3 always picks another button, e.g. right 2 gives 0.
        Tap(b[(right + 1) % 3]);
        Equal("Wrong", Sound());
        Tap(b[right]);
        Tap(b[right]);
        True(b[right].transform.Find("Correct").gameObject.activeSelf);
        Equal("Correct", Sound());
    }

    // The word with its letter coloured: red for a vowel, else blue.
    public static string Coloured(string word, string letter)
    {
        // Replace colours every lowercase occurrence and leaves capitals alone: ("zebra", "Z")
        // gives "<color=#0000FF>z</color>ebra".
        string l = letter.ToLower();
        return word.Replace(l, "<color=#" + ("aeiou".Contains(l) ? "FF0000" : "0000FF") + ">" + l + "</color>");
    }

    // The TestModel scene; its question pages are stand-ins that report when told.
    public static TestModelUICtrl Quiz(bool start)
    {
        // Writes a one-byte .assetbundle file to persistentDataPath for every word, named by
        // MWDefine.wordEx.
        foreach (string w in MWDefine.getAllWords().Values.SelectMany(w => w))
        {
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + MWDefine.wordEx(w) + ".assetbundle", new byte[1]);
        }
        GameObject Page(string name)
        {
            GameObject page = Root(name);
            page.AddComponent<TestCompleteEvent>();
            page.AddComponent<ShowAnimation>();
            return Player.Prefab(page);
        }
        GameObject root = Root("TestModel");
        Transform t = root.transform;
        // With start false the TestManager stays disabled, and the test shows pages itself.
        root.AddComponent<TestManager>().enabled = start;
        TestModelUICtrl ui = root.AddComponent<TestModelUICtrl>();
        ui.testUIParent = Node("Pages", t).transform;
        ui.background = Node("Background", t);
        ui.AudioButton = Node("AudioButton", t);
        ui.progressText = Add<Text>("Progress", t);
        // Every question kind except the story shares one page, while the story has its own WP444
        // prefab, so the last page's name shows when the story has arrived.
        ui.clickLetterPrefab = ui.dragLetterPrefab = ui.dragImagePrefab = ui.findDoorPrefab =
            ui.Title_ClickLetterPrefab = ui.ClickWordShowModelImagePrefab = Page("Page");
        ui.WP444Prefab = Page("WP444");
        GameObject target = Root("ImageTarget");
        target.AddComponent<ImageTargetBehaviour>();
        Player.Prefab(target);
        // One tracker serves as frontCameraLoader for both the spelling card and the AR page.
        ImageTrackerBehaviour tracker = Add<ImageTrackerBehaviour>("Tracker", t);

        SpellARCard card = Add<SpellARCard>("SpellCard", t);
        ui.spellCard = card.gameObject;
        card.imageTargetPrefab = target;
        card.imageTargetParent = Node("Targets", card.transform).transform;
        card.frontCameraLoader = tracker;

        GameObject ar = ui.titleArCardObj = Node("ARPage", t);
        // The AR page starts inactive; its activeSelf is how Answer tells an AR question apart.
        ar.SetActive(false);
        Transform p = ar.transform;
        ar.AddComponent<Title_ARCard>();
        SpellARMgr mgr = ar.AddComponent<SpellARMgr>();
        mgr.imageTargetPrefab = target;
        mgr.imageTargetParent = Node("Targets", p).transform;
        mgr.frontCameraLoader = tracker;
        Title_ARCard_UI board = ar.AddComponent<Title_ARCard_UI>();
        board.wordGrid = Node("Grid", p);
        board.right = Node("Right", p);
        board.wordImage = Add<Image>("WordImage", p);
        board.wordImageNull = Add<Image>("Image", Node("WordSprite", p).transform);
        // finger starts empty, and imageList holds three hidden tiles, each with an AlphaTween and
        // a finger child.
        board.finger = new();
        board.imageList = new();
        for (int i = 0; i < 3; i++)
        {
            GameObject tile = Add<Image>("Tile", board.wordGrid.transform).gameObject;
            tile.AddComponent<AlphaTween>();
            Add<Image>("finger", tile.transform);
            tile.SetActive(false);
            board.imageList.Add(tile);
        }
        // Activated last, after every field is set.
        root.SetActive(true);
        return ui;
    }
}

public class TapPictureTests : World
{
    [Fact]
    public void RightOneTiltsAndOpensTheGame()
    {
        GameObject root = Root("WP4.4.1");
        Button right = NewButton("Right", root.transform);
        // Only the button marked correct reacts with the tilt; the wrong tap logs a message
        // instead.
        right.gameObject.AddComponent<WP441AnimationEffects>().correct = true;
        Button wrong = NewButton("Wrong", root.transform);
        wrong.gameObject.AddComponent<WP441AnimationEffects>();
        root.SetActive(true);
        wrong.onClick.Invoke();
        right.onClick.Invoke();
        Player.Frame();
        right.onClick.Invoke();
        // After the second right tap nothing has loaded at 1.9 s, while the button is tilted 60
        // degrees on x; by 2.1 s WP4.4.2 has loaded.
        Player.Run(1.9f);
        Empty(Player.LoadedScenes);
        Equal(60f, right.transform.eulerAngles.x, 1);
        Contains("哦， 你点错了", Player.Log);
        Player.Run(0.2f);
        Equal("WP4.4.2", Player.LoadedScenes[0]);
        NoErrors();
    }
}

public class TapLetterTests : World
{
    static TestModelController Scene(int tiles)
    {
        MainLoader.selectedLetter = "B";
        GameObject root = Root("TestModel");
        TestModelController game = root.AddComponent<TestModelController>();
        game.notifyText = Add<Text>("Notify", root.transform);
        game.targetList = new();
        for (int i = 0; i < tiles; i++)
        {
            Button b = NewButton("Tile", root.transform);
            TestModelTarget t = b.gameObject.AddComponent<TestModelTarget>();
            t.sp = Resources.Load<Sprite>("Sprites/Lit");
            // Tiles are wired to OnTargetClick the way the scene wires them.
            b.onClick.AddListener(() => game.OnTargetClick(t));
            game.targetList.Add(b.gameObject);
        }
        root.SetActive(true);
        Player.Frame();
        return game;
    }

    [Fact]
    public void LetterRepeatsUntilTheRightTap()
    {
        TestModelController game = Scene(9);
        List<TestType> done = Watch(game);
        string[] shown = game.targetList.Select(g => g.GetComponentInChildren<Text>().text).ToArray();
        Single(shown, s => s == "B b");
        Contains("Z z", shown); // the default seed draws Z as a wrong choice
        // Every tile shows a capital, a space and the same letter in lowercase, e.g. "Z z" yields
        // "z" and "z".
        All(shown, s => Equal(s.Substring(0, 1).ToLower(), s.Substring(2)));
        Equal("点击字母B", game.notifyText.text);
        Equal("B", Sound());
        // The B prompt is heard again after 3.5 s, so it repeats until a right tap comes.
        Player.Run(3.5f);
        Equal("B", Sound());
        // Ordering by letter != "B" puts the one B tile first, since false sorts before true.
        Button[] tiles = game.targetList.Select(g => g.GetComponent<Button>()).OrderBy(b => b.GetComponent<TestModelTarget>().letter != "B").ToArray();
        tiles[1].onClick.Invoke();
        Equal("Wrong", Sound());
        tiles[0].onClick.Invoke();
        tiles[0].onClick.Invoke();
        Equal("Lit", tiles[0].GetComponent<Image>().sprite.name);
        // The right tile lights at once and the cheer comes 1.1 s later; after 8 more seconds all
        // is silent, and exactly one report was made.
        Player.Run(1.1f);
        Equal("Correct", Sound());
        Player.Run(8f);
        Null(Sound());
        Single(done);

        // Continue goes by the test and game flags.
        WP514Controller.isTests = WP41PageManager.isPlayGameButton = false;
        game.OnContinueClick();
        WP41PageManager.isPlayGameButton = true;
        Player.Frame();
        game.OnContinueClick();
        Player.Frame();
        WP514Controller.isTests = true;
        Scene(3).OnContinueClick();
        Player.Frame();
        // Three Continue calls under changing flags load only WP4.1 and then WP5, and the call
        // made with isTests set clears that flag.
        Equal(new[] { "WP4.1", "WP5" }, Player.LoadedScenes);
        False(WP514Controller.isTests);
        NoErrors();
    }
}

public class DragLettersTests : World
{
    static TestModel2ndController Scene(DragObjType type, int items)
    {
        MainLoader.selectedLetter = "B";
        GameObject root = Root("WP4.4.2");
        Transform t = root.transform;
        TestModel2ndController game = root.AddComponent<TestModel2ndController>();
        game.dragType = type;
        game.imageTarget = Add<Image>("Picture", t);
        game.capital = Add<Image>("Capital", t).gameObject;
        game.lower_case = Add<Image>("LowerCase", t).gameObject;
        game.otherLetter = Add<Text>("Other", t);
        game.letterTargetList = new();
        for (int i = 0; i < 2; i++)
        {
            GameObject zone = Add<Dropzone>("Target", t).gameObject;
            // Zones sit at x 0 and 200, y 300, and a placed item moves onto the zone's DropZone0
            // child, 5 to the right and 5 up, e.g. (5, 305) for the first zone.
            zone.transform.position = new Vector3(200 * i, 300, 0);
            Add<DropzoneItmeCell>("DropZone0", zone.transform).transform.localPosition = new Vector3(5, 5, 0);
            game.letterTargetList.Add(zone);
        }
        game.dragObjList = new();
        for (int i = 0; i < items; i++)
        {
            Image item = DragItem(t);
            item.gameObject.AddComponent<DragItem>().letterScripts.Add(Add<Text>("Letter", item.transform).gameObject.AddComponent<LetterScript>());
            game.dragObjList.Add(item.gameObject);
        }
        root.SetActive(true);
        Player.Frame();
        return game;
    }

    static string Shown(GameObject item) => item.GetComponentInChildren<Text>().text;

    [Fact]
    public void LettersStayOnTheirOutlines()
    {
        TestModel2ndController game = Scene(DragObjType.SingleLetter, 2);
        List<TestType> done = Watch(game);
        Equal("B", game.capital.GetComponent<Image>().sprite.name);
        Equal("b", game.lower_case.GetComponent<Image>().sprite.name);
        // The other text is the word without its letter: "Broccoli" gives "roccoli".
        Equal("roccoli", game.otherLetter.text);
        Transform upper = game.dragObjList.First(i => Shown(i) == "B").transform;
        Transform lower = game.dragObjList.First(i => Shown(i) == "b").transform;
        Transform capital = game.letterTargetList[0].transform;
        // This first drop is refused even though the same drop succeeds later; it comes while the
        // prompt sound still plays.
        Drag(upper, capital);
        Equal(-300f, upper.position.y);
        Equal("请选择正确的字母拽到虚线的位置", Sound());
        Player.Run(1f);
        // A lowercase b on the capital outline is refused.
        Drag(lower, capital);
        Equal(-300f, lower.position.y);
        Drag(upper, capital);
        Equal(new Vector3(5, 305, 0), upper.position);
        Drag(lower, game.letterTargetList[1].transform);
        Equal(new Vector3(205, 305, 0), lower.position);
        // Two seconds after both letters sit on their outlines, exactly one DragLetter report has
        // come.
        Player.Run(2f);
        Equal(new[] { TestType.DragLetter }, done);
        NoErrors();
    }

    [Fact]
    public void MultipleLayoutHasOneRightPair()
    {
        List<GameObject> items = Scene(DragObjType.MultipleLetter, 6).dragObjList;
        string[] shown = items.Select(Shown).ToArray();
        // Each item's targetName equals its shown letter, items come in capital and lowercase
        // pairs at 0-1, 2-3 and 4-5, and all six differ.
        Equal(shown, items.Select(i => i.GetComponent<Dropable>().targetName));
        Contains("B", shown);
        Equal(6, shown.Distinct().Count());
        All(new[] { 0, 2, 4 }, k => Equal(shown[k].ToLower(), shown[k + 1]));
    }
}

public class DragLettersPictureTests : World
{
    static TestModel3rdController Scene(bool testRun)
    {
        // isTests is set before the build, since whether the hint finger appears depends on it.
        WP514Controller.isTests = testRun;
        MainLoader.selectedLetter = "B";
        GameObject root = Root("WP4.4.3");
        Transform t = root.transform;
        TestModel3rdController game = root.AddComponent<TestModel3rdController>();
        game.testType = TestType.DragImage;
        game.dropzone = Add<Dropzone>("TV", t);
        game.dropzone.transform.position = new Vector3(0, 400, 0);
        game.endT = Node("End", t).transform;
        game.endT.position = new Vector3(0, 380, 0);
        game.t1 = Add<Text>("T1", t);
        game.t2 = Add<Text>("T2", t);
        game.finger = Node("Finger", t);
        game.finger.SetActive(false);
        game.targetList = new() { DragItem(t), DragItem(t), DragItem(t) };
        root.SetActive(true);
        Player.Frame();
        return game;
    }

    [Fact]
    public void RightPictureOnTheTvIsReportedAndTheHintFinger()
    {
        TestModel3rdController game = Scene(false);
        List<TestType> done = Watch(game);
        Equal("Broccoli", game.t1.text);
        Equal("broccoli", game.t2.text);
        // Each picture's targetName is its sprite name, and exactly one picture is the B one.
        All(game.targetList, i => Equal(i.sprite.name, i.GetComponent<Dropable>().targetName));
        Image right = game.targetList.Single(i => i.sprite.name == "B");
        Image wrong = game.targetList.First(i => i != right);
        // After 1.1 s a wrong picture is refused back to y -300; the right one then sounds "B
        // broccoli", sits on the TV at (0, 400) 1.1 s later, is reported 2 s after that, and the
        // cheer follows 1 s on.
        Player.Run(1.1f);
        Drag(wrong, game.dropzone);
        Equal(-300f, wrong.transform.position.y);
        Player.Run(1f);
        Drag(right, game.dropzone);
        Equal("B broccoli", Sound());
        Player.Run(1.1f);
        Equal(new Vector3(0, 400, 0), right.transform.position);
        Player.Run(2f);
        Equal(new[] { TestType.DragImage }, done);
        Player.Run(1f);
        Equal("Correct", Sound());
        Player.Run(20f);
        // After a right answer the finger does not show, even 20 s later.
        False(game.finger.activeSelf);

        // The hint finger after 15 idle seconds, but not in a test run.
        game = Scene(false);
        // In a fresh scene the finger shows between 14.9 s and 17.1 s of idling, at endT's
        // position (0, 380).
        Player.Run(14.9f);
        False(game.finger.activeSelf);
        Player.Run(2.2f);
        True(game.finger.activeSelf);
        Equal(new Vector3(0, 380, 0), game.finger.transform.position);
        game = Scene(true);
        Player.Run(20f);
        False(game.finger.activeSelf);
        NoErrors();
    }
}

public class StoryTests : World
{
    // The story page of the TestModel scene.
    static WP444Controller Story()
    {
        // Loading TestModel first makes each story run add "TestModel" to LoadedScenes.
        SceneManager.LoadScene("TestModel");
        Player.Frame();
        Quiz(false);
        MainLoader.selectedLetter = "C";
        GameObject root = Root("WP444");
        WP444Controller story = root.AddComponent<WP444Controller>();
        story.audioSource = root.AddComponent<AudioSource>();
        story.depictAudioSource = root.AddComponent<AudioSource>();
        story.testPromptMessage = Add<Text>("Story", root.transform);
        story.girlObject = Node("Girl", root.transform);
        Add<Image>("girl", story.girlObject.transform);
        root.SetActive(true);
        Player.Frame();
        return story;
    }

    [Fact]
    public void StoryThenReportCoinsAndShare()
    {
        WP444Controller story = Story();
        // The story text appears piece by piece, one character at first and more after 1 s, while
        // the "tap" clip plays.
        Equal("小", story.testPromptMessage.text);
        Equal("tap", story.audioSource.clip.name);
        Player.Run(1f);
        Equal("小精灵和", story.testPromptMessage.text);
        Equal("Help! Help! Help!", Sound());
        Player.Run(3f);
        // At 4 s the report for letter C shows; by 10 s it gives way to the panels and the saved
        // study report ends with the letter, and by 13 s 200 coins are paid and the share box
        // asks.
        True(Report.ReportPanel.activeSelf);
        Contains("字母 C", Report.reportText.text);
        Player.Run(6f);
        False(Report.ReportPanel.activeSelf);
        True(Report.panels.activeSelf);
        EndsWith("字母测试 C", PlayerPrefs.GetString(LearningReportSend.StudyReportKey));
        Player.Run(3f);
        Equal(200, Coins);
        Equal("炫耀一下!", Box.messageText.text);
        Player.Run(11.4f);
        // At 24.4 s the last line is up and the girl is hidden; 1.3 s later the audio has stopped
        // and she is back.
        EndsWith("小精灵吧!", story.testPromptMessage.text);
        False(story.girlObject.activeSelf);
        Player.Run(1.3f);
        False(story.audioSource.isPlaying);
        True(story.girlObject.activeSelf);
        int shares = Share.QZoneShare.Requests.Count;
        // OK adds exactly one QZone share request.
        Box.btnOk.onClick.Invoke();
        Player.Frame();
        Equal(shares + 1, Share.QZoneShare.Requests.Count);

        // With isTestSwitch set, Cancel clears the flag, and the coin total stays at 200.
        WP4PageManager.isTestSwitch = true;
        Story();
        Player.Run(13f);
        Box.btnCancel.onClick.Invoke();
        Player.Frame();
        False(WP4PageManager.isTestSwitch);
        Equal(200, Coins);

        // With an empty ObjectId, OK shows the message instead of sharing.
        PlayerPrefs.SetString("ObjectId", "");
        Story();
        Player.Run(13f);
        Box.btnOk.onClick.Invoke();
        Equal("请确保网络连接正常,并重新登录再试。", Box.messageText.text);
        // With parentCenter 0 no tap is needed, and after 14 s WP5 has loaded.
        GlobalSetting.instance.getConfig().parentCenter = 0;
        Story();
        Player.Run(14f);
        // Each run adds TestModel; after it the first run loaded WP5, the switch run WP4, the
        // empty-ObjectId run nothing, and the last run WP5.
        Equal(new[] { "TestModel", "WP5", "TestModel", "WP4", "TestModel", "TestModel", "WP5" }, Player.LoadedScenes);
        NoErrors();
    }
}

public class TwentyQuestionsTests : World
{
    /// <summary>
    /// LastOrDefault gives null while no page exists yet.
    /// </summary>
    static Transform Last(TestModelUICtrl ui) => ui.testUIParent.Cast<Transform>().LastOrDefault();

    // Waits for each question and has its page (or the AR page) report; tells whether any was an
    // AR question.
    static bool Answer(TestModelUICtrl ui, int n)
    {
        bool asked = false;
        for (int i = 0; i < n; i++)
        {
            // Each question is given 3.1 s to appear before it reports.
            Player.Run(3.1f);
            // An AR question reports through TestManager itself, the others through the newest
            // page's event; activeSelf is checked again after the report.
            if (ui.titleArCardObj.activeSelf) TestManager.instance.onTestComplete(TestType.Title_AR_Image);
            else Last(ui).GetComponent<TestCompleteEvent>().onTestComplete(TestType.ClickLetter);
            asked |= ui.titleArCardObj.activeSelf;
        }
        return asked;
    }

    [Fact]
    public void QuestionsFollowAndEndOnTheStory()
    {
        WP4PageManager.isTestSwitch = true;
        TestModelUICtrl ui = Quiz(true);
        Answer(ui, 1);
        Transform first = Last(ui);
        // Before the next question comes, the first page sits at the centre and the counter reads
        // 1/20.
        Equal("1/20", ui.progressText.text);
        Equal(Vector3.zero, first.localPosition);
        Player.Run(3.1f);
        Equal("2/20", ui.progressText.text);
        // Once the next page comes, the first page's handler is cleared, so that page cannot
        // report again.
        Null(first.GetComponent<TestCompleteEvent>().onTestComplete);
        Transform second = Last(ui);
        // The new page enters at x 720 and reaches 0 within 1.4 s, by which time the first page is
        // destroyed.
        Equal(720f, second.localPosition.x);
        Player.Run(1.4f);
        Equal(0f, second.localPosition.x);
        True(first == null);
        Equal(1, Progress);
        // With isTestSwitch set, the remaining 19 questions include no AR one, end on the story
        // page and pay no coins.
        False(Answer(ui, 19));
        Equal("WP444(Clone)", Last(ui).name);
        Equal(0, Coins);
        NoErrors();
    }

    [Fact]
    public void SpellHouseTestPaysOnceAndShares()
    {
        WP4PageManager.isTestSwitch = false;
        // Without isTestSwitch, at least one of the 20 questions is an AR one, and finishing pays
        // 200 coins.
        True(Answer(Quiz(true), 20));
        Equal(200, Coins);
        // The report shows 4 s later, and the panels and the share message 3 s after that.
        Player.Run(4f);
        True(Report.ReportPanel.activeSelf);
        Player.Run(3f);
        True(Report.panels.activeSelf);
        Equal("恭喜你完成了所有\n测试题.炫耀一下!", Box.messageText.text);
        int shares = Share.QZoneShare.Requests.Count;
        Box.btnOk.onClick.Invoke();
        Player.Frame();
        Equal(shares + 1, Share.QZoneShare.Requests.Count);

        // With parentCenter 0 the second quiz shows no box and goes straight to WP5, and the coins
        // stay at 200, so the reward is paid once.
        GlobalSetting.instance.getConfig().parentCenter = 0;
        Answer(Quiz(true), 20);
        Player.Run(5.1f);
        False(Box.panel.activeSelf);
        Equal(new[] { "WP5", "WP5" }, Player.LoadedScenes);
        Equal(200, Coins);
        NoErrors();
    }
}

public class PickWordTests : World
{
    [Fact]
    public void RightWordReportsAfterTheCheer()
    {
        GameObject root = Root("Title1");
        Title_1Controller page = root.AddComponent<Title_1Controller>();
        page.mainWordSprite = Add<Image>("Picture", root.transform);
        Button[] b = Choices(root.transform);
        // The word texts sit on the choice buttons and are named by their words.
        page.wordText = b.Select(x => x.transform.Find("Text").GetComponent<Text>()).ToArray();
        foreach (Text text in page.wordText)
        {
            text.transform.parent.GetComponent<Button>().onClick.AddListener(() => page.OnButtonClick(text));
        }
        List<TestType> done = Watch(page);
        Random.InitState(4); // picks Z
        root.SetActive(true);
        Player.Frame();

        string[] words = page.wordText.Select(t => t.name).ToArray();
        string letter = LetterOf(words);
        Equal("Z", letter);
        // Each text shows its own word with the letter coloured.
        All(page.wordText, t => Equal(Coloured(t.name, letter), t.text));
        // The right choice is the word that matches the picture's sprite name.
        Choose(b, System.Array.IndexOf(words, page.mainWordSprite.sprite.name));
        // Nothing is reported at the cheer; the report follows 1.1 s later.
        Empty(done);
        Player.Run(1.1f);
        Single(done);
        NoErrors();
    }
}

public class PickWordPictureTests : World
{
    [Fact]
    public void RightPictureReportsAtOnce()
    {
        GameObject root = Root("Title2");
        Title_2Controller page = root.AddComponent<Title_2Controller>();
        page.mainWordObj = Add<Image>("Word", root.transform).gameObject;
        Text word = Add<Text>("Text", page.mainWordObj.transform);
        Button[] b = Choices(root.transform);
        page.TitleCard = b.Select(x => x.gameObject).ToArray();
        foreach (Button x in b)
        {
            x.onClick.AddListener(() => page.OnButtonClick(x.gameObject));
        }
        List<TestType> done = Watch(page);
        Random.InitState(4); // picks Z
        root.SetActive(true);
        Player.Frame();

        string[] words = b.Select(x => x.name).ToArray();
        // Each button is named after the word its picture shows.
        Equal(words, b.Select(x => x.GetComponent<Image>().sprite.name));
        string letter = LetterOf(words);
        Equal("Z", letter);
        // The right picture is the one whose word, coloured, matches the shown text; its report
        // comes at once.
        Choose(b, System.Array.FindIndex(words, w => Coloured(w, letter) == word.text));
        Single(done);
        NoErrors();
    }
}

public class ARSpellingTests : World
{
    /// <summary>
    /// Without keep, the letter is seen only for a moment, shown and hidden again.
    /// </summary>
    static void Scan(string letter, bool keep = false)
    {
        ARCameraSim.Show(letter);
        if (!keep) ARCameraSim.Hide(letter);
    }

    [Fact]
    public void LettersInOrderShowTheModel()
    {
        TestModelUICtrl ui = Quiz(false);
        Random.InitState(138); // asks "van" on the picture board
        // Question 1 is shown directly as an AR word-and-image question.
        ui.showTestUI(1, TestType.Title_AR_WordAndImage);
        Player.Run(1.1f);
        Title_ARCard_UI board = Title_ARCard_UI.instance;
        Transform grid = board.wordGrid.transform;
        Equal("van", board.wordImage.sprite.name);
        // The model object is named by the word with "Ex" appended.
        GameObject model = ui.titleArCardObj.transform.Find("vanEx").gameObject;
        // An out-of-order n leaves its tile image disabled; v shows its letter sprite and lights
        // the finger on the next tile, and a lights the one after.
        Scan("n");
        False(grid.Find("n").GetComponent<Image>().enabled);
        Scan("v");
        Equal("v", grid.Find("v").GetComponent<Image>().sprite.name);
        True(board.finger[1].enabled);
        Scan("a");
        True(board.finger[2].enabled);
        False(model.activeSelf);
        // Only n kept in view completes the word, with model, right mark and the "van" sound;
        // Progress rises between 1.1 s and 2.1 s, when the right mark hides.
        Scan("n", true);
        True(model.activeSelf);
        True(board.right.activeSelf);
        Equal("van", Sound());
        Player.Run(1.1f);
        Equal(0, Progress);
        Player.Run(1f);
        False(board.right.activeSelf);
        Equal(1, Progress);
        NoErrors();
    }

    [Fact]
    public void BoardsAndTargetsOfTheWord()
    {
        TestModelUICtrl ui = Quiz(false);
        ui.titleArCardObj.SetActive(true);
        Title_ARCard page = ui.titleArCardObj.GetComponent<Title_ARCard>();
        Title_ARCard_UI board = Title_ARCard_UI.instance;
        Random.InitState(19); // picks "quail"
        page.initSpellScene(SpellType.SoundAndImage);
        // With sound and image, the board shows white_bg-02 and an enabled wordImageNull with the
        // fox sprite.
        Equal("white_bg-02", board.wordImage.sprite.name);
        True(board.wordImageNull.enabled);
        Equal("fox", board.wordImageNull.sprite.name);
        Random.InitState(20); // picks "pet"
        page.initSpellScene(SpellType.Sound);
        // With sound only, both images are off, and the word is spoken after 1.1 s.
        False(board.wordImage.enabled || board.wordImageNull.enabled);
        Player.Run(1.1f);
        Equal("pet", Sound());
        ARCameraSim.Show("p");
        False(board.wordGrid.transform.Find("e").GetComponent<AlphaTween>().enabled); // no blink when listening
        // For "pet" the AR page holds these targets in this order, each followed by its _flipped
        // twin.
        Equal("p p_flipped e e_flipped e1 e1_flipped e2 e2_flipped t t_flipped t1 t1_flipped t2 t2_flipped",
            string.Join(" ", ui.titleArCardObj.GetComponentsInChildren<ImageTargetBehaviour>().Select(t => t.Name)));
        NoErrors();
    }
}

public class ARSpellingCardTests : World
{
    [Fact]
    public void AllLettersShowTheModel()
    {
        TestModelUICtrl ui = Quiz(false);
        Random.InitState(19); // picks "quail"
        // Key A opens the spelling card, and the word is spoken within 0.1 s.
        Player.PressKey(KeyCode.A);
        Player.Run(0.1f);
        Equal("quail", Sound());
        Transform targets = ui.spellCard.transform.Find("Targets");
        // 52 targets sit under Targets, and the count is the same for the next word.
        Equal(52, targets.childCount);
        GameObject model = ui.spellCard.transform.Find("quailEx").gameObject;
        foreach (string c in new[] { "q", "u", "a", "i" })
        {
            ARCameraSim.Show(c);
        }
        // With a hidden and q_flipped and l shown, the model stays hidden; showing a again
        // completes quail with "Great", and the model shows on the next frame.
        ARCameraSim.Hide("a");
        ARCameraSim.Show("q_flipped");
        ARCameraSim.Show("l");
        False(model.activeSelf);
        ARCameraSim.Show("a");
        Equal("Great", Sound());
        Player.Frame();
        True(model.activeSelf);
        // Progress rises between 2.9 s and 3.1 s, when the model hides; 1 s later all is silent.
        Player.Run(2.9f);
        Equal(0, Progress);
        Player.Run(0.2f);
        Equal(1, Progress);
        False(model.activeSelf);
        Player.Run(1f);
        Null(Sound());
        "quail".ToList().ForEach(c => ARCameraSim.Hide(c.ToString()));
        // Every quail letter is hidden before the next word is picked.
        Random.InitState(63); // picks "queen"
        Player.PressKey(KeyCode.A);
        Player.Frame();
        Equal(52, targets.childCount);
        // "queen" has two e's, yet one sighting of e is enough for "Great".
        foreach (string c in new[] { "q", "u", "e", "n" })
        {
            ARCameraSim.Show(c);
        }
        Equal("Great", Sound());
        NoErrors();
    }
}
