/*
 * Plays the closing story after the letter tests. Start hides the girl image and loops a tap sound
 * while promptMessage types storyText one character every 0.32 seconds. At the same time
 * playDepictAudio plays the narration. When the narration ends, a cry for help plays and winLater
 * runs the report sequence: show the letter report, switch to the report panels after 6 seconds,
 * grant a one-time coin reward, then offer sharing or go to WP5. After the typing ends, the girl
 * image blinks through its alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class WP444Controller : TestCompleteEvent
{
    const string storyText = "小精灵和水果蔬菜娃娃们快乐的生活着，" +
        "但是悲剧发生了，小精灵被鲨鱼捉到了水下的溶洞，" +
        "她需要小朋友去解救，快去拼读屋召唤所有的字母小勇士去解救我们的小精灵吧!";
    public AudioSource audioSource;
    public Text testPromptMessage;
	public GameObject girlObject;

    public AudioSource depictAudioSource;

    //图片闪动效果
    private Image girlImage;

    // Use this for initialization
    void Start()
    {
        //首先，设置文字显示为空
        TestModelUICtrl.instance.progressText.text = null;
        girlImage = girlObject.transform.Find("girl").gameObject.GetComponent<Image>();
        if (girlObject.activeSelf)
        {
            girlObject.SetActive(false);
        }

        //设置背景音乐的音频
        if (audioSource.clip == null)
        {
            // The tap clip is loaded only when none is assigned; it loops until promptMessage
            // stops it.
            audioSource.clip = Resources.Load<AudioClip>("Audio/Effect/tap");
            audioSource.Play();
            audioSource.loop = true;
        }
        StartCoroutine(playDepictAudio());
        //协程函数显示自己的话框,结合讲述的音频时长显示
        StartCoroutine(promptMessage());
    }

    void OnDisable()
    {
        AudioController.instance.SoundStop();
    }


    IEnumerator playDepictAudio()
    {
        string path = "Audio/WP4/Wp444/WP444Depict";
        AudioClip newclip = Resources.Load<AudioClip>(path);
        // Waiting for the clip's own length makes the help cry follow the narration.
        float audioLenth = newclip.length;
        Debug.Log("WP444中文讲述音频====" + audioLenth);
        depictAudioSource.clip = newclip;
        depictAudioSource.Play();

        //等待讲述音频播完后，开始播放灭霞救援的音频
        yield return new WaitForSeconds(audioLenth);

        playSoundGuli();
    }

    void Update()
    {
		if (girlObject.activeSelf) {
			// PingPong over Time.time moves alpha from 0 to 1 and back every 2 seconds.
			girlImage.color = new Color(255, 255, 255, Mathf.PingPong(Time.time, 1));
		}
    }

    IEnumerator promptMessage()
    {
        // shownLength runs from 1 to the full length, so the last step shows the whole text; N
        // characters take N × 0.32 seconds.
        int shownLength = 1;
        for (int i = 0; i < storyText.Length; i++)
        {
            testPromptMessage.text = storyText.Substring(0, shownLength);
            shownLength += 1;
            yield return new WaitForSeconds(0.32f);
        }

        audioSource.Stop();
        audioSource.clip = null;
        //当提示音频播放完毕，打开楚楚游戏
        yield return new WaitForSeconds(1f);
        if (!girlObject.activeSelf)
        {
            girlObject.SetActive(true);
        }
    }

    public void Back()
    {
        WP4PageManager.isTestSwitch = false;
        MWTool.loadScene("WP4"); ;
    }

    /// <summary>
    /// 游戏结束，游戏过关音效
    /// </summary>
    private void playSoundGuli()
    {
        //游戏结束 先播放救灭霞的音频，再核发奖励
		AudioController.instance.SoundPlay("Help! Help! Help!", 1);
        StartCoroutine(winLater());
    }

    IEnumerator winLater()
    {
        yield return new WaitForSeconds(3.0f);


        // The report is filled and shown only when its panel is not already open.
        if (!LearningReportSend.instance.ReportPanel.activeSelf)
        {
            LearningReportSend.instance.setLetterReportText(MainLoader.selectedLetter);
            LearningReportSend.instance.ReportPanel.SetActive(true);
        }

        //播放学习报告，5秒左右，再收集星星

        yield return new WaitForSeconds(6f);
        LearningReportSend.instance.ReportPanel.SetActive(false);
        LearningReportSend.instance.panels.SetActive(true);
        LearningReportSend.instance.recordLetterOnStudyReport();
        LearningReportSend.instance.setActiveButton(false);
        yield return new WaitForSeconds(3);
        getCoin();
        //判断是否开启炫耀一下
        if (GlobalSetting.instance.getConfig().parentCenter.Get() != 0)
        {
            NotifyWindow.instance.showMessage("炫耀一下!", 2, _showShareScreen, back);
        }
        else
        {
            //直接返回学习报告界面
            StartCoroutine(backwp5());
        }


        yield return new WaitForSeconds(4.5f);
 
    }

	void getCoin(){
		// Slot 27 is the record after the 26 letters, the same slot WP4PageManager unlocks for the
		// test; the 200 coins are granted only while that record can still be set.
		int index = 27;
		if (DataManager.instance.canRecordLetterHouse(index, RecordType.Test))
		{
			DataManager.instance.setLetterHouseLevelValue(index, RecordType.Test);
			int award = 200;
			DataManager.instance.earnCoin(award);
		}
	}

    private void back()
    {
        if (WP4PageManager.isTestSwitch)
        {
            WP4PageManager.isTestSwitch = false;
        }
        MWTool.loadScene ("WP4");
    }


    IEnumerator backwp5()
    {
        //首先关闭两个学习报告界面
        StartCoroutine(ShareManager.instance.closedLearningReportSendPanels());
        yield return new WaitForSeconds(1f);
        if (WP4PageManager.isTestSwitch)
        {
            WP4PageManager.isTestSwitch = false;
        }
        MWTool.loadScene("WP5");
    }

    private void _showShareScreen()
    {
        // Sharing needs a stored "ObjectId"; when it is empty the player gets a message and stays
        // in the scene.
        string invitationCode = PlayerPrefs.GetString("ObjectId", null);
        if (string.IsNullOrEmpty(invitationCode))
        {
            NotifyWindow.instance.showMessage("请确保网络连接正常,并重新登录再试。", 1, null, null);
            return;
        }

        DebugProcess.addLog("分享邀请码：" + invitationCode);
        ShareManager.instance.CaptureImage();
        if (WP4PageManager.isTestSwitch)
        {
            WP4PageManager.isTestSwitch = false;
        }
        MWTool.loadScene("WP5");
    }
}
