/*
 * On Awake, starts Umeng analytics with the Android key and a channel string, turns its logging
 * off, and logs the device ID.
 */
using UnityEngine;

public class UmengInit : MonoBehaviour {
    private string androidId = "YOUR_UMENG_ANDROID_APPKEY";
    private string iosId = "YOUR_UMENG_IOS_APPKEY";
    // Use this for init
    void Awake () {
        Umeng.Analytics.StartWithAppKeyAndChannelId(androidId, "Anroid");
        Umeng.Analytics.SetLogEnabled(false);
        DebugProcess.addLog("Device ID: " + GlobalSetting.deviceId());
    }
	
}
