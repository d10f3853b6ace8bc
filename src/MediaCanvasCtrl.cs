using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The video canvas of the cartoon and video lists: shows the canvas and plays a chapter's URL on it.
/// </summary>
public class MediaCanvasCtrl : MonoBehaviour
{
    public static MediaCanvasCtrl instance = null;

    // Kept apart from this object so the singleton registers while the canvas is hidden.
    public GameObject videoCanvas;
    public VideoPlayer videoPlayer;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void PlayVideo(string url)
    {
        videoCanvas.SetActive(true);
        videoPlayer.url = url;
        videoPlayer.Play();
    }
}
