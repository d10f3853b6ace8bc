/*
 * Shows one video in a list: InitCell copies a VideoInfo into the cell's fields and label and
 * starts a thumbnail download, and clicks are passed to VideoListScroll along with the cell
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyAR;

public class VideoCell : MonoBehaviour {

    [HideInInspector]
    public int _id;
    [HideInInspector]
    public string _name;
    [HideInInspector]
    public string _path;

    [HideInInspector]
    public Text _text;
    [HideInInspector]
    public string _info_textual_description;
    VideoInfo _videoInfo;

    public VideoInfo Video
    {
        get
        {
            return _videoInfo;
        }
    }


    void Awake()
    {
        // Found in Awake so _text is set before InitCell writes the name to it.
        _text = transform.Find("MovieName").GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {
	
	}

    public void OnClick()
    {
        Debug.Log(gameObject.name + " Clicked");
        VideoListScroll.instance.OnVideoClick(this);
    }

    public void InitCell(VideoInfo video)
    {
        _videoInfo = video;
        _id = video.id;
        _name = video.videoName;
        // Only the first entry of urls is used, and an empty list throws here.
        _path = video.urls[0].url;
        _info_textual_description = video._textual_description;
        _text.text = _name;

        StartCoroutine(DownloadManager.loadImage(video.imageUrl, gameObject));

    }

    public void SetTextColor(Color color)
    {
        _text.color = color;
    }
}
