/*
 * Runs a round of 20 tests. Each test starts after a 3 s pause: the manager picks a random letter
 * and asks TestModelUICtrl to show a random test type. Each completion callback advances the
 * progress and schedules the next test. After the twentieth, the isTestSwitch flag chooses between
 * the WP444 screen and a coin reward followed by a delayed wrap-up. The wrap-up either shows a
 * report and share prompt or returns to the WP5 scene, depending on the parentCenter config value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.tools;

public class TestManager : MonoBehaviour
{
    public static TestManager instance = null;

    private int _testProgress;

    /// <summary>
    /// 测试进度
    /// </summary>
    public int TestProgress { get { return _testProgress; } }

    private List<TestType> _allTest = new List<TestType>();

    /// <summary>
    /// Tests per round; TestModelUICtrl's progress label hard-codes the same 20.
    /// </summary>
    private int _totalTestNum = 20;

    public int coinReward = 5;

    void Awake()
    {
        // Only the first instance becomes the static instance; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        _initAllTest();
        StartCoroutine(startNewTest());
    }

    IEnumerator nextScene()
    {
        yield return new WaitForSeconds(4);
        TestModelUICtrl.instance.showTestUIWP444();
    }

    void OnDisable()
    {
        StopCoroutine(nextScene());
    }

    /// <summary>
    /// 初始化总共要测试的数目
    /// </summary>
    void _initAllTest()
    {
        _allTest.Clear();

        int total = 5;
        for (int i = 0; i < _totalTestNum; i++)
        {
            // Integer Range excludes its upper bound, so the stored types are 0 to 4.
            TestType tester = (TestType)UnityEngine.Random.Range(0, total);
            _allTest.Add(tester);
        }
    }

    public void onTestComplete(TestType testType)
    {
        // Progress counts finished tests. For example, the twentieth call takes it from 19 to 20
        // and enters the else-if. Any call after that matches neither branch and does nothing.
        _testProgress++;

        if (_testProgress < _totalTestNum)
        {
            StartCoroutine(startNewTest());
        }
        else if (_testProgress == _totalTestNum)
        {
            if (WP4PageManager.isTestSwitch)
            { 
                TestModelUICtrl.instance.showTestUIWP444();
            }
            else
            {
                getCoin();

                StartCoroutine(winLater());
            }
        }
    }

    IEnumerator winLater()
    {
        yield return new WaitForSeconds(4);
 
        // When parentCenter is nonzero, the report panel is filled with the last selected letter
        // and shown for 3 s. Then it is swapped for the panels view with its button turned off.
        if(GlobalSetting.instance.getConfig().parentCenter.Get()!=0){
            if(!LearningReportSend.instance.ReportPanel.activeSelf){
                LearningReportSend.instance.setSpellReportText(MainLoader.selectedLetter);
                LearningReportSend.instance.ReportPanel.SetActive(true);
            }
            yield return new WaitForSeconds(3);
            LearningReportSend.instance.ReportPanel.SetActive(false);
            LearningReportSend.instance.panels.SetActive(true);
            LearningReportSend.instance.recordspellOnStudyReport();
            LearningReportSend.instance.setActiveButton(false);

        }


        // A nonzero parentCenter offers sharing, with _showShareScreen and back as the two
        // callbacks; zero returns to WP5 after 1 s.
        if(GlobalSetting.instance.getConfig().parentCenter.Get()!=0){
            NotifyWindow.instance.showMessage("恭喜你完成了所有\n测试题.炫耀一下!",2,
            _showShareScreen,back);
        }
        else
        {
            StartCoroutine(backwp5());
        }
     }

     void back(){
          if(!WP4PageManager.isTestSwitch){
                    MWTool.loadScene("WP5");
                }
     }

    /// <summary>
    /// 自动获取金币
    /// </summary>
    public void getCoin()
    {
        int houseId = 27;
        // Coins are granted only when DataManager allows a test record for house id 27, and the
        // record is set before the 200 coins are added.
        if (DataManager.instance.canRecordSpellHouse(houseId, RecordType.Test))
        {
            DataManager.instance.setSpellHouseLevelValue(houseId, RecordType.Test);

            int coin = 200;
            DataManager.instance.earnCoin(coin);
        }
    }

    IEnumerator startNewTest()
    {
        yield return new WaitForSeconds(3);
        // MainLoader.selectedLetter is overwritten on every test, and winLater later passes the
        // last one to the report.
        int index = UnityEngine.Random.Range(0, MWDefine.arrLetters.Length);
        MainLoader.selectedLetter = MWDefine.arrLetters[index];
        if (WP4PageManager.isTestSwitch) {
            // Integer Range excludes the max, so switch mode draws types 0 to 3. Otherwise it
            // draws 0 to 5 when parentCenter is 0, and 5 to 10 when it is nonzero. progress + 1 is
            // the 1-based number shown in the label.
            TestModelUICtrl.instance.showTestUI(_testProgress + 1,
            (TestType)(UnityEngine.Random.Range(0, 4)));
        } else {
            if(GlobalSetting.instance.getConfig().parentCenter.Get()==0)
            {
                TestModelUICtrl.instance.showTestUI(_testProgress + 1,
                (TestType)(UnityEngine.Random.Range(0, 6)));
            }
            else
            {
                TestModelUICtrl.instance.showTestUI(_testProgress + 1,
                (TestType)(UnityEngine.Random.Range(5, 11)));
            }
        }

    }


    IEnumerator backwp5()
    {
        yield return new WaitForSeconds(1f);
        if(!WP4PageManager.isTestSwitch){
            MWTool.loadScene("WP5");
        }

        
    }

    void _showShareScreen()
    {
        // Without a stored ObjectId, only an error message is shown, with no capture and no scene
        // change.
        string invitationCode = PlayerPrefs.GetString("ObjectId", null);
        if (string.IsNullOrEmpty(invitationCode))
        {
            NotifyWindow.instance.showMessage("请确保网络连接正常,并重新登录再试。",1);
            return;
        }

        DebugProcess.addLog("分享邀请码：" + invitationCode);

        ShareManager.instance.CaptureImage();
        if(!WP4PageManager.isTestSwitch){
            MWTool.loadScene("WP5");
        }
    }
}
