using UnityEngine;
using Licence;

/// <summary>
/// The QR-code scanner. WP2PageManager.scanType says what a code is for: 1 an invitation code
/// (bound to this device), 0 an activation code (checked by the licence server).
/// </summary>
public class CodeScanCtrl : MonoBehaviour
{
    public static CodeScanCtrl instance = null;

    // The scanner panel with the camera view.
    public GameObject scanPanel;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        scanPanel.SetActive(false);
    }

    public void scan()
    {
        scanPanel.SetActive(true);
    }

    /// <summary>
    /// A code decoded by the camera.
    /// </summary>
    public void onScanned(string code)
    {
        scanPanel.SetActive(false);
        if (string.IsNullOrEmpty(code))
        {
            return;
        }

        if (WP2PageManager.scanType == 1)
        {
            Invitation.instance.bindInvitationCode(code);
            NotifyWindow.instance.showMessage("邀请码绑定成功", 1);
        }
        else if (WP2PageManager.scanType == 0)
        {
            string reason;
            if (LicenceServer.CheckActivationCode(code, GlobalSetting.deviceId(), out reason))
            {
                NotifyWindow.instance.showMessage("激活成功", 1);
            }
            else
            {
                Debug.Log("Activation refused: " + reason);
                NotifyWindow.instance.showMessage("激活失败：" + reason, 1);
            }
        }
    }
}
