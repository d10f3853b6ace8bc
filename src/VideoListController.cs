/*
 * Shows videos in three categories and lets the user pick a video, then one of its chapters, to
 * play. Each category is filled from a remote JSON config requested the first time its tab is
 * chosen. Start records the scroll origin and opens tab 0. onToggleClick starts the load, and the
 * matching onConfigLoad callback builds cells with InitList; if that tab is still shown, the
 * callback calls onToggleClick again so the scroll content takes the new size. Clicking a cell
 * opens the chapter view and makes the cell _currentCell, which onChapterClick reads to pick the
 * URL.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VideoListController : MonoBehaviour 
{
    /// <summary>
    /// Set by the first Awake only; later instances leave it pointing at the first one.
    /// </summary>
    public static VideoListController instance;
		
	public RectTransform firstMoviePrefabTransform = null;
    public Image currentMovieImage = null;
    public GameObject movieListParent = null;
    public Dictionary<int,VideoCell> dictVideo = new Dictionary<int, VideoCell>();

    public GameObject movieRoot = null;
    public GameObject chapterListObj = null;
    public GameObject chapterPrefab = null;
    public GameObject moviePrefab = null;
    public GameObject chapterGrid = null;
    public GameObject movieGrid = null;
    List<GameObject> _chapterCellList = null;
    public Text current_textual_description;

    /// <summary>
    /// True while the chapter view is up; OnBackClick uses it to choose between returning to the
    /// movie list and leaving the scene.
    /// </summary>
    private bool _isChaptereListShowed;
    /// <summary>
    /// Index of the tab last chosen; the config callbacks compare against it so a late list resizes
    /// the view only if its tab is showing.
    /// </summary>
    private int _shownTab;
    /// <summary>
    /// Selected cell, drawn in red; null until the first video click, and onChapterClick relies on
    /// it being set.
    /// </summary>
    private VideoCell _currentCell = null;
    private float panelWidth = 1160;

    //config
    public GameObject primaryVideoParent;
    public GameObject secondaryVideoParent;
    public GameObject seniorVideoParent;
    private Vector2 _prefabSize;
    private Vector2 _space;

    /// <summary>
    /// One flag per tab, set when the request starts rather than when it finishes, so switching
    /// tabs again during a load does not request the same config twice.
    /// </summary>
    bool[] listInited = new bool[3];

    void Awake()
    {
        if (instance == null) {
            instance = this;
        }
    }
    /// <summary>
    /// Scroll content position captured in Start; every tab switch moves the list back here.
    /// </summary>
    Vector3 startPos;
	void Start () 
    {
        startPos = movieListParent.transform.localPosition;
        // Only the y part is used below, as the height of one row of cells; the width comes from
        // panelWidth.
        _space = new Vector2(283,310);
        onToggleClick(0);
        movieListParent.GetComponent<RectTransform>().sizeDelta = primaryVideoParent.GetComponent<RectTransform>().sizeDelta;
	}
	
	void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackClick();
        }
	}
    private void onConfigLoad1(string configText)
    {
        InitList(configText, primaryVideoParent);
        if (_shownTab == 0) onToggleClick(0);
    }
    private void onConfigLoad2(string configText)
    {
        InitList(configText, secondaryVideoParent);
        if (_shownTab == 1) onToggleClick(1);
    }
    private void onConfigLoad3(string configText)
    {
        InitList(configText, seniorVideoParent);
        if (_shownTab == 2) onToggleClick(2);
    }
    public void InitList(string configText, GameObject listParent)
    {
        List<VideoInfo> videoList = ConfigManager.LoadVideoData(configText);
        if (videoList == null)
        {
            return;
        }
        // index advances once per foreach pass, so videoList[index] is always the current video.
        int index = 0;
        foreach (VideoInfo video in videoList)
        {
            GameObject cellObj = Instantiate(moviePrefab);
            cellObj.transform.parent = listParent.transform;
            cellObj.transform.localScale = new Vector3(1, 1, 1);
            cellObj.name = "Movie" + video.id;
            VideoCell script = cellObj.GetComponent<VideoCell>();
            script._id = videoList[index].id;
            script._name = videoList[index].videoName;
            script.InitCell(videoList[index]);
            // The dictionary is shared by all three categories, so an id already loaded by another
            // category keeps its first cell.
            if (!dictVideo.ContainsKey(videoList[index].id))
            {
                dictVideo.Add(videoList[index].id, script);
            }
            index++;
            // script is declared inside the loop, so each listener captures its own cell.
            cellObj.GetComponent<Button>().onClick.AddListener(() => { OnVideoClick(script); });
        }
        // Rows of three: (Count - 1) / 3 + 1, so 7 videos give 6 / 3 + 1 = 3 rows and a height of
        // 930; an empty list gives -1 / 3 = 0 in integer division, hence one row of 310.
        listParent.GetComponent<RectTransform>().sizeDelta = new Vector2(panelWidth, _space.y * ((videoList.Count - 1) / 3 + 1));
    }
    void initMovieList()
    {
    }

    public void OnBackClick()
    {
        if (_isChaptereListShowed) 
        {
            showMovieList();
        }
        else
        {
            // With no chapter view open, back leaves for the WP3 scene.
            MWTool.loadSceneAsync("WP3");
        }
    }
    void onMovieClick(GameObject go)
    {
        Debug.Log("Movie Click, " + go.name);
        currentMovieImage.sprite = getSprite(go);
        showChapterList();
    }
    public void OnVideoClick(VideoCell cellScript)
    {
        currentMovieImage.sprite = getSprite(cellScript.gameObject);
        VideoListController.instance.current_textual_description.text = cellScript._info_textual_description;
        Debug.Log("===================按下了video按钮");
        // The chapter view opens on every click, including a repeat click on the selected cell,
        // which then returns below without rebuilding the chapters.
        showChapterList();

        // First selection: highlight the cell and ask ChapterController for one button per URL of
        // this video.
        if (_currentCell == null)
        {
            _currentCell = cellScript;
            _currentCell.SetTextColor(Color.red);
            ChapterController.instance.ShowChapter(cellScript.Video.urls.Count);
            return;
        }
        if (cellScript == _currentCell)
        {
            return;
        }
        // Switching cells: the new cell turns red and the old one back to white, then the chapters
        // are rebuilt for the new video's URL count.
        cellScript.SetTextColor(Color.red);
        _currentCell.SetTextColor(Color.white);  
        _currentCell = cellScript;
        ChapterController.instance.ShowChapter(cellScript.Video.urls.Count);        
    }
    public void onChapterClick(int index)
    {
        // index is a position in the current video's urls list, so it must be below the count
        // passed to ShowChapter; the URL is encoded with MWTool.UrlEncode before being logged and
        // played.
        string movieUrl = _currentCell.Video.urls[index].url;
        Debug.Log(_currentCell._name + "  Chapter: " + index + "  url: " + MWTool.UrlEncode(movieUrl));
        playMedia(MWTool.UrlEncode(movieUrl));
    }

    void playMedia(string url)
    {
        MediaCanvasCtrl.instance.PlayVideo(url);
    }

    void initChapterList()
    {
        // Labels start at 1 and follow the order of the children under chapterListObj.
        int index = 1;
        foreach (Transform chapterTran in chapterListObj.transform)
        {
            GameObject go = chapterTran.gameObject;
            go.transform.Find("Text").GetComponent<Text>().text = index.ToString();
            index++;
            chapterTran.gameObject.GetComponent<Button>().onClick.AddListener(() => 
            {
            });
        }
    }
    void showMovieList()
    {
        _isChaptereListShowed = false;
        chapterListObj.SetActive(false);
        movieRoot.SetActive(true);
        currentMovieImage.gameObject.SetActive(false);
    }
    void showChapterList()
    {
        _isChaptereListShowed = true;
        chapterListObj.SetActive(true);
        movieRoot.SetActive(false);
        currentMovieImage.gameObject.SetActive(true);
    }
    void onMovieClick(string movieName)
    {
        VideoInfo movieInfo = MovieDataMgr.instance.GetVideoInfo(movieName);
        if (movieInfo == null) 
        {
            return;
        }

    }
    Sprite getSprite(GameObject go)
    {
        return go.GetComponent<Image>().sprite;
    }
    Text getText(GameObject textGo)
    {
        return textGo.GetComponent<Text>();
    }

    public void onToggleClick(int index)
    {
        movieListParent.transform.localPosition = startPos;
        _shownTab = index;
        switch (index)
        {
            case 0:
                if (!listInited[index])
                {
                    StartCoroutine(ConfigManager.instance.loadConfig("https://files.example/AR/config/看动画经典动画.json", onConfigLoad1));
                    listInited[index] = true;
                }
                // The scroll content is sized from the category parent's current size; a config
                // that arrives later sizes it again through onConfigLoad while its tab shows.
                movieListParent.GetComponent<RectTransform>().sizeDelta = primaryVideoParent.GetComponent<RectTransform>().sizeDelta;
                break;
            case 1:
                if (!listInited[index])
                {
                    StartCoroutine(ConfigManager.instance.loadConfig("https://files.example/AR/config/看动画自然拼读.json", onConfigLoad2));
                    listInited[index] = true;
                }
                movieListParent.GetComponent<RectTransform>().sizeDelta = secondaryVideoParent.GetComponent<RectTransform>().sizeDelta;
                break;
            case 2:
                if (!listInited[index])
                {
                    StartCoroutine(ConfigManager.instance.loadConfig("https://files.example/AR/config/看动画绘本视频.json", onConfigLoad3));
                    listInited[index] = true;
                }
                movieListParent.GetComponent<RectTransform>().sizeDelta = seniorVideoParent.GetComponent<RectTransform>().sizeDelta;
                break;
           default:break;
        }
    }
}
