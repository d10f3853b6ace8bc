/// <summary>
/// Debug log of the app. Goes through MWDebug, so clearing MWDebug.showDebug silences it too.
/// </summary>
public static class DebugProcess
{
    public static void addLog(string message)
    {
        MWDebug.Log(message);
    }

    public static void addError(string message)
    {
        MWDebug.LogError(message);
    }
}
