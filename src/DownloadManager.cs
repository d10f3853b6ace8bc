using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads the word models (asset bundles) that the AR scenes and the scanner load from
/// persistentDataPath, and pictures for UI cells.
/// </summary>
public class DownloadManager : MonoBehaviour
{
    public static DownloadManager instance = null;

    const string ModelUrl = "https://files.example/AR/model/";

    // True while a model download runs.
    public bool downloading { get; private set; }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Whether any word model is still missing on the device. Starts downloading the missing ones
    /// unless a download already runs.
    /// </summary>
    public bool needDownload()
    {
        List<string> missing = missingModels();
        if (missing.Count == 0)
        {
            return false;
        }
        if (!downloading)
        {
            StartCoroutine(downloadModels(missing));
        }
        return true;
    }

    // Model names: the fruit-word cards and every word card, as the AR scenes and scanner name them.
    static List<string> modelNames()
    {
        List<string> names = new List<string>();
        foreach (string word in MWDefine.arrWordsEx)
        {
            if (!names.Contains(word))
            {
                names.Add(word);
            }
        }
        foreach (KeyValuePair<string, List<string>> pair in MWDefine.getAllWords())
        {
            foreach (string word in pair.Value)
            {
                string name = MWDefine.wordEx(word);
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }
        }
        return names;
    }

    static string modelPath(string name)
    {
        return string.Format("{0}/{1}.assetbundle", Application.persistentDataPath, name);
    }

    static List<string> missingModels()
    {
        List<string> missing = new List<string>();
        foreach (string name in modelNames())
        {
            if (!File.Exists(modelPath(name)))
            {
                missing.Add(name);
            }
        }
        return missing;
    }

    // Stops at the first failure; the next needDownload() starts again with what is still missing.
    IEnumerator downloadModels(List<string> names)
    {
        downloading = true;
        foreach (string name in names)
        {
            WWW www = new WWW(MWTool.UrlEncode(ModelUrl + name + ".assetbundle"));
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Model download failed: " + name + ", " + www.error);
                www.Dispose();
                break;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(modelPath(name), www.bytes);
            www.Dispose();
        }
        downloading = false;
    }

    /// <summary>
    /// Downloads a picture into the object's Image (as a sprite) or RawImage.
    /// </summary>
    public static IEnumerator loadImage(string url, GameObject go)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Image download failed: " + url + ", " + www.error);
            www.Dispose();
            yield break;
        }
        if (go != null)
        {
            Texture2D texture = www.texture;
            Image image = go.GetComponent<Image>();
            if (image != null)
            {
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                RawImage rawImage = go.GetComponent<RawImage>();
                if (rawImage != null)
                {
                    rawImage.texture = texture;
                }
            }
        }
        www.Dispose();
    }
}
