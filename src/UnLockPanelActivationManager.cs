/*
 * Each time this object is enabled, hides the unlock panel when the config's activatar value is 0
 * and shows it otherwise.
 */
using UnityEngine;

public class UnLockPanelActivationManager : MonoBehaviour {
    public GameObject unLockPanel;

    void OnEnable()
    {
        if(unLockPanel != null)
        {
            if (GlobalSetting.instance.getConfig().activatar.Get() == 0)
            {
                unLockPanel.SetActive(false);
            }
            else
            {
                unLockPanel.SetActive(true);
            }
        }
    }
}
