using UnityEngine;

/// <summary>
/// The "models are downloading" panel. It closes by itself once the download has ended.
/// </summary>
public class DownloadNotify : MonoBehaviour
{
    public static DownloadNotify instance = null;

    public GameObject panel;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        panel.SetActive(false);
    }

    public void showMessage()
    {
        panel.SetActive(true);
    }

    void Update()
    {
        if (panel.activeSelf && (DownloadManager.instance == null || !DownloadManager.instance.downloading))
        {
            panel.SetActive(false);
        }
    }
}
