/*
 * Holds one list of video cells under grid, keyed by id, and plays chapters of the selected video.
 * InitList creates and labels a cell per video. OnVideoClick keeps the red selection and has
 * ChapterController show one button per URL. OnChapterClick then looks the cell up by id and
 * passes its raw URL to MediaCanvasCtrl. Escape loads the WP3 scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VideoListScroll : MonoBehaviour 
{
    public static VideoListScroll instance;
    public GameObject grid;
    public GameObject videoCell;
    private VideoCell _currentCell = null;
    public Dictionary<int,VideoCell> dictVideo = new Dictionary<int,VideoCell>();
    void Awake()
    {
        // Each Awake replaces the instance, so the latest one is the one referenced.
        instance = this;
    }
	void Start () 
    {	
	}
	
	void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            MWTool.loadSceneAsync("WP3");
        }
	}
    public void InitList(List<VideoInfo> videoList)
    {
        foreach (VideoInfo video in videoList)
        {
            GameObject cellObj = Instantiate(videoCell);
            cellObj.transform.parent = grid.transform;
            cellObj.transform.localPosition = Vector3.zero;
            cellObj.name = "Video" + video.id;
            Text text = cellObj.GetComponent<Text>();
            text.text = video.videoName;
            VideoCell script = cellObj.GetComponent<VideoCell>();
            script._id = video.id;
            script._name = video.videoName;
            script.InitCell(video);
            // Dictionary.Add throws ArgumentException if two videos share an id.
            dictVideo.Add(video.id, script);
        }
    }
    public void OnVideoClick(VideoCell cellScript)
    {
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
        cellScript.SetTextColor(Color.red);
        _currentCell.SetTextColor(Color.white);
        _currentCell = cellScript;
        ChapterController.instance.ShowChapter(cellScript.Video.urls.Count);
    }
    public void OnChapterClick(int index)
    {
        // Requires an earlier video click to set _currentCell; unlike VideoListController, the URL
        // is passed on without encoding.
        string movieUrl = dictVideo[_currentCell._id].Video.urls[index].url;
        Debug.Log(_currentCell._name + "  Chapter: " +index+"  url: " + movieUrl);
        MediaCanvasCtrl.instance.PlayVideo(movieUrl);
    }
}
