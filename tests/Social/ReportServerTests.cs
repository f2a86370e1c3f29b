/*
 * Starts the report server as a child dotnet process on ReportServerPort and checks what BanList
 * and InsightsLogger exchange with it. Each test kills the process in finally, so a failed
 * assertion does not leave it running. Replies arrive asynchronously, so Until keeps stepping
 * frames and sleeping until a check holds or its tries run out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandIn;
using Xunit;

// BanList and InsightsLogger against the report server's stand-in on loopback, at the address the run's REPORT_SERVER_URL names.
public class ReportServerTests : GameTest
{
    private static Process StartServer(string arguments)
    {
        // Blocks on the server's first line of standard output, so no request is sent before the
        // process has written it.
        Process server = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ReportServer.dll") + " --port " + ReportServerPort + arguments) { RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();
        return server;
    }

    [Fact]
    public void AReportedPlayerLandsOnTheGlobalBanListThatTheGameFetches()
    {
        using Process server = StartServer(" --ban 111 --ban-after 1");
        try
        {
            BanList list = new GameObject("BanList").AddComponent<BanList>();
            Until(() => BanList.globalBanList.Contains("111"));
            Assert.DoesNotContain("222", BanList.globalBanList);

            BanList.SendReportPlayer(new KickPopupBehavior.Report { reporterId = "333", reportedId = "222", reportReason = "griefing" });
            // The report is followed by a pause and a fresh fetch, and Until keeps stepping frames
            // until 222 appears in the list.
            Thread.Sleep(300);
            list.GetGlobalBanList();
            Until(() => BanList.globalBanList.Contains("222"));
        }
        finally
        {
            server.Kill();
        }
    }

    [Fact]
    public void WithSteamRunningTheGamesStartAndEndReachTheServerUnderTheLocalPlayersSteamId()
    {
        string log = Path.Combine(DataFolder, "events.log");
        using Process server = StartServer(" --log " + log);
        try
        {
            GameObject player = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(PlayerNetworking), typeof(PlayerIdentification));
            PlayerLoop.CreatePrefab("Renderers").transform.SetParent(player.transform, false);
            NetworkManagerBehavior manager = new GameObject("NetworkManager", typeof(SteamManager), typeof(NetworkDiscovery), typeof(NetworkManagerBehavior)).GetComponent<NetworkManagerBehavior>();
            manager.playerPrefab = player;
            manager.StartHost();
            new GameObject("InsightsLogger").AddComponent<InsightsLogger>();
            PlayerLoop.Step(60);

            InsightsLogger.SendStartedGame();
            InsightsLogger.SendGameEnded("Layer One", 120, 1);
            // Each log line must carry the local Steam id as a JSON string field.
            string id = "\"steamId\":\"" + Steamworks.SteamUser.GetSteamID().m_SteamID + "\"";
            Until(() => File.Exists(log) && Array.Exists(File.ReadAllLines(log), l => l.Contains("game_ended") && l.Contains(id)));
            Assert.Contains(File.ReadAllLines(log), l => l.Contains("started_game") && l.Contains(id));
        }
        finally
        {
            server.Kill();
        }
    }

    private static void Until(Func<bool> done)
    {
        // Up to 300 checks, each one frame plus 10 ms, roughly three seconds in all. The final
        // Assert calls done once more, so a success on the last step still passes.
        for (int i = 0; i < 300 && !done(); i++)
        {
            PlayerLoop.Step();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }
}
