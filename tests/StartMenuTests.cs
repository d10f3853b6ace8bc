/*
 * Checks the opening animation, the splash, the scene loaders, the back keys and the main menu
 * with its tools. Each script is built on a root that is wired before activation, then frames or
 * seconds are stepped with Player.Run. MenuScenes gathers the shared pieces: the active and last
 * loaded scene, the global config the menu reads, the message box text, Escape presses and a full
 * menu from Boot.BuildMainMenu. Results are read from loaded scenes, from DataManager fields after
 * Restart(), from PlayerPrefs and from the log. Many tests end by checking that no exception was
 * logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.bmob.io;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Scene pieces of the opening, the main menu and its tools, wired as the scenes wire them.
static class MenuScenes
{
    public static string Active => SceneManager.GetActiveScene().name;
    public static string Last => Player.LoadedScenes.LastOrDefault();
    /// <summary>
    /// This is the config object the menu reads; tests change its fields before building or
    /// re-enabling the menu.
    /// </summary>
    public static GlobalConfig Config => GlobalSetting.instance.getConfig();

    // The message box's text while it is shown, else null.
    public static string Message => NotifyWindow.instance.panel.activeSelf ? NotifyWindow.instance.messageText.text : null;

    /// <summary>
    /// The two frames after the key press let the key be handled and any scene load it starts take
    /// effect.
    /// </summary>
    public static void Escape()
    {
        Player.PressKey(KeyCode.Escape);
        Player.Frame();
        Player.Frame();
    }

    public static void NoExceptions() => Assert.DoesNotContain(Player.Log, line => line.Contains("Exception"));

    // A scene object holding the script, wired before it wakes.
    public static T Make<T>(Action<T> wire = null) where T : MonoBehaviour
    {
        GameObject root = Boot.Root(typeof(T).Name);
        T script = root.AddComponent<T>();
        // wire runs before SetActive(true), so the script's fields are set when it first runs; the
        // frame after activation runs its start-up.
        wire?.Invoke(script);
        root.SetActive(true);
        Player.Frame();
        return script;
    }

    public static WP2PageManager Menu()
    {
        WP2PageManager menu = Boot.BuildMainMenu();
        Player.Frame();
        return menu;
    }

    // Every word model on the device.
    public static void Models()
    {
        // Writes an empty .assetbundle file under persistentDataPath for every extra model and for
        // the wordEx name of every word.
        foreach (string name in MWDefine.arrWordsEx.Concat(MWDefine.getAllWords().Values.SelectMany(w => w).Select(MWDefine.wordEx)))
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name + ".assetbundle"), new byte[0]);
        }
    }
}

public class OpeningTests : World
{
    [Fact]
    public void LettersTakeThePathInTurnAndZOpensTheSplash()
    {
        SceneManager.LoadScene("Opening");
        Player.Frame();
        // wordObj holds the letters, and pathPosition holds the points they move through.
        GameObject[] letters = StartAnimationPathPosition.saPathPosition.wordObj;
        List<string> points = StartAnimationPathPosition.saPathPosition.pathPosition.Select(p => p.position.ToString()).ToList();
        // started[i] stays 0 until letter i first carries a StartAnimation, then holds that time.
        float[] started = new float[letters.Length];
        List<(int, float)> hops = new List<(int, float)>();
        while (MenuScenes.Active == "Opening" && Time.time < 20)
        {
            Player.Frame();
            // The scene may switch inside the frame, so the loop leaves before touching letters
            // from the unloaded scene.
            if (MenuScenes.Active != "Opening") break;
            for (int i = 0; i < letters.Length; i++)
            {
                if (started[i] == 0 && letters[i].GetComponent<StartAnimation>() != null) started[i] = Time.time;
            }
            // Positions are compared in their printed form, so the letter counts as on a point
            // when both print the same.
            int at = points.IndexOf(letters[0].transform.position.ToString());
            // Only a change to a point past 0 is recorded, which gives one hop per point reached.
            if (at > 0 && (hops.Count == 0 || hops.Last().Item1 != at)) hops.Add((at, Time.time));
        }

        // Letters start 0.5 s apart, within 0.03 s.
        for (int i = 1; i < letters.Length; i++) Assert.Equal(0.5f, started[i] - started[i - 1], 0.03f);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, hops.Select(h => h.Item1));
        // Hop k lands 0.5 × (k + 1) s after the first start; the hop to point 3 lands at 2 s.
        Assert.All(hops, h => Assert.Equal(started[0] + 0.5f * (h.Item1 + 1), h.Item2, 0.03f));
        // "a" ended at 3.5 s and loaded nothing; "z" started at 6 s and loads the splash after its 7 hops.
        Assert.Equal(started[12] + 3.5f, Time.time, 0.03f);
        Assert.Equal(new[] { "Opening", "Start" }, Player.LoadedScenes);
        MenuScenes.NoExceptions();
    }
}

public class SplashTests : World
{
    static StartScene Splash(bool source, bool clip)
    {
        GameObject root = Boot.Root("Start");
        StartScene splash = root.AddComponent<StartScene>();
        splash._timeText = Boot.Add<Text>("Time", root.transform);
        // source and clip choose which parts exist; the clip is set only when a source is there.
        if (source) splash.audioSource = root.AddComponent<AudioSource>();
        if (clip) splash.audioSource.clip = Resources.Load<AudioClip>("Audio/Sound/Start");
        root.SetActive(true);
        return splash;
    }

    [Fact]
    public void SplashShowsTheTimeAndOpensTheMenuWhenItsVoiceEnds()
    {
        StartScene splash = Splash(true, true);
        // At 0.9 s the timer shows the elapsed time and the voice still plays. By 1.1 s the voice
        // has ended and WP2 has loaded.
        Player.Run(0.9f);
        Assert.Equal(0.9f, float.Parse(splash._timeText.text), 0.03f);
        Assert.True(splash.audioSource.isPlaying);
        Assert.Empty(Player.LoadedScenes);
        Player.Run(0.2f);
        Assert.Equal(new[] { "WP2" }, Player.LoadedScenes);
        MenuScenes.NoExceptions();
    }

    [Fact]
    public void SplashWithoutSourceGoesOnAtOnceAndSourceWithoutClipStays()
    {
        // Without a source the menu loads on the next frame. A source without a clip keeps the
        // splash and its timer running.
        Splash(false, false);
        Player.Frame();
        Assert.Equal(new[] { "WP2" }, Player.LoadedScenes);

        StartScene silent = Splash(true, false);
        Player.Run(3f);
        Assert.Equal(new[] { "WP2" }, Player.LoadedScenes);
        Assert.Equal(3f, float.Parse(silent._timeText.text), 0.03f);
        MenuScenes.NoExceptions();
    }
}

public class MainMenuLoaderTests : World
{
    [Fact]
    public void LoaderOpensTheNextSceneOfTheBuildAfterItsDelay()
    {
        SceneManager.LoadScene("WP3");
        Player.Frame();
        // With a 1 s delay the loader is still in WP3 at 0.9 s and in WP3.1, the next scene of the
        // build, at 1.1 s.
        Boot.Add<AsyncSceneLoader>("Loader").loadingDelay = 1f;
        Player.Run(0.9f);
        Assert.Equal("WP3", MenuScenes.Active);
        Player.Run(0.2f);
        Assert.Equal("WP3.1", MenuScenes.Active);

        SceneManager.LoadScene("initScene");
        Player.Frame();
        // In initScene, a loader with default settings finds no scene at the next build index, so
        // it logs the failure and nothing loads.
        MenuScenes.Make<AsyncSceneLoader>();
        Player.Run(3f);
        Assert.Equal("initScene", MenuScenes.Last);
        Assert.Contains(Player.Log, line => line.Contains("build index 35 couldn't be loaded"));
        MenuScenes.NoExceptions();
    }
}

public class MainMenuBackKeyTests : World
{
    [Fact]
    public void BackKeysReturnToTheirMenus()
    {
        // OnBackClick goes straight to WP3; the loop then checks Escape on each back script.
        MenuScenes.Make<back2WP3>().OnBackClick();
        Player.Frame();
        Assert.Equal("WP3", MenuScenes.Last);
        foreach (Type type in new[] { typeof(back2WP3), typeof(back2WP4), typeof(back2WP2) })
        {
            // Each back script gets its own node and 0.5 s to start before Escape is pressed.
            Boot.Node("Back").AddComponent(type);
            Player.Run(0.5f);
            MenuScenes.Escape();
        }
        // The back keys load their menus, and none of them requests a quit.
        Assert.Equal(new[] { "WP3", "WP3", "WP4", "WP2" }, Player.LoadedScenes);
        Assert.False(Player.QuitRequested);
        MenuScenes.NoExceptions();
    }

    [Fact]
    public void BackKeyQuitsFromPickerSongsAndDance()
    {
        foreach (Type type in new[] { typeof(MainLoader), typeof(WP31PageManager), typeof(WP423PageManager) })
        {
            GameObject screen = Boot.Node("Screen");
            // The dance screen needs its model and prompt wired before it starts.
            if (screen.AddComponent(type) is WP423PageManager dance)
            {
                dance.arGameObject = Boot.Node("Model", screen.transform);
                dance.arGameObject.AddComponent<MeshRenderer>();
                dance.promptimage = Boot.Add<RawImage>("Prompt", screen.transform);
            }
            Player.Run(0.5f);
            Assert.False(Player.QuitRequested);
            MenuScenes.Escape();
            Assert.True(Player.QuitRequested);
            // The quit flag is cleared and the screen destroyed, so the next script's Escape is
            // judged alone.
            Player.QuitRequested = false;
            UnityEngine.Object.Destroy(screen);
        }
        MenuScenes.NoExceptions();
    }
}

public class MainMenuTests : World
{
    public MainMenuTests()
    {
        // firstTime is off, keeping the activation panel out of these tests, and Models puts every
        // word model on disk before each test.
        WP2PageManager.firstTime = false;
        MenuScenes.Models();
    }

    static bool Music => AudioController.instance.bgmSource.isPlaying;
    static string Sound => AudioController.instance.audioSource.clip.name;

    [Fact]
    public void MenuPlaysItsMusicOffersInvitationAndOpensTheHouses()
    {
        WP2PageManager menu = MenuScenes.Menu();
        Assert.True(Music);
        Assert.True(menu.invitationUI.activeSelf);
        Assert.True(menu.parentCenterBtn.activeSelf && menu.btnMoerduo.activeSelf && menu.hideInAudit[0].activeSelf && menu.mainScrollRect.enabled);
        Assert.Equal(1, DataManager.instance.data.loginCount);

        Button moerduo = menu.btnMoerduo.GetComponent<Button>();
        // The Moerduo button's listener is added here before the button is clicked.
        moerduo.onClick.AddListener(menu.OnClickMoErDuo);
        moerduo.onClick.Invoke();
        Player.Frame();
        // Each house click loads its scene and plays that house's voice clip. Moerduo also stops
        // the music.
        Assert.Equal(("WP3", "磨耳朵"), (MenuScenes.Last, Sound));
        Assert.False(Music);
        MenuScenes.Menu().OnClickZiMuWu();
        Player.Frame();
        Assert.Equal(("WP4", "魔力字母屋"), (MenuScenes.Last, Sound));
        MenuScenes.Menu().OnClickPinDuWu();
        Player.Frame();
        Assert.Equal(("WP5", "魔力拼读屋"), (MenuScenes.Last, Sound));
        MenuScenes.Menu().OnClickSYS();
        Player.Frame();
        Assert.Equal(("WP9", "scan"), (MenuScenes.Last, Sound));
        MenuScenes.NoExceptions();
    }

    [Fact]
    public void AuditModeAndBoundInvitationHideTheirParts()
    {
        // Switching Moerduo and the parent center off and saving an invitation hide those parts
        // and the scroll. They also move the buttons to x = -200.
        MenuScenes.Config.moerduo = 0;
        MenuScenes.Config.parentCenter = 0;
        PlayerPrefs.SetString("InvitationCode", "INV-1");
        WP2PageManager menu = MenuScenes.Menu();
        Assert.False(menu.btnMoerduo.activeSelf || menu.hideInAudit[0].activeSelf || menu.parentCenterBtn.activeSelf
            || menu.invitationUI.activeSelf || menu.mainScrollRect.enabled);
        Assert.Equal(new Vector3(-200, 0, 0), menu.buttonParent.localPosition);

        // Disabling the menu stops the music. Turning Moerduo back on and re-enabling restores the
        // music, the button, the scroll and x = 0.
        MenuScenes.Config.moerduo = 1;
        menu.gameObject.SetActive(false);
        Assert.False(Music);
        menu.gameObject.SetActive(true);
        Assert.True(Music && menu.btnMoerduo.activeSelf && menu.mainScrollRect.enabled);
        Assert.Equal(new Vector3(0, 0, 0), menu.buttonParent.localPosition);
        MenuScenes.NoExceptions();
    }

    [Fact]
    public void OfflineOrDownloadingTheMenuStaysAndSaysWhy()
    {
        WP2PageManager menu = MenuScenes.Menu();
        // With no network the menu shows the message and loads nothing; Ok closes the message
        // before the scan attempt.
        Application.internetReachability = NetworkReachability.NotReachable;
        menu.OnClickMoErDuo();
        Assert.Equal("当前网络不可用", MenuScenes.Message);
        NotifyWindow.instance.btnOk.onClick.Invoke();
        menu.OnClickSYS();
        Assert.Equal("当前网络不可用", MenuScenes.Message);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // With the apple model removed and the download host pointing at a missing path, scanning
        // shows the download panel. It loads nothing and logs the failure.
        File.Delete(Path.Combine(dataPath, "apple.assetbundle"));
        Hosts("files.example=file://" + dataPath + "/none");
        menu.OnClickSYS();
        Assert.True(DownloadNotify.instance.panel.activeSelf);
        Player.Frame();
        Assert.Empty(Player.LoadedScenes);
        Assert.Contains(Player.Log, line => line.StartsWith("Model download failed: apple"));
    }

    [Fact]
    public void NoticeLicenceTextAndBackKey()
    {
        WP2PageManager menu = MenuScenes.Menu();
        // The notice stays about 2 s: it is on at 1.9 s and off at 2.1 s.
        menu.OnOtherBtnClick();
        Player.Run(1.9f);
        Assert.True(menu.notify.activeSelf);
        Player.Run(0.2f);
        Assert.False(menu.notify.activeSelf);

        Assert.False(menu.LinceseBG.activeSelf);
        // isLinceseclik toggles the licence panel on each call.
        menu.isLinceseclik();
        Assert.True(menu.LinceseBG.activeSelf);
        menu.isLinceseclik();
        Assert.False(menu.LinceseBG.activeSelf);

        // Escape requests a quit, and the name set before it survives Restart. loginCount becomes
        // 2 only once the menu opens again, and that stamps today's date.
        DataManager.instance.data.userName = "Tom";
        MenuScenes.Escape();
        Assert.True(Player.QuitRequested);
        Restart();
        Assert.Equal("Tom", DataManager.instance.data.userName);
        Assert.Equal(1, DataManager.instance.data.loginCount);
        MenuScenes.Menu();
        Assert.Equal(2, DataManager.instance.data.loginCount);
        Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), DataManager.instance.data.lastLoginTime);
    }

    [Fact]
    public void ScannedInvitationIsKeptAndEveryUnlockCodeIsRefused()
    {
        WP2PageManager menu = MenuScenes.Menu();
        // The invitation scan sets scanType 1 and the unlock scan sets 0. A scanned invitation is
        // saved and closes both panels.
        menu.invitationButton(null);
        Assert.Equal(1, WP2PageManager.scanType);
        Assert.True(CodeScanCtrl.instance.scanPanel.activeSelf);
        CodeScanCtrl.instance.onScanned("INV-42");
        Assert.Equal("INV-42", PlayerPrefs.GetString("InvitationCode"));
        Assert.False(menu.invitationUI.activeSelf || CodeScanCtrl.instance.scanPanel.activeSelf);

        MenuScenes.Config.debugMode = 1;
        MenuScenes.Config.activatar = 0;
        // A code-like string, the device id and the debug unlock string are each refused as
        // activation codes. No code is stored and nothing is unlocked.
        foreach (string code in new[] { "ABCD-1234", GlobalSetting.deviceId(), "#mw unlock all" })
        {
            menu.showUnlockPanel();
            Assert.Equal(0, WP2PageManager.scanType);
            CodeScanCtrl.instance.onScanned(code);
            Assert.Equal("激活失败：激活码无效", MenuScenes.Message);
        }
        Assert.True(string.IsNullOrEmpty(DataManager.instance.data.activateCode));
        Assert.Equal(1, DataManager.instance.data.unlockedLetterHouse.Get());
    }

    [Fact]
    public void NotActivatedUserSeesTheActivationPanelOncePerRun()
    {
        // With activatar 0 the panel stays hidden. With 1 it shows on the next WP2 load but not on
        // the one after.
        WP2PageManager.firstTime = true;
        MenuScenes.Config.activatar = 0;
        Assert.False(MenuScenes.Menu().paneeeel.activeSelf);
        MenuScenes.Config.activatar = 1;
        SceneManager.LoadScene("WP2");
        Player.Frame();
        // The two frames let the loaded scene's objects wake and enable before the panel is
        // checked.
        Player.Frame();
        Assert.True(WP2PageManager.instance.paneeeel.activeSelf);
        SceneManager.LoadScene("WP2");
        Player.Frame();
        Player.Frame();
        Assert.False(WP2PageManager.instance.paneeeel.activeSelf);
        MenuScenes.NoExceptions();
    }

    [Fact]
    public void SettingsComeFromTheShippedFile()
    {
        JsonData file = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Application.dataPath, "Resources/Config/GlobalSetting.json")));
        foreach (string key in new[] { "parentCenter", "activatar", "moerduo", "debugMode", "downlaodCardNotify" })
        {
            // Each integer field is fetched by name through reflection, and its BmobInt value is
            // compared with the file's value.
            Assert.Equal((int)file[key], ((BmobInt)typeof(GlobalConfig).GetField(key).GetValue(MenuScenes.Config)).Get());
        }
        Assert.Equal((string)file["shopLink"], MenuScenes.Config.shopLink);
    }
}

public class MainMenuToolTests : World
{
    [Fact]
    public void ProfileRefusesEmptyOrOddNamesThenSavesNameAndSex()
    {
        UserInfoInput form = MenuScenes.Make<UserInfoInput>(f =>
        {
            f.window = Boot.Node("Window", f.transform);
            f.window.SetActive(false);
            f.nickNameInput = Boot.Add<InputField>("NickName", f.window.transform);
        });
        UserInfoInput.instance.show();
        // An empty name gets one message. Names with a space or punctuation get another, the
        // window stays open and nothing is saved.
        form.onSureClick();
        Assert.Equal("请输入昵称", MenuScenes.Message);
        foreach (string name in new[] { "a b!", "小明。" })
        {
            form.nickNameInput.text = name;
            form.onSureClick();
            Assert.Equal("只允许输入中文、字母或数字", MenuScenes.Message);
        }
        Assert.True(form.window.activeInHierarchy);
        // userName ?? sex is null only when both fields are unset.
        Assert.Null(DataManager.instance.data.userName ?? DataManager.instance.data.sex);

        // onMaleChange(false) picks the female option, which is saved as Female together with the
        // name.
        form.onMaleChange(false);
        form.nickNameInput.text = "小明";
        form.onSureClick();
        Assert.False(form.window.activeInHierarchy);
        Restart();
        Assert.Equal(("小明", "Female"), (DataManager.instance.data.userName, DataManager.instance.data.sex));
    }

    static UnlockAllLetter Unlocker()
    {
        return MenuScenes.Make<UnlockAllLetter>(u =>
        {
            u.inputWin = Boot.Node("InputWin", u.transform);
            u.inputWin.SetActive(false);
            u.input = Boot.Add<InputField>("Input", u.inputWin.transform);
        });
    }

    /// <summary>
    /// gap seconds pass before each tap, so the first tap also waits.
    /// </summary>
    static void Taps(UnlockAllLetter unlock, int count, float gap)
    {
        for (int i = 0; i < count; i++)
        {
            Player.Run(gap);
            unlock.onButtonClick();
        }
    }

    [Fact]
    public void FiveQuickTapsAndTheCodeUnlockEveryHouse()
    {
        MenuScenes.Config.debugMode = 1;
        UnlockAllLetter unlock = Unlocker();
        // Five taps 1.9 s apart still count as quick enough.
        Taps(unlock, 5, 1.9f);
        Assert.True(unlock.inputWin.activeSelf);
        unlock.input.text = "#mw unlock all";
        unlock.onInputConfirm();
        Assert.False(unlock.inputWin.activeSelf);
        Assert.Equal("", unlock.input.text);
        Restart();
        // The code raises the letter houses to 27 and the spell houses to 28, and both values
        // survive the restart.
        Assert.Equal((27, 28), (DataManager.instance.data.unlockedLetterHouse.Get(), DataManager.instance.data.unlockedSpellHouse.Get()));
    }

    [Fact]
    public void UnlockInputNeedsDebugModeQuickTapsAndTheExactCode()
    {
        UnlockAllLetter unlock = Unlocker();
        Taps(unlock, 5, 0.2f);
        Assert.False(unlock.inputWin.activeSelf);

        MenuScenes.Config.debugMode = 1;
        Player.Run(2.1f);
        // Four quick taps are followed by one after 2.1 s, and the slow tap breaks the run. It
        // counts as the first of a new run, so four more quick taps make five and open the window.
        Taps(unlock, 4, 0.2f);
        Taps(unlock, 1, 2.1f);
        Assert.False(unlock.inputWin.activeSelf);
        Taps(unlock, 4, 0.2f);
        Assert.True(unlock.inputWin.activeSelf);

        // A code that is only close closes the window and unlocks nothing.
        unlock.input.text = "#mw unlock";
        unlock.onInputConfirm();
        Assert.False(unlock.inputWin.activeSelf);
        Assert.Equal(1, DataManager.instance.data.unlockedLetterHouse.Get());
    }

    [Fact]
    public void UnlockPanelFollowsActivatarOnEveryEnable()
    {
        UnLockPanelActivationManager manager = MenuScenes.Make<UnLockPanelActivationManager>(m =>
        {
            m.unLockPanel = Boot.Node("UnlockPanel", m.transform);
            m.unLockPanel.SetActive(false);
        });
        GameObject root = manager.gameObject;
        // With the shipped activatar value the panel shows on enable; activatar 0 and a re-enable
        // hide it. A second manager without a panel must start without an exception.
        Assert.True(manager.unLockPanel.activeSelf);
        MenuScenes.Config.activatar = 0;
        root.SetActive(false);
        root.SetActive(true);
        Assert.False(manager.unLockPanel.activeSelf);
        MenuScenes.Make<UnLockPanelActivationManager>();
        MenuScenes.NoExceptions();
    }

    [Fact]
    public void AnalyticsStartsWithTheAndroidKey()
    {
        // Starting analytics logs its start line and the device id.
        MenuScenes.Make<UmengInit>();
        Assert.Contains("Umeng analytics started: app key YOUR_UMENG_ANDROID_APPKEY, channel Anroid", Player.Log);
        Assert.Contains("Device ID: " + SystemInfo.deviceUniqueIdentifier, Player.Log);
    }
}

public class MainMenuPickerTests : World
{
    static MainLoader Picker()
    {
        return MenuScenes.Make<MainLoader>(p =>
        {
            Button letter = Boot.NewButton("F", p.transform);
            // The button passes itself, so the picker can tell which letter was chosen.
            letter.onClick.AddListener(() => p.OnBtnClick(letter));
        });
    }

    [Fact]
    public void LetterButtonOpensItsLetterAndTheSecondVisitWorks()
    {
        MainLoader.selectedLetter = "Q";
        MainLoader picker = Picker();
        // The picker fills its static tables when it starts: six scale words, and three small
        // cards for F.
        Assert.Equal(new[] { "pan", "bug", "fin", "fig", "fit", "net" }, MainLoader.scaleOfLetters.Keys);
        Assert.Equal(new[] { "fin", "fig", "fit" }, MainLoader.littleCardMapping["F"]);
        picker.transform.Find("F").GetComponent<Button>().onClick.Invoke();
        Player.Frame();
        Assert.Equal(("F", "WP421"), (MainLoader.selectedLetter, MenuScenes.Last));

        Picker().OnStartAR();
        Player.Frame();
        Assert.Equal("WP433_F", MenuScenes.Last);
        // A second picker start keeps the mapping at four letters rather than adding them again.
        Assert.Equal(4, MainLoader.littleCardMapping.Count);
        MenuScenes.NoExceptions();
    }

    [Fact]
    public void PickerButtonsOpenTheirScenes()
    {
        // Each button gets a fresh picker because its scene load leaves the old one.
        foreach (Action<MainLoader> click in new Action<MainLoader>[] { p => p.OnStartLogin(), p => p.OnStartRanking(), p => p.OnStartGaming(), p => p.OnStartMain() })
        {
            click(Picker());
            Player.Frame();
        }
        Assert.Equal(new[] { "Login", "Ranking", "initScene", "WP4" }, Player.LoadedScenes);
    }
}

public class MainMenuUserTests : World
{
    [Fact]
    public void DeviceUserKeepsItsAccountAndDeviceColumns()
    {
        Dictionary<string, object> saved = JsonMapper.ToObject<Dictionary<string, object>>(PlayerPrefs.GetString("MWUser"));
        // The saved user holds exactly these four fields, including the device id and the
        // ObjectId.
        Assert.Equal(new[] { "objectId", "username", "AccountTableObjectId", "DeviceId" }, saved.Keys);
        Assert.Equal(GlobalSetting.deviceId(), saved["DeviceId"]);
        Assert.Equal(PlayerPrefs.GetString("ObjectId"), saved["objectId"]);

        MWUser user = new MWUser();
        // Reading the fields and writing them back yields the same data.
        user.readFields(new BmobInput(saved));
        BmobOutput output = new BmobOutput();
        user.write(output, true);
        Assert.Equal(saved, output.getData());

        Restart();
        // The saved user text is unchanged after a restart.
        Assert.Equal(JsonMapper.ToJson(saved), PlayerPrefs.GetString("MWUser"));
    }
}
