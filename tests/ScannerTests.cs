/*
 * Tests the free scanner (WP9), its model and picture downloads, the slot machine, the
 * image-target config generator and sign-up. ScannerScenes builds the scenes and the local server
 * folders they use. Scanner writes the requested model files into the device folder before it
 * builds the scene. ARCameraSim.Show and Hide drive the card events, and the tests then check the
 * TPR object, the shared AudioController voice and the children of the model and target parents.
 * The download and sign-up tests map host names to a local folder or to a local port with Hosts.
 * FreePort supplies a port with no listener, for the unreachable case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EasyAR;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Xunit;

// The scenes of the free scanner, its downloads and the slot machine.
static class ScannerScenes
{
    // A local port nothing listens on.
    public static int FreePort()
    {
        // Binding to port 0 lets the operating system pick an unused port. The test reads that
        // port back and stops the listener, so nothing is listening on it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // WP9: the scanner, its card set (targets under "Targets") and the models named on the device.
    public static WP9UICtrl Scanner(string device, params string[] models)
    {
        foreach (string model in models)
        {
            // Writes name.assetbundle directly into the device folder. The tests pass dataPath
            // here, the same folder where the download test expects models to arrive.
            File.WriteAllText(Path.Combine(device, model + ".assetbundle"), "model");
        }
        GameObject root = Boot.Root("WP9");
        WP9UICtrl ui = root.AddComponent<WP9UICtrl>();
        ui.modelParent = Boot.Node("Models", root.transform).transform;
        ui.targetParent = Boot.Node("Targets", root.transform).transform;
        // tpr gets an Animator and TprAnim. The letter-card test reads its animator state and its
        // AudioSource.
        ui.tpr = Boot.Node("Tpr", root.transform);
        ui.tpr.AddComponent<Animator>();
        ui.tpr.AddComponent<TprAnim>();
        AllARCard cards = root.AddComponent<AllARCard>();
        // AllARCard gets the tracker, the target parent and the target prefab. The word test later
        // finds the apple target under Targets by name.
        cards.frontCameraLoader = root.AddComponent<ImageTrackerBehaviour>();
        cards.imageTargetParent = ui.targetParent;
        GameObject target = Boot.Root("ImageTarget");
        target.AddComponent<ImageTargetBehaviour>();
        cards.imageTargetPrefab = Player.Prefab(target);
        root.SetActive(true);
        // Runs a tenth of a second before returning. After that the letter test expects tpr to
        // still be hidden.
        Player.Run(0.1f);
        return ui;
    }

    // The slot machine: three reels of five tiles, the spin button, the word and the two results.
    public static SlotMachineCtrl Slot()
    {
        // Builds three reels, Line0 to Line2, each with tiles Tile0 to Tile4. They are added to
        // slotMachine.lines in order.
        GameObject root = Boot.Root("Slot");
        SlotMachineCtrl ctrl = root.AddComponent<SlotMachineCtrl>();
        root.AddComponent<WordSpwan>();
        ctrl.slotMachine = Boot.Add<SlotMachine>("Machine", root.transform);
        for (int i = 0; i < 3; i++)
        {
            Line line = Boot.Add<Line>("Line" + i, ctrl.slotMachine.transform);
            for (int j = 0; j < 5; j++)
            {
                // GetChild(j) is the tile just added, because each tile is the line's j-th child.
                // The Text goes under that tile.
                Boot.Add<Tile>("Tile" + j, line.transform).letterText = Boot.Add<Text>("Text", line.transform.GetChild(j));
            }
            ctrl.slotMachine.lines.Add(line);
        }
        ctrl.spinButton = Boot.NewButton("Spin", root.transform);
        ctrl.wordText = Boot.Add<Text>("Word", root.transform);
        ctrl.successObj = Boot.Node("Success", root.transform);
        ctrl.failObj = Boot.Node("Fail", root.transform);
        root.SetActive(true);
        return ctrl;
    }

    // Spins with the button; the letters on the centre row of the reels once they have stopped.
    public static string Spin(SlotMachineCtrl ctrl)
    {
        // Clicks spin and runs three seconds, which the tests treat as enough for every reel to
        // stop. The word is read from the one tile in each reel at local y 0, and Single fails if
        // there is no such tile or more than one.
        ctrl.spinButton.onClick.Invoke();
        Player.Run(3f);
        return string.Concat(ctrl.slotMachine.lines.Select(line =>
            line.GetComponentsInChildren<Tile>().Single(t => t.transform.localPosition.y == 0f).letterText.text));
    }

    /// <summary>
    /// True when any of the word groups from MWDefine.getAllWords contains word.
    /// </summary>
    public static bool IsWord(string word) => MWDefine.getAllWords().Values.Any(words => words.Contains(word));

    /// <summary>
    /// Matches Exception anywhere in a log line, which is looser than the listening tests'
    /// NoExceptions.
    /// </summary>
    public static bool Thrown() => Player.Log.Any(line => line.Contains("Exception"));

    // Every word model the app loads: the fruit cards and the word cards.
    public static List<string> Models()
    {
        // Takes arrWordsEx plus every grouped word passed through wordEx, with duplicates removed.
        // The download test serves all of these and expects each one on the device.
        return MWDefine.arrWordsEx.Concat(MWDefine.getAllWords().Values.SelectMany(w => w).Select(MWDefine.wordEx)).Distinct().ToList();
    }

    // Puts the named files under the folder that stands for the files server.
    public static void Serve(string server, IEnumerable<string> models)
    {
        // Model files go under AR/model in the server folder, one model.assetbundle for each name.
        Directory.CreateDirectory(Path.Combine(server, "AR/model"));
        foreach (string model in models)
        {
            File.WriteAllText(Path.Combine(server, "AR/model", model + ".assetbundle"), "model");
        }
    }
}

public class ScannerTests : World
{
    /// <summary>
    /// The voice source shared through AudioController, read after each card event.
    /// </summary>
    AudioSource Voice => AudioController.instance.audioSource;

    [Fact]
    public void LetterCardRepeatsItsTprWhileInView()
    {
        // No model files are written, so only a letter card is shown here.
        WP9UICtrl ui = ScannerScenes.Scanner(dataPath);
        Assert.False(ui.tpr.activeSelf);

        // Showing B activates tpr and sets voice clip B. After 2.5 seconds, tpr's own source plays
        // B and the animator's normalized time is below 1.
        ARCameraSim.Show("B");
        Assert.True(ui.tpr.activeSelf);
        Assert.Equal("B", Voice.clip.name);
        Player.Run(2.5f);
        AudioSource tprVoice = ui.tpr.GetComponent<AudioSource>();
        Assert.True(tprVoice.isPlaying);
        Assert.Equal("B", tprVoice.clip.name);
        Assert.True(ui.tpr.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);

        // The flipped card appears before B is hidden, so tpr stays active. It hides only once
        // neither B card is in view.
        ARCameraSim.Show("B_flipped");
        ARCameraSim.Hide("B");
        Assert.True(ui.tpr.activeSelf);
        ARCameraSim.Hide("B_flipped");
        Assert.False(ui.tpr.activeSelf);
        Assert.False(ScannerScenes.Thrown());
    }

    [Fact]
    public void WordCardLoadsPlacesAndSoundsItsModel()
    {
        WP9UICtrl ui = ScannerScenes.Scanner(dataPath, "cat", "apple");

        // The word clip is set at once. One frame later the cat model, first child of modelParent,
        // is active on the WordModel layer, and 1.1 seconds later the second clip is playing.
        ARCameraSim.Show("cat");
        Assert.Same(Resources.Load<AudioClip>("Audio/Word/cat"), Voice.clip);
        Player.Frame();
        GameObject cat = ui.modelParent.GetChild(0).gameObject;
        Assert.True(cat.activeSelf);
        Assert.Equal(LayerMask.NameToLayer("WordModel"), cat.layer);
        Player.Run(1.1f);
        Assert.Same(Resources.Load<AudioClip>("Audio/WordInChanise/cat"), Voice.clip);
        Assert.True(Voice.isPlaying);
        ARCameraSim.Hide("cat");
        Assert.False(cat.activeSelf);

        // The voice is stopped first so that the test can check that apple plays nothing. apple's
        // model is placed under its target named apple at z -0.4, not under modelParent.
        Voice.Stop();
        ARCameraSim.Show("apple");
        Player.Frame();
        Transform appleTarget = ui.targetParent.Find("apple");
        GameObject apple = appleTarget.GetChild(0).gameObject;
        Assert.True(apple.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, -0.4f), apple.transform.localPosition);
        Assert.False(Voice.isPlaying);
        ARCameraSim.Hide("apple");
        Assert.False(apple.activeSelf);

        // dog has no model file. After one second a notice window shows the load-failure message,
        // and its OK button closes it.
        ARCameraSim.Show("dog");
        Player.Run(1f);
        Assert.True(NotifyWindow.instance.panel.activeSelf);
        Assert.Equal("模型加载失败", NotifyWindow.instance.messageText.text);
        NotifyWindow.instance.btnOk.onClick.Invoke();
        Assert.False(NotifyWindow.instance.panel.activeSelf);
        Assert.False(ScannerScenes.Thrown());
    }

    [Fact]
    public void AtMostNineModelsStayAndALateModelStartsHidden()
    {
        // Ten words are each shown for one frame and then hidden. modelParent then keeps nine
        // models: the first word's model, cat, is gone and the rest stay in show order.
        string[] words = { "cat", "cup", "cap", "dog", "dig", "dot", "pen", "net", "pet", "fin" };
        WP9UICtrl ui = ScannerScenes.Scanner(dataPath, words);
        foreach (string word in words)
        {
            ARCameraSim.Show(word);
            Player.Frame();
            ARCameraSim.Hide(word);
        }
        Player.Frame();
        Assert.Equal(9, ui.modelParent.childCount);
        Assert.Equal(words.Skip(1), ui.modelParent.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")));

        // Showing cat again adds it back as the last child while the count stays at nine. Because
        // its card is hidden in the same frame, the model starts inactive.
        ARCameraSim.Show("cat");
        ARCameraSim.Hide("cat");
        Player.Frame();
        Assert.False(ui.modelParent.Cast<Transform>().Last().gameObject.activeSelf);
        Assert.Equal(9, ui.modelParent.childCount);
    }
}

public class DownloadTests : World
{
    [Fact]
    public void ScannerButtonDownloadsMissingModelsThenOpensTheScanner()
    {
        string server = Path.Combine(dataPath, "server");
        List<string> models = ScannerScenes.Models();
        // Every model except cat is served, so one run downloads the rest and logs exactly one
        // failure, for cat.
        ScannerScenes.Serve(server, models.Where(m => m != "cat"));
        Hosts("files.example=file://" + server);
        WP2PageManager menu = Boot.BuildMainMenu();
        GameObject panel = DownloadNotify.instance.panel;
        menu.OnClickSYS();
        // The first click starts a download and shows the notice panel. The single failure line
        // below shows that the second click, one frame later, did not start another pass.
        Assert.True(DownloadManager.instance.downloading);
        Assert.True(panel.activeSelf);
        Player.Frame();
        menu.OnClickSYS();
        Player.Run(5f);
        Assert.False(DownloadManager.instance.downloading);
        Assert.False(panel.activeSelf);
        Assert.Single(Player.Log, l => l.StartsWith("Model download failed: cat"));
        Assert.False(File.Exists(Path.Combine(dataPath, "cat.assetbundle")));

        // Once cat is served and the log is cleared, a new click fetches the missing model, and
        // afterwards every model is present on the device.
        ScannerScenes.Serve(server, new[] { "cat" });
        Player.Log.Clear();
        menu.OnClickSYS();
        Player.Run(5f);
        Assert.False(DownloadManager.instance.downloading);
        Assert.All(models, m => Assert.True(File.Exists(Path.Combine(dataPath, m + ".assetbundle"))));
        Assert.DoesNotContain(Player.Log, l => l.StartsWith("Model download failed"));

        // With the server gone and every model present, the click must open WP9 within one frame.
        Directory.Delete(server, true);
        menu.OnClickSYS();
        Player.Frame();
        Assert.Equal("WP9", Player.LoadedScenes.Last());
    }

    [Fact]
    public void CellShowsItsDownloadedPicture()
    {
        string server = Path.Combine(dataPath, "server");
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, "cell.png"), "picture");
        Hosts("files.example=file://" + server);
        Image image = Boot.Add<Image>("Cell");
        Boot.Add<Text>("MovieName", image.transform);
        VideoCell cell = image.gameObject.AddComponent<VideoCell>();
        List<Chapter> urls = new List<Chapter> { new Chapter { url = "https://files.example/v1.mp4" } };
        // The sprite takes the downloaded file's name without its extension, and _text shows the
        // video name.
        cell.InitCell(new VideoInfo { videoName = "ABC", imageUrl = "https://files.example/cell.png", urls = urls });
        Player.Frame();
        Assert.Equal("cell", image.sprite.name);
        Assert.Equal("ABC", cell._text.text);

        // A missing picture only logs the failure together with its URL.
        cell.InitCell(new VideoInfo { videoName = "DEF", imageUrl = "https://files.example/none.png", urls = urls });
        Player.Frame();
        Assert.Contains(Player.Log, l => l.StartsWith("Image download failed: https://files.example/none.png"));
    }
}

public class SlotTests : World
{
    [Fact]
    public void SpinStopsTheReelsAndJudgesTheirLetters()
    {
        SlotMachineCtrl ctrl = ScannerScenes.Slot();
        // middle holds the tiles of the second reel.
        Tile[] middle = ctrl.slotMachine.lines[1].GetComponentsInChildren<Tile>();
        for (int spin = 0; spin < 2; spin++)
        {
            string word = ScannerScenes.Spin(ctrl);
            bool real = ScannerScenes.IsWord(word);
            Assert.Equal(word, ctrl.wordText.text);
            // The success and fail objects are always opposite, and the Correct or Wrong clip goes
            // with them.
            Assert.Equal(real, ctrl.successObj.activeSelf);
            Assert.Equal(!real, ctrl.failObj.activeSelf);
            Assert.Equal(real ? "Correct" : "Wrong", AudioController.instance.audioSource.clip.name);
            // xUnit's Contains takes the expected substring first, so each middle letter must
            // appear within aeiou.
            Assert.All(middle, t => Assert.Contains(t.letterText.text, "aeiou"));
        }
        Assert.False(ScannerScenes.Thrown());
    }

    [Fact]
    public void AfterTwoMissesTheNextSpinSpellsAWord()
    {
        SlotMachineCtrl ctrl = ScannerScenes.Slot();
        // misses counts consecutive non-words, and when it reaches 2 the next spin must be a word.
        // For example, miss, miss, word, miss, miss, word gives forced 2.
        int misses = 0, forced = 0;
        for (int spin = 0; spin < 9; spin++)
        {
            bool real = ScannerScenes.IsWord(ScannerScenes.Spin(ctrl));
            if (misses == 2)
            {
                Assert.True(real);
                forced++;
            }
            misses = real ? 0 : misses + 1;
        }
        // At least two forced words in nine spins proves that the two-miss case came up at least
        // twice.
        Assert.True(forced >= 2);
    }
}

public class TargetConfigTests : World
{
    /// <summary>
    /// The five generated files in Application.dataPath. Generate deletes them before and after
    /// each test.
    /// </summary>
    static readonly string[] Files = { "targets_flipped.json", "targets_lower.json", "targets_lower_flipped.json", "word_targets.json", "word_targets_flipped.json" };

    static string At(string file) => Path.Combine(Application.dataPath, file);

    /// <summary>
    /// Reads a file's images array with LitJson.
    /// </summary>
    static JsonData Images(string file) => JsonMapper.ToObject(File.ReadAllText(At(file)))["images"];

    /// <summary>
    /// Deleting the files first makes each generator find its file absent. The finally block
    /// removes them even when an assertion fails.
    /// </summary>
    static void Generate(Action<JsonUtil> generators)
    {
        foreach (string file in Files)
        {
            File.Delete(At(file));
        }
        try
        {
            JsonUtil util = Boot.Add<JsonUtil>("JsonUtil");
            Player.Frame();
            generators(util);
        }
        finally
        {
            foreach (string file in Files)
            {
                File.Delete(At(file));
            }
        }
    }

    [Fact]
    public void EachGeneratorWritesItsAbsentFile()
    {
        Generate(util =>
        {
            // The letter generator writes targets_flipped.json with 26 images, with c at index 2.
            // The file is then deleted so that a later call can write targets_flipped.json again.
            util.createLetterImageTargetConfig();
            Assert.Equal(26, Images("targets_flipped.json").Count);
            Assert.Equal("Flipped/c_flipped.jpg", (string)Images("targets_flipped.json")[2]["image"]);
            File.Delete(At("targets_flipped.json"));
            util.createWordImageTargetConfig();
            util.createLowerLetterImageTargetConfig();
            util.createLowerLetterFlipped();
            util.configToJson();
            util.flippedConfigToJson();

            // Rewritten by one of the later calls: its entry at index 5 is named figEx and points
            // to f_bg_flipped.png.
            JsonData words = Images("targets_flipped.json");
            Assert.Equal(26, words.Count);
            Assert.Equal("figEx", (string)words[5]["name"]);
            Assert.Equal("Flipped/f_bg_flipped.png", (string)words[5]["image"]);
            Assert.Equal("LowerLetter/z.jpg", (string)Images("targets_lower.json")[25]["image"]);
            Assert.Equal("Flipped/Lower/z_flipped.jpg", (string)Images("targets_lower_flipped.json")[25]["image"]);
            // Each word target file holds one image for every word across all word groups.
            int count = MWDefine.getAllWords().Values.Sum(w => w.Count);
            Assert.Equal(count, Images("word_targets.json").Count);
            Assert.Equal(count, Images("word_targets_flipped.json").Count);
            Assert.Equal("Word/pen.jpg", (string)Images("word_targets.json")[12]["image"]);
            Assert.Equal("figEx", (string)Images("word_targets_flipped.json")[16]["name"]);
            Assert.Equal("Flipped/fig_flipped.jpg", (string)Images("word_targets_flipped.json")[16]["image"]);
        });
    }

    [Fact]
    public void AnExistingFileIsLeftAsItIs()
    {
        Generate(util =>
        {
            // Each file is pre-filled with an empty images list. All six calls must leave the
            // files unchanged and log read: followed by that content, once per call.
            foreach (string file in Files)
            {
                File.WriteAllText(At(file), "{\"images\":[]}");
            }
            util.createLetterImageTargetConfig();
            util.createWordImageTargetConfig();
            util.createLowerLetterImageTargetConfig();
            util.createLowerLetterFlipped();
            util.configToJson();
            util.flippedConfigToJson();
            Assert.All(Files, file => Assert.Equal("{\"images\":[]}", File.ReadAllText(At(file))));
            Assert.Equal(6, Player.Log.Count(line => line == "read:{\"images\":[]}"));
        });
    }
}

public class SignUpTests : World
{
    [Fact]
    public void CodeComesBackAndRegistersThePhone()
    {
        // The chosen free port is served by SignUpServer for the whole using block.
        int port = ScannerScenes.FreePort();
        Hosts("auth.example=http://127.0.0.1:" + port);
        using (new AuthServer.SignUpServer(port))
        {
            VerifyCode verify = Boot.Add<VerifyCode>("VerifyCode");
            Player.Frame();
            // Pressing S is expected to request a code and then register. The log shows a
            // six-digit code, reply code 200 and both request URLs.
            Player.PressKey(KeyCode.S);
            Player.Run(0.1f);
            Assert.Matches("^VerifyCode: [0-9]{6}$", Player.Log.Single(l => l.StartsWith("VerifyCode: ")));
            Assert.Equal("{\"code\":\"200\"}", Player.Log.Last());
            // The phone and password go over https only.
            Assert.StartsWith("Url: https://auth.example/pub/getCode", Player.Log.First(l => l.StartsWith("Url: ")));
            Assert.Contains("url: https://auth.example/pub/reg", Player.Log);

            // A wrong code gets reply code 400.
            verify.checkVerifyCode("12345");
            Player.Run(0.1f);
            Assert.Equal("{\"code\":\"400\"}", Player.Log.Last());
        }
    }

    [Fact]
    public void UnreachableServerIsLogged()
    {
        // Nothing listens on this port, so the last log line contains refused and no code is
        // logged.
        Hosts("auth.example=http://127.0.0.1:" + ScannerScenes.FreePort());
        Boot.Add<VerifyCode>("VerifyCode");
        Player.Frame();
        Player.PressKey(KeyCode.S);
        Player.Run(0.1f);
        Assert.Contains("refused", Player.Log.Last());
        Assert.DoesNotContain(Player.Log, l => l.StartsWith("VerifyCode: "));
    }
}
