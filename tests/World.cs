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

    public void Dispose()
    {
        Player.Reset();
        Directory.Delete(dataPath, true);
    }
}
