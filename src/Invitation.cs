using UnityEngine;

/// <summary>
/// The invitation code this device is bound to, kept on the device. The main menu offers the
/// invitation UI only while none is bound.
/// </summary>
public class Invitation : MonoBehaviour
{
    public static Invitation instance = null;

    public const string InvitationCodeKey = "InvitationCode";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void queryIdentifier(string deviceId)
    {
        bool bound = !string.IsNullOrEmpty(PlayerPrefs.GetString(InvitationCodeKey, ""));
        Debug.Log("Invitation of " + deviceId + ": " + (bound ? "bound" : "none"));
        if (WP2PageManager.instance != null)
        {
            WP2PageManager.instance.showInvitationUI(!bound);
        }
    }

    /// <summary>
    /// Binds this device to an invitation code; the invitation UI is no longer offered.
    /// </summary>
    public void bindInvitationCode(string code)
    {
        PlayerPrefs.SetString(InvitationCodeKey, code);
        PlayerPrefs.Save();
        if (WP2PageManager.instance != null)
        {
            WP2PageManager.instance.showInvitationUI(false);
        }
    }
}
