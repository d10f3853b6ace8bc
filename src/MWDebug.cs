/*
 * Wraps Unity's Debug logging in static calls that write a message, warning or error only while
 * the shared static showDebug flag is true.
 */
using UnityEngine;

public class MWDebug : MonoBehaviour {
    public static bool showDebug = true;

    #region Log

    public static void Log(object message)
    {
        if (showDebug)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (showDebug)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message)
    {
        if (showDebug)
        {
            Debug.LogError(message);
        }
    }

    #endregion
}
