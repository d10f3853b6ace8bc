/*
 * Drives the main hub scene's menu. On wake it hides the license background and the invite-code
 * input. On enable it shows or hides the parent-center button, the moerduo button, the hideInAudit
 * objects and scrolling from config values, and starts the background music that OnDisable stops.
 * Click handlers play a sound and load scene WP3, WP4, WP5 or WP9, with WP3 and WP9 refused when
 * the network is unreachable. The static firstTime flag lets Start run the activation check at
 * most once per run, and the static scanType records which scan was last started through
 * CodeScanCtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class WP2PageManager : MonoBehaviour
{

    public GameObject LinceseButton;
    public GameObject LinceseBG;
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves the existing reference in place.
    /// </summary>
    public static WP2PageManager instance;
    public GameObject notify;
    public GameObject invitationUI;
    public GameObject inputField;
    public GameObject parentCenterBtn;
    public GameObject paneeeel;
    /// <summary>
    /// Static, so it survives reloading this scene; showPaneeeeeel clears it so the activation
    /// check runs at most once per process.
    /// </summary>
    public static bool firstTime = true;
    public GameObject btnMoerduo;
    public GameObject[] hideInAudit;
    public ScrollRect mainScrollRect;
    public Transform buttonParent;

    /// <summary>
    /// Button row position when the moerduo button is hidden, shifting the row 200 units left in
    /// local space; posWithMoerduo is the unshifted origin.
    /// </summary>
    Vector3 posWithoutMoerduo = new Vector3(-200, 0, 0);
    Vector3 posWithMoerduo = new Vector3(0, 0, 0);
    /// <summary>
    /// Set to 0 by showUnlockPanel and to 1 by invitationButton just before a scan starts.
    /// </summary>
    public static int scanType;
	void Awake(){
		
		if ( instance == null) {
			instance = this;
		}

		if (LinceseBG.activeSelf) {
			LinceseBG.SetActive(false);
		}
		//初始化输入邀请码页面不可视（与初始化邀请码是否可见），合二为一
		if(inputField.activeSelf){
			inputField.SetActive(false);
		}
    }
	// Use this for initialization
	void Start () {
        // Once firstTime is false the config is not consulted; otherwise a nonzero activatar value
        // runs the check.
        if (firstTime && GlobalSetting.instance.getConfig().activatar.Get() != 0) {
            showPaneeeeeel();
        }
        DataManager.instance.Find_Update_Login();//上传登陆次数、时间
	}
    void OnEnable()
    {
        setParentCenterButtonShow();
        AudioController.instance.PlayBgm();
        Invitation.instance.queryIdentifier(GlobalSetting.deviceId());
        Debug.Log("button position: " + buttonParent.localPosition);
        // A zero moerduo value hides the button and every hideInAudit object and disables
        // scrolling; any other value restores all three, so each enable leaves the layout matching
        // the current config.
        if (GlobalSetting.instance.getConfig().moerduo.Get() == 0)
        {
            btnMoerduo.SetActive(false);
            buttonParent.localPosition = posWithoutMoerduo;
            for (int i = 0; i < hideInAudit.Length; i++)
            {
                hideInAudit[i].SetActive(false);
            }
            mainScrollRect.enabled = false;
        }
        else
        {
            btnMoerduo.SetActive(true);
            buttonParent.localPosition = posWithMoerduo;
            for (int i = 0; i < hideInAudit.Length; i++)
            {
                hideInAudit[i].SetActive(true);
            }
            mainScrollRect.enabled = true;
        }
    }
	/**
	 * 点击入口
	 */
    public void OnClickMoErDuo()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NotifyWindow.instance.showMessage("当前网络不可用", 1);
        }
        else
        {
            Debug.Log("OnUIButtonClick:磨耳朵");
            MWTool.loadSceneAsync("WP3");//跳转到场景3
            AudioController.instance.SoundPlay("磨耳朵", 1.0f);
        }
    }
    public void OnClickZiMuWu()
    {
        // The return value is not checked here, so the scene loads either way.
        DownloadManager.instance.needDownload();
        AudioController.instance.SoundPlay("魔力字母屋", 1.0f);
        Debug.Log("OnUIButtonClick:魔力字母屋");
        MWTool.loadSceneAsync("WP4");//跳转到场景4
    }
    public void OnClickPinDuWu()
    {
        DownloadManager.instance.needDownload();
        AudioController.instance.SoundPlay("魔力拼读屋", 1.0f);
        Debug.Log("OnUIButtonClick:魔力拼读屋");
        MWTool.loadSceneAsync("WP5");//跳转到场景5
    }
    public void OnClickSYS()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NotifyWindow.instance.showMessage("当前网络不可用", 1);
            return;
        }
        // When a download is needed the scene is not loaded; a notice appears only if a download
        // is already running, otherwise the click does nothing.
        if (DownloadManager.instance.needDownload())
        {
            if (DownloadManager.instance.downloading)
            {
                DownloadNotify.instance.showMessage();
            }
        }
        else
        {
            AudioController.instance.SoundPlay("scan", 1);
            MWTool.loadSceneAsync("WP9");//跳转到场景9
        }
    }


    public void OnOtherBtnClick()
    {
        notify.SetActive(true);
        // Invoke finds the method by name, so renaming hideNotify stops the notice from closing.
        Invoke("hideNotify", 2);
    }
    void hideNotify()
    {
        notify.SetActive(false);
    }

    void OnDisable()
    {
        AudioController.instance.StopBgm();
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        { //返回键被点击
            DataManager.instance.Quit();
        }
    }
    void initSetInvitationUIShow()
    {
    }

    public void invitationButton(Text text)
    {
        scanType = 1;
        CodeScanCtrl.instance.scan();
    }

    public void showInvitationUI(bool show)
    {
        if (null != invitationUI)
        {
            invitationUI.SetActive(show);
        }
    }
    public void showInputFieldOfInviteCode(bool show)
    {
        inputField.SetActive(show);
    }


    //默认授权
    public void isLinceseclik()
    {
        // Toggles the license background on each click.
        if (LinceseBG.activeSelf)
        {
            LinceseBG.SetActive(false);  
        }
        else
        {
            LinceseBG.SetActive(true);        
        }
    }

    /* 家长中心：不同渠道版本开关控制，相应版本展示相应按钮
      */
    void setParentCenterButtonShow()
    {
        int value = GlobalSetting.instance.getConfig().parentCenter.Get();
        // Zero hides the parent-center button; any other value shows it.
        if (value == 0)
        {
            parentCenterBtn.SetActive(false);
        }
        else
        {
            parentCenterBtn.SetActive(true);
        }
    }

    /* 打开输入页面
    */
    public void showUserInfoInputPanel()
    {
        Debug.Log("显示输入页面");
        // Opens only for a logged-in user with no sex value recorded.
        if (DataManager.instance.hasLogin && string.IsNullOrEmpty(DataManager.instance.data.sex))
        {
            UserInfoInput.instance.show();
        }

    }
    /* 展示激活面板
    */
    void showPaneeeeeel()
    {
        // Cleared before the login check, so a logged-out first visit also uses up the one check.
        firstTime = false;
        //如果已经激活，进入主场景时则不展示
        if (DataManager.instance.hasLogin)
        {
            // Both activateCode and activationInfo must be nonempty to count as activated; if
            // either is missing paneeeel is shown, and a logged-out user sees neither.
            if (!string.IsNullOrEmpty(DataManager.instance.data.activateCode) && !string.IsNullOrEmpty(DataManager.instance.data.activationInfo))
            {
                // 如果已经激活了，不需要再显示“用户已激活” 
                NotifyWindow.instance.hideMessage();
                //检查性别问题
                if (string.IsNullOrEmpty(DataManager.instance.data.sex))
                {
                    showUserInfoInputPanel();
                }
            }
            else
            {
                paneeeel.SetActive(true);
            }
        }
    }
    /* 展示unlockPanel页面
    */
    public void showUnlockPanel()
    {
        // Marks this scan as the unlock kind before starting it.
        scanType = 0;
        CodeScanCtrl.instance.scan();
    }
}
