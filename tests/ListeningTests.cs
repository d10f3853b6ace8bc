/*
 * Tests the listening corner's scenes. The ListeningScenes helpers build each scene's objects and
 * wire its buttons to the component methods. The test classes then tap those buttons, advance the
 * player and check loaded scenes, child names, sprites, texts and played URLs. Songs and Next work
 * as a pair: Songs returns the loop-mode control and hands out the audio player, and each Next
 * call lets one song run out and reads which song came next. Serve has to run before Cartoons,
 * because the cartoon list is expected to have read its first tab when Cartoons returns. Each test
 * ends with NoExceptions, which scans the log for exception lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using uAudio;
using Xunit;
using static ListeningScenes;

// The listening corner's scenes, wired as the Unity scenes wire them.
public static class ListeningScenes
{
    /// <summary>
    /// Calls the button's click listeners directly, with no pointer event, then advances one player
    /// frame before the caller checks anything.
    /// </summary>
    public static void Tap(Transform t)
    {
        t.GetComponent<Button>().onClick.Invoke();
        Player.Frame();
    }

    /// <summary>
    /// The tests expect this key to leave a playing video or the scene itself. One frame runs after
    /// the press so that the reaction is visible.
    /// </summary>
    public static void Escape()
    {
        Player.PressKey(KeyCode.Escape);
        Player.Frame();
    }

    /// <summary>
    /// Creates a button with the given name under parent and adds action as its click listener. The
    /// tests find it later by that name with Transform.Find.
    /// </summary>
    static Button Wired(string name, Transform parent, UnityAction action)
    {
        Button button = Boot.NewButton(name, parent);
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// Buttons B0, B1 and B2 are wired in order to the songs, cartoons and back handlers, so the
    /// menu test can tap them by index.
    /// </summary>
    public static GameObject Menu()
    {
        GameObject root = Boot.Root("WP3");
        WP3PageManager menu = root.AddComponent<WP3PageManager>();
        UnityAction[] taps = { menu.OnClickTingErGe, menu.OnClickKanDongHua, menu.OnClickBack };
        for (int i = 0; i < 3; i++) Wired("B" + i, root.transform, taps[i]);
        root.SetActive(true);
        return root;
    }

    // The song cells' taps are wired to the list, one cell per song (Song0, Song1, ...).
    public static SongLoopControl Songs(out uAudioPlayer player, params string[] songs)
    {
        GameObject root = Boot.Root("WP3.1");
        // The chained assignment gives the UI component and the caller the same uAudioPlayer.
        // songUrls keeps the order of songs, and the loop-order checks depend on it.
        player = root.AddComponent<uAudioPlayer_UI>().my_uAudioPlayer = root.AddComponent<uAudioPlayer>();
        AudioListScroll list = root.AddComponent<AudioListScroll>();
        list.songUrls = songs.ToList();
        for (int i = 0; i < songs.Length; i++)
        {
            // Copies the index so that each lambda captures its own value. If the loop variable
            // were captured, every cell would call playSong(songs.Length).
            int song = i;
            Wired("Song" + i, root.transform, () => list.playSong(song));
        }
        // The mode control's btnImage is the Image of the LoopType button. The tests read its
        // overrideSprite to see the current mode.
        SongLoopControl mode = root.AddComponent<SongLoopControl>();
        mode.btnImage = Wired("LoopType", root.transform, mode.onBtnClick).GetComponent<Image>();
        root.SetActive(true);
        Player.Frame();
        return mode;
    }

    // The song that starts when the one playing ends.
    public static string Next(uAudioPlayer player)
    {
        // Runs the player for uAudioPlayer.SongLength and then reads SongURL. The tests expect
        // this to be the song that the current mode picks next. Each call moves on by one song.
        Player.Run(uAudioPlayer.SongLength);
        return player.SongURL;
    }

    public static string Video(int id, params string[] urls)
    {
        // Builds one video entry as JSON by string concatenation. For id 2 with url farm.mp4 it
        // gives videoName V2, id 2, imageUrl pic2.png on the files host, description D2 and urls
        // [{"url":"farm.mp4"}].
        return "{\"videoName\":\"V" + id + "\",\"id\":" + id + ",\"imageUrl\":\"https://files.example/pic" + id
            + ".png\",\"_textual_description\":\"D" + id + "\",\"urls\":["
            + string.Join(",", urls.Select(u => "{\"url\":\"" + u + "\"}")) + "]}";
    }

    // files.example serves the configs of tabs 0, 1, 2 (null: none) and the pictures.
    public static void Serve(string dataPath, params string[] configs)
    {
        // Config files go under site/AR/config and pictures directly under site, so a path on the
        // files host matches a path under site.
        string site = Path.Combine(dataPath, "site"), config = Path.Combine(site, "AR", "config");
        Directory.CreateDirectory(config);
        // One config file name for each tab, in the order tab 0, 1, 2. A missing or null entry in
        // configs leaves that tab's file absent.
        string[] names = { "看动画经典动画", "看动画自然拼读", "看动画绘本视频" };
        for (int i = 0; i < 3; i++)
        {
            if (i < configs.Length && configs[i] != null) File.WriteAllText(Path.Combine(config, names[i] + ".json"), configs[i]);
            // pic1.png to pic3.png are written on every call, one byte each. They match the
            // imageUrl that Video gives to ids 1 to 3.
            File.WriteAllBytes(Path.Combine(site, "pic" + (i + 1) + ".png"), new byte[1]);
        }
        // Points the files.example host at the site folder through a file URL. The tests expect
        // downloads from that host to be answered from this folder.
        World.Hosts("files.example=file://" + site);
    }

    /// <summary>
    /// Builds a prefab with a Button and a child Text named after label. image puts an Image or a
    /// Text on the root, and cell adds a VideoCell. Cartoon movies and chapter buttons use Image,
    /// while video-list cells use Text.
    /// </summary>
    static GameObject Prefab(string name, string label, bool image, bool cell)
    {
        GameObject go = Boot.Root(name);
        if (image) go.AddComponent<Image>(); else go.AddComponent<Text>();
        go.AddComponent<Button>();
        Boot.Add<Text>(label, go.transform);
        if (cell) go.AddComponent<VideoCell>();
        return Player.Prefab(go);
    }

    // Chapter buttons and the video canvas of both lists.
    static GameObject Scene(string name)
    {
        GameObject root = Boot.Root(name);
        ChapterController chapters = root.AddComponent<ChapterController>();
        chapters.content = Boot.Node("Chapters", root.transform).transform;
        // Chapter buttons come from an image prefab whose text child is named Text.
        chapters.chapterButtonPrefab = Prefab("Chapter", "Text", true, false);
        MediaCanvasCtrl media = root.AddComponent<MediaCanvasCtrl>();
        media.videoCanvas = Boot.Node("VideoCanvas", root.transform);
        // The video canvas starts hidden. Its VideoPlayer is what the tests later reach through
        // MediaCanvasCtrl.instance.
        media.videoCanvas.SetActive(false);
        media.videoPlayer = media.videoCanvas.AddComponent<VideoPlayer>();
        return root;
    }

    public static VideoListController Cartoons()
    {
        // Movies/Content holds one parent for each tab: Classic, Phonics and Books for tabs 0, 1
        // and 2. Buttons Tab0 to Tab2 call onToggleClick with their index.
        GameObject root = Scene("WP3.2");
        Transform t = root.transform;
        VideoListController list = root.AddComponent<VideoListController>();
        list.chapterListObj = t.Find("Chapters").gameObject;
        list.movieRoot = Boot.Node("Movies", t);
        list.movieListParent = Boot.Node("Content", list.movieRoot.transform);
        list.primaryVideoParent = Boot.Node("Classic", list.movieListParent.transform);
        list.secondaryVideoParent = Boot.Node("Phonics", list.movieListParent.transform);
        list.seniorVideoParent = Boot.Node("Books", list.movieListParent.transform);
        list.currentMovieImage = Boot.Add<Image>("CurrentMovie", t);
        list.current_textual_description = Boot.Add<Text>("Description", t);
        list.moviePrefab = Prefab("Movie", "MovieName", true, true);
        for (int i = 0; i < 3; i++)
        {
            // The same per-iteration copy as in Songs, so each tab button passes its own index.
            int tab = i;
            Wired("Tab" + i, t, () => list.onToggleClick(tab));
        }
        root.SetActive(true);
        // Runs a tenth of a second so that tab 0's config is loaded before the test inspects the
        // list.
        Player.Run(0.1f);
        return list;
    }

    public static VideoListScroll Videos()
    {
        // Uses the same chapter and canvas setup as Cartoons but loads no config itself, so the
        // test fills it with InitList.
        GameObject root = Scene("Videos");
        VideoListScroll list = root.AddComponent<VideoListScroll>();
        list.grid = Boot.Node("Grid", root.transform);
        list.videoCell = Prefab("Video", "MovieName", false, true);
        root.SetActive(true);
        return list;
    }

    public static string[] Children(GameObject parent, bool shown = false)
    {
        // Returns the names of the direct children in order. With shown set, only children whose
        // own active flag is on are kept, so hidden chapter buttons are left out.
        return parent.transform.Cast<Transform>().Where(c => !shown || c.gameObject.activeSelf).Select(c => c.name).ToArray();
    }

    public static void NoExceptions()
    {
        // Fails on any log line that starts with a type name ending in Exception followed by ": ",
        // such as System.NullReferenceException: . A line that only mentions an exception further
        // in does not match.
        Assert.DoesNotContain(Player.Log, line => Regex.IsMatch(line, @"^[\w.]+Exception: "));
    }
}

public class ListeningMenuTests : World
{
    [Fact]
    public void MenuOpensSongsCartoonsAndGoesBack()
    {
        // Each pass builds a fresh menu and taps its i-th button. The three taps record WP3.1,
        // WP3.2 and WP2 in that order.
        for (int i = 0; i < 3; i++) Tap(Menu().transform.Find("B" + i));
        Assert.Equal(new[] { "WP3.1", "WP3.2", "WP2" }, Player.LoadedScenes);
        NoExceptions();
    }
}

public class SongTests : World
{
    [Fact]
    public void PickedSongLeadsLoopAndRepeatsInSingleMode()
    {
        // Picking Song2, ducks.mp3, in the default loop mode leads to the song after it,
        // twinkle.mp3.
        SongLoopControl mode = Songs(out uAudioPlayer player, "bingo.mp3", "wheels.mp3", "ducks.mp3", "twinkle.mp3");
        Tap(mode.transform.Find("Song2"));
        Assert.Equal("twinkle.mp3", Next(player));
        // One tap on the mode button gives single mode, as the cycle in the next test shows.
        // Picking ducks again then repeats it twice.
        Tap(mode.btnImage.transform);
        Tap(mode.transform.Find("Song2"));
        Assert.Equal(new[] { "ducks.mp3", "ducks.mp3" }, new[] { Next(player), Next(player) });
        NoExceptions();
    }

    [Fact]
    public void ModesCycleAreKeptAndLoopWraps()
    {
        SongLoopControl mode = Songs(out uAudioPlayer player, "a.mp3", "b.mp3", "c.mp3");
        Tap(mode.transform.Find("Song0"));
        // Loop mode wraps from the last song back to the first.
        Assert.Equal(new[] { "b.mp3", "c.mp3", "a.mp3" }, new[] { Next(player), Next(player), Next(player) });
        string[] sprites = { "Bn_Loop", "Bn_Single", "Bn_Random" };
        // Starting from loop (0), tap n leaves mode n % 3. Taps 1 to 5 give single, random, loop,
        // single, random, and the same index is stored under SongLoopType.
        for (int tap = 1; tap <= 5; tap++)
        {
            Tap(mode.btnImage.transform);
            Assert.Equal(sprites[tap % 3], mode.btnImage.overrideSprite.name);
            Assert.Equal(tap % 3, PlayerPrefs.GetInt("SongLoopType", -1));
        }

        // Reloading and rebuilding the scene checks that the stored mode, random after five taps,
        // is read back.
        SceneManager.LoadScene("WP3.1");
        Player.Frame();
        mode = Songs(out player, "a.mp3", "b.mp3", "c.mp3");
        Tap(mode.transform.Find("Song0"));
        Assert.Equal("Bn_Random", mode.btnImage.overrideSprite.name);
        string[] played = Enumerable.Range(0, 8).Select(i => Next(player)).ToArray();
        Assert.All(played, song => Assert.Matches("^[abc].mp3$", song));
        // Random mode must not reproduce the loop order for the first three songs, and must play
        // more than one distinct song across eight turns.
        Assert.NotEqual(new[] { "b.mp3", "c.mp3", "a.mp3" }, played.Take(3));
        Assert.True(played.Distinct().Count() > 1);
        NoExceptions();
    }
}

public class CartoonTests : World
{
    [Fact]
    public void CartoonListShowsVideosAndPlaysChapters()
    {
        // Tab 0 gets video 1, with two chapters, the first a full URL with non-ASCII characters
        // and a space, and video 2, with one chapter. Tab 1 gets another video with id 1 and three
        // chapters. Tab 2 has no config.
        Serve(dataPath, "[" + Video(1, "https://files.example/v/字母 歌1.mp4", "b.mp4") + "," + Video(2, "farm.mp4") + "]",
            "[" + Video(1, "p1.mp4", "p2.mp4", "p3.mp4") + "]");
        VideoListController list = Cartoons();
        Transform classic = list.primaryVideoParent.transform, chapters = list.chapterListObj.transform;
        Assert.Equal(new[] { "Movie1", "Movie2" }, Children(list.primaryVideoParent));
        Assert.Equal(new Vector2(1160, 310), list.movieListParent.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal("V2", classic.Find("Movie2/MovieName").GetComponent<Text>().text);
        Assert.Equal("pic2", classic.Find("Movie2").GetComponent<Image>().sprite.name);

        // Selecting a movie shows its picture and description and lists one chapter button for
        // each of its URLs.
        Tap(classic.Find("Movie1"));
        Assert.Equal("pic1", list.currentMovieImage.sprite.name);
        Assert.Equal("D1", list.current_textual_description.text);
        Assert.Equal(new[] { "Chapter1", "Chapter2" }, Children(list.chapterListObj, true));
        Tap(chapters.Find("Chapter1"));
        VideoPlayer video = MediaCanvasCtrl.instance.videoPlayer;
        Assert.True(video.isPlaying);
        // The expected url is the first chapter's URL, with its non-ASCII characters and its space
        // percent-encoded as UTF-8.
        Assert.Equal("https://files.example/v/%E5%AD%97%E6%AF%8D%20%E6%AD%8C1.mp4", video.url);

        // Escape while a video plays returns to the movie list and hides the chapter list.
        Escape();
        Assert.True(list.movieRoot.activeSelf);
        Assert.False(list.chapterListObj.activeSelf);
        Tap(classic.Find("Movie2"));
        // The selected movie's name turns red and the other one stays white.
        Assert.Equal(new[] { Color.white, Color.red }, new[] { "Movie1", "Movie2" }.Select(m => classic.Find(m + "/MovieName").GetComponent<Text>().color));
        Assert.Equal(new[] { "Chapter1" }, Children(list.chapterListObj, true));
        Tap(chapters.Find("Chapter1"));
        Assert.Equal("farm.mp4", video.url);

        // Tab 1 has a video of the same id.
        Escape();
        Tap(list.transform.Find("Tab1"));
        Player.Run(0.1f);
        // Movie1 under Phonics is tab 1's video. Its Chapter3 must play p3.mp4, even though tab 0
        // also has a video with id 1.
        Tap(list.secondaryVideoParent.transform.Find("Movie1"));
        Tap(chapters.Find("Chapter3"));
        Assert.Equal("p3.mp4", video.url);

        // The first Escape leaves the video and the second leaves the scene, so WP3 is the only
        // scene loaded.
        Escape();
        Escape();
        Assert.Equal(new[] { "WP3" }, Player.LoadedScenes);
        NoExceptions();
    }

    [Fact]
    public void TabsLoadOnceAndBadConfigsLeaveListsEmpty()
    {
        // Tab 0's config is HTML rather than JSON, tab 1 holds video 3 and tab 2 has no file.
        Serve(dataPath, "<html>Not found</html>", "[" + Video(3, "p.mp4") + "]");
        VideoListController list = Cartoons();
        // Each tab is tapped twice, yet the log must still hold only one LoadVideoData line and
        // one failed loadConfig line. The lists of tabs 0 and 2 must stay empty.
        for (int i = 0; i < 2; i++)
        {
            Tap(list.transform.Find("Tab1"));
            Tap(list.transform.Find("Tab2"));
        }
        Player.Run(0.1f);
        Assert.Empty(Children(list.primaryVideoParent));
        Assert.Equal(new[] { "Movie3" }, Children(list.secondaryVideoParent));
        Assert.Empty(Children(list.seniorVideoParent));
        Assert.Single(Player.Log, line => line.StartsWith("LoadVideoData: "));
        Assert.Single(Player.Log, line => line.StartsWith("loadConfig ") && line.Contains("failed"));
        NoExceptions();
    }

    [Fact]
    public void VideoListShowsChaptersPlaysAndEscapes()
    {
        // Only the pictures are served. The video data comes directly from LoadVideoData.
        Serve(dataPath);
        VideoListScroll list = Videos();
        list.InitList(ConfigManager.LoadVideoData("[" + Video(1, "a.mp4", "b.mp4") + "," + Video(2, "farm.mp4") + "]"));
        Assert.Equal(new[] { "Video1", "Video2" }, Children(list.grid));
        Assert.Equal("V2", list.grid.transform.Find("Video2").GetComponent<Text>().text);
        // ChapterController.instance is the controller that Scene put on the Videos root.
        GameObject chapters = ChapterController.instance.content.gameObject;

        list.grid.transform.Find("Video1").GetComponent<VideoCell>().OnClick();
        Assert.Equal(new[] { "Chapter1", "Chapter2" }, Children(chapters, true));
        Tap(chapters.transform.Find("Chapter2"));
        Assert.Equal("b.mp4", MediaCanvasCtrl.instance.videoPlayer.url);

        VideoCell farm = list.grid.transform.Find("Video2").GetComponent<VideoCell>();
        // Clicking the same cell twice must still leave exactly one chapter button shown.
        farm.OnClick();
        farm.OnClick();
        Assert.Equal(new[] { "Chapter1" }, Children(chapters, true));
        Tap(chapters.transform.Find("Chapter1"));
        Assert.Equal("farm.mp4", MediaCanvasCtrl.instance.videoPlayer.url);

        Escape();
        Assert.Equal(new[] { "WP3" }, Player.LoadedScenes);
        NoExceptions();
    }

    [Fact]
    public void VideoDataParsesGoodTextOnly()
    {
        VideoInfo video = ConfigManager.LoadVideoData("[" + Video(4, "a.mp4") + "]").Single();
        Assert.Equal("a.mp4", video.urls[0].url);
        // Parsing also makes each video available from MovieDataMgr by its name, and the lookup
        // must return the same object.
        Assert.Same(video, MovieDataMgr.instance.GetVideoInfo("V4"));
        // Empty text, text that is not JSON, and an unclosed array with a string id must each give
        // null.
        Assert.All(new[] { "", "not json", "[{\"id\":\"x\"}" }, bad => Assert.Null(ConfigManager.LoadVideoData(bad)));
        NoExceptions();
    }
}
