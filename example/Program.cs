/*
 * Boots the app's opening by hand. Start clears the Player world, registers the scene list, hooks
 * scene loading, builds a persistent services object and then loads the first listed scene. Each
 * later load of "Opening", "Start" or "WP2" runs a builder that creates that scene's root
 * inactive, adds its components, assigns their fields and only then activates it, so each
 * component's Awake finds its references set. Node, Add and NewButton are the shared helpers for
 * creating these objects. Main steps frames until WP2 is active or 2000 frames pass, logs each
 * scene change, and prints the menu music, the invitation panel state and the loaded scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's part of the app: builds the persistent services object and, as each scene
/// loads, the objects of the opening scenes (the letter path, the splash, the WP2 main menu),
/// wired as the Unity scenes wire them.
/// </summary>
public static class Boot
{
    // Build order (AsyncSceneLoader loads the scene after the active one).
    public static readonly List<string> Scenes = new List<string>
    {
        "Opening", "Start", "WP2", "WP3", "WP3.1", "WP3.2", "WP4", "WP4.1", "WP4.2", "WP421",
        "WP4.2.2", "WP4.2.3", "WP4.3", "WP4.3.1", "WP4.3.2", "WP4.3.3", "WP4.4", "WP4.4.1",
        "WP4.4.2", "WP4.4.3", "WP4.4.4", "WP5", "WP5.1", "WP5.1.1", "WP5.1.2", "WP5.1.3",
        "WP5.1.3Letter", "WP5.1.3Letter3", "WP5.1.4", "WP5.1.5", "WP9", "TestModel", "Login",
        "Ranking", "initScene"
    };

    /// <summary>
    /// The services root made by BuildServices and kept across scene loads; each Init builds a new
    /// one and overwrites this reference.
    /// </summary>
    public static GameObject services;

    /// <summary>
    /// A fresh world with the services and the scene hook; scenes are built as they load.
    /// </summary>
    public static void Init()
    {
        Player.Reset();
        Player.ScenesInBuild = Scenes;
        // Hooked before Start loads Scenes[0], so the first scene, "Opening", is built by
        // OnSceneLoaded as it loads; each call to Init adds one more handler.
        SceneManager.sceneLoaded += OnSceneLoaded;
        BuildServices();
    }

    /// <summary>
    /// Starts the app as the device does: the first scene of the build.
    /// </summary>
    public static void Start()
    {
        Init();
        SceneManager.LoadScene(Scenes[0]);
    }

    public static GameObject Node(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // SetParent keeps the world position by default, so a new child stays at world (0, 0,
            // 0) whatever its parent's position.
            go.transform.SetParent(parent);
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    public static Button NewButton(string name, Transform parent)
    {
        Button button = Add<Button>(name, parent);
        // The Image sits on the button's own object, and the label is a child object named "Text".
        button.gameObject.AddComponent<Image>();
        Add<Text>("Text", button.transform);
        return button;
    }

    /// <summary>
    /// Activates a scene root built inactive: Awake and OnEnable run as when Unity loads it.
    /// </summary>
    public static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        // Components added while the root is inactive get no Awake or OnEnable until
        // SetActive(true), which lets callers fill their fields first.
        root.SetActive(false);
        return root;
    }

    static void BuildServices()
    {
        services = Root("Services");
        Transform t = services.transform;
        // CoinManager reads its coin config and AudioController creates its two audio sources in
        // their Awake, which runs at the activation at the end of this method.
        services.AddComponent<GlobalSetting>();
        services.AddComponent<DataManager>();
        services.AddComponent<CoinManager>();
        services.AddComponent<AudioController>();
        SoundList sounds = services.AddComponent<SoundList>();
        sounds.answerCorrect = new List<AudioClip> { Resources.Load<AudioClip>("Audio/Effect/Correct") };
        sounds.answerWrong = new List<AudioClip> { Resources.Load<AudioClip>("Audio/Effect/Wrong") };
        sounds.backgroundMusic = new List<AudioClip> { Resources.Load<AudioClip>("Audio/Bgm/Bgm_WP2") };
        services.AddComponent<ConfigManager>();
        services.AddComponent<DownloadManager>();
        services.AddComponent<MovieDataMgr>();
        services.AddComponent<ShareManager>();
        services.AddComponent<Invitation>();

        // The notify panel, its text and its buttons are children of services, so they survive
        // scene loads along with it.
        NotifyWindow notify = services.AddComponent<NotifyWindow>();
        notify.panel = Node("NotifyPanel", t);
        notify.messageText = Add<Text>("Message", notify.panel.transform);
        notify.btnOk = NewButton("OK", notify.panel.transform);
        notify.btnCancel = NewButton("Cancel", notify.panel.transform);

        DownloadNotify download = services.AddComponent<DownloadNotify>();
        download.panel = Node("DownloadPanel", t);

        LearningReportSend report = services.AddComponent<LearningReportSend>();
        report.ReportPanel = Node("ReportPanel", t);
        report.reportText = Add<Text>("ReportText", report.ReportPanel.transform);
        report.panels = Node("CollectPanels", t);
        report.buttons = new GameObject[] { NewButton("Share", report.ReportPanel.transform).gameObject,
            NewButton("Back", report.ReportPanel.transform).gameObject };

        // CodeScanCtrl.Awake hides scanPanel, so scanPanel must be assigned before services is
        // activated.
        CodeScanCtrl scanner = services.AddComponent<CodeScanCtrl>();
        scanner.scanPanel = Node("ScanPanel", t);

        // Keeps the root alive through scene loads; it stays inactive until the next line.
        UnityEngine.Object.DontDestroyOnLoad(services);
        services.SetActive(true);
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only these three scenes get objects from here; any other listed scene loads with nothing
        // added.
        switch (scene.name)
        {
            case "Opening": BuildOpening(); break;
            case "Start": BuildSplash(); break;
            case "WP2": BuildMainMenu(); break;
        }
    }

    // The letters fly along the path; the last one, "z", opens the splash.
    static void BuildOpening()
    {
        GameObject root = Root("Opening");
        StartAnimationPathPosition path = root.AddComponent<StartAnimationPathPosition>();
        // Thirteen letters with "z" last; the array's length sizes wordObj.
        string[] letters = { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "z" };
        path.wordObj = new GameObject[letters.Length];
        for (int i = 0; i < letters.Length; i++)
        {
            path.wordObj[i] = Node(letters[i], root.transform);
        }
        path.pathPosition = new Transform[7];
        for (int i = 0; i < 7; i++)
        {
            path.pathPosition[i] = Node("Point" + i, root.transform).transform;
            // The points climb diagonally: Point3 sits at (300, 150, 0) and Point6 at (600, 300,
            // 0).
            path.pathPosition[i].position = new Vector3(100 * i, 50 * i, 0);
        }
        // Activation comes last, so StartAnimationPathPosition wakes with wordObj and pathPosition
        // already filled.
        root.SetActive(true);
    }

    static void BuildSplash()
    {
        GameObject root = Root("Start");
        StartScene splash = root.AddComponent<StartScene>();
        splash.audioSource = root.AddComponent<AudioSource>();
        splash.audioSource.clip = Resources.Load<AudioClip>("Audio/Sound/Start");
        // The clip and the time text are assigned before the root activates, so StartScene wakes
        // with both set.
        splash._timeText = Add<Text>("Time", root.transform);
        root.SetActive(true);
    }

    public static WP2PageManager BuildMainMenu()
    {
        GameObject root = Root("WP2");
        Transform t = root.transform;
        WP2PageManager menu = root.AddComponent<WP2PageManager>();
        menu.LinceseButton = NewButton("LinceseButton", t).gameObject;
        menu.LinceseBG = Node("LinceseBG", t);
        menu.notify = Node("Notify", t);
        // Left inactive when the root is activated below, as is the activation panel.
        menu.notify.SetActive(false);
        menu.invitationUI = Node("InvitationUI", t);
        menu.inputField = Add<InputField>("InputField", t).gameObject;
        menu.parentCenterBtn = NewButton("ParentCenter", t).gameObject;
        menu.paneeeel = Node("ActivationPanel", t);
        menu.paneeeel.SetActive(false);
        menu.mainScrollRect = Add<ScrollRect>("Scroll", t);
        // The button container is a child of the scroll view, and the MoErDuo button is placed
        // inside it.
        menu.buttonParent = Node("Buttons", menu.mainScrollRect.transform).transform;
        menu.btnMoerduo = NewButton("MoErDuo", menu.buttonParent).gameObject;
        menu.hideInAudit = new GameObject[] { Node("AuditHidden", t) };
        root.SetActive(true);
        // Returned so a caller can reach the built menu directly.
        return menu;
    }
}

public static class Program
{
    static void Main()
    {
        Boot.Start();
        string scene = "";
        // Stops at the first frame that finds WP2 active, or after 2000 frames if it never becomes
        // active.
        for (int frame = 0; frame < 2000 && SceneManager.GetActiveScene().name != "WP2"; frame++)
        {
            Player.Frame();
            // Prints a line only when the active scene name changes, in the form "[t s] scene
            // Name", with Time.time to two decimals.
            if (SceneManager.GetActiveScene().name != scene)
            {
                scene = SceneManager.GetActiveScene().name;
                Console.WriteLine(string.Format("[{0:0.00} s] scene {1}", Time.time, scene));
            }
        }
        Player.Run(1f);
        // isPlaying is tested first, so the clip name is read only while the music source is
        // playing.
        Console.WriteLine("Menu music: " + (AudioController.instance.bgmSource.isPlaying ? AudioController.instance.bgmSource.clip.name : "none"));
        Console.WriteLine("Invitation UI shown: " + WP2PageManager.instance.invitationUI.activeSelf);
        Console.WriteLine("Scenes loaded: " + string.Join(" > ", Player.LoadedScenes));
    }
}
