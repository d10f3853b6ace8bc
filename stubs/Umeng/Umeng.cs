// Stand-in for the Umeng analytics SDK: records that analytics was started; nothing is sent.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        // The app key analytics was started with; null until started.
        public static string AppKey { get; private set; }

        public static string ChannelId { get; private set; }

        public static bool LogEnabled { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Debug.Log("Umeng analytics started: app key " + appKey + ", channel " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            LogEnabled = value;
        }
    }
}
