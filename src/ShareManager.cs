using System.Collections;
using System.IO;
using UnityEngine;
using Share;

/// <summary>
/// Shares to QZone: a screenshot with the invitation code, or a link.
/// </summary>
public class ShareManager : MonoBehaviour
{
    public static ShareManager instance = null;

    // Screenshot file name; on a device Unity writes it under persistentDataPath.
    const string CaptureFileName = "ShareImage.png";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Takes a screenshot and shares it together with the invitation code (the user's ObjectId).
    /// </summary>
    public void CaptureImage()
    {
        ScreenCapture.CaptureScreenshot(CaptureFileName);
        string imagePath = Path.Combine(Application.persistentDataPath, CaptureFileName);
        string invitationCode = PlayerPrefs.GetString("ObjectId", "");
        QZoneShare.ShareImage(imagePath, invitationCode);
    }

    public void shareQZone(string content, string title, string url, string imgUrl)
    {
        QZoneShare.ShareContent(content, title, url, imgUrl);
    }

    public IEnumerator closedLearningReportSendPanels()
    {
        LearningReportSend.instance.ReportPanel.SetActive(false);
        LearningReportSend.instance.panels.SetActive(false);
        yield return null;
    }
}
