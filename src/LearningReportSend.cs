using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The learning report shown after the final tests, and the collect panels after it. Finished
/// tests are added, dated, to the study report kept on the device.
/// </summary>
public class LearningReportSend : MonoBehaviour
{
    public static LearningReportSend instance = null;

    // Study report: one line per finished test, newest last.
    public const string StudyReportKey = "StudyReport";

    public GameObject ReportPanel;
    public Text reportText;
    // The collect panels shown after the report.
    public GameObject panels;
    // The report's buttons (share, back ...).
    public GameObject[] buttons;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            SceneManager.sceneLoaded += onSceneLoaded;
        }
        ReportPanel.SetActive(false);
        panels.SetActive(false);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            SceneManager.sceneLoaded -= onSceneLoaded;
        }
    }

    // The panels belong to the test that opened them, so they close when another scene opens.
    void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        ReportPanel.SetActive(false);
        panels.SetActive(false);
    }

    public void setLetterReportText(string letter)
    {
        reportText.text = string.Format("恭喜宝贝！\n在魔力字母屋学完了字母 {0}，\n通过了字母测试。", letter);
    }

    public void setSpellReportText(string letter)
    {
        reportText.text = string.Format("恭喜宝贝！\n在魔力拼读屋学完了字母 {0} 的拼读，\n通过了拼读测试。", letter);
    }

    public void recordLetterOnStudyReport()
    {
        appendStudyReport("魔力字母屋 字母测试 " + MainLoader.selectedLetter);
    }

    public void recordspellOnStudyReport()
    {
        appendStudyReport("魔力拼读屋 拼读测试 " + MainLoader.selectedLetter);
    }

    public void setActiveButton(bool active)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(active);
        }
    }

    void appendStudyReport(string entry)
    {
        string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + entry;
        string report = PlayerPrefs.GetString(StudyReportKey, "");
        report = string.IsNullOrEmpty(report) ? line : report + "\n" + line;
        PlayerPrefs.SetString(StudyReportKey, report);
        PlayerPrefs.Save();
    }
}
