using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset stand-in and its own data folder, as a fresh start of the game would.
public abstract class GameTest : IDisposable
{
    // The report server's address for the whole run, a free port on loopback: BanList and InsightsLogger read it once per process.
    public static readonly int ReportServerPort = FreePort();

    /// <summary>
    /// A fresh folder per test, so files saved by one test are never seen by another.
    /// </summary>
    protected readonly string DataFolder;

    static GameTest()
    {
        // Set in the static constructor so the variable exists before any test can make the first
        // read of it.
        Environment.SetEnvironmentVariable("REPORT_SERVER_URL", "http://127.0.0.1:" + ReportServerPort);
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick a free port; the listener is stopped at once so that port
        // can be used for the report server.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected GameTest()
    {
        PlayerLoop.Reset();
        GameControllerBehavior.activityLog = null;
        UnityEngine.Debug.Quiet = true;
        DataFolder = Path.Combine(Path.GetTempPath(), "wntgd-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        // The game's persistent-data, home and data paths all point into this test's folder, so
        // saves and backups land there.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataFolder);
        Environment.SetEnvironmentVariable("HOME", DataFolder);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(DataFolder, "data"));
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        try
        {
            // A folder that cannot be deleted is left behind rather than failing the test.
            Directory.Delete(DataFolder, true);
        }
        catch (IOException)
        {
        }
    }
}
