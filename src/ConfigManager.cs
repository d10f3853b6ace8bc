using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Loads configuration: the video lists from the server and the local test-model table.
/// </summary>
public class ConfigManager : MonoBehaviour
{
    public static ConfigManager instance = null;

    /// <summary>
    /// Test-model table (name -> value), null until loadLocalTestModel has run.
    /// </summary>
    public Dictionary<string, object> dictTestModel = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Downloads the text at url and hands it to onLoaded; on failure the error is logged and
    /// onLoaded is not called.
    /// </summary>
    public IEnumerator loadConfig(string url, Action<string> onLoaded)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("loadConfig " + url + " failed: " + www.error);
            yield break;
        }
        string text = www.text;
        www.Dispose();
        onLoaded(text);
    }

    /// <summary>
    /// Parses a JSON array of videos and registers them with MovieDataMgr; null when the text
    /// is not JSON.
    /// </summary>
    public static List<VideoInfo> LoadVideoData(string configText)
    {
        List<VideoInfo> videoList = null;
        try
        {
            videoList = JsonMapper.ToObject<List<VideoInfo>>(configText);
        }
        catch (Exception e)
        {
            Debug.LogError("LoadVideoData: " + e.Message);
            return null;
        }
        if (videoList == null)
        {
            return null;
        }
        if (MovieDataMgr.instance != null)
        {
            MovieDataMgr.instance.AddVideos(videoList);
        }
        return videoList;
    }

    public void loadLocalTestModel()
    {
        TextAsset asset = Resources.Load<TextAsset>("Config/TestModel");
        JsonData table = JsonMapper.ToObject(asset.text);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        foreach (string key in table.Keys)
        {
            dict[key] = (int)table[key];
        }
        dictTestModel = dict;
    }
}
