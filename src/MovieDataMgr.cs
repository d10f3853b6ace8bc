using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every loaded video by its name.
/// </summary>
public class MovieDataMgr : MonoBehaviour
{
    public static MovieDataMgr instance = null;

    private Dictionary<string, VideoInfo> _videos = new Dictionary<string, VideoInfo>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void AddVideos(List<VideoInfo> videoList)
    {
        foreach (VideoInfo video in videoList)
        {
            if (video != null && video.videoName != null)
            {
                _videos[video.videoName] = video;
            }
        }
    }

    /// <summary>
    /// The video of that name, or null when none was loaded.
    /// </summary>
    public VideoInfo GetVideoInfo(string movieName)
    {
        VideoInfo video;
        if (movieName != null && _videos.TryGetValue(movieName, out video))
        {
            return video;
        }
        return null;
    }
}
