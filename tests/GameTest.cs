using System;
using System.IO;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset stand-in and its own data folder, as a fresh start of the game would.
public abstract class GameTest : IDisposable
{
    protected readonly string DataFolder;

    protected GameTest()
    {
        PlayerLoop.Reset();
        UnityEngine.Debug.Quiet = true;
        DataFolder = Path.Combine(Path.GetTempPath(), "wntgd-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataFolder);
        Environment.SetEnvironmentVariable("HOME", DataFolder);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        try
        {
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
