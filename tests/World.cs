using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world: a new device folder, the services, no scene.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string dataPath;

    protected World()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "letterhouses-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Boot.Init();
    }

    /// <summary>
    /// The app started again on the same device.
    /// </summary>
    protected void Restart()
    {
        Boot.Init();
    }

    /// <summary>
    /// Points hosts at this machine (UNITY_WWW_HOSTS) until the test ends.
    /// </summary>
    public static void Hosts(string map)
    {
        Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", map);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_WWW_HOSTS", null);
        Player.Reset();
        Directory.Delete(dataPath, true);
    }
}
