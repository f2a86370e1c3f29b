using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityStandIn;
using Xunit;

// BanList and the report it sends, against the report server's stand-in on loopback (the game's default address).
public class ReportServerTests : GameTest
{
    [Fact]
    public void AReportedPlayerLandsOnTheGlobalBanListThatTheGameFetches()
    {
        using Process server = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ReportServer.dll") + " --port 3000 --ban 111 --ban-after 1") { RedirectStandardOutput = true });
        try
        {
            server.StandardOutput.ReadLine();
            BanList list = new GameObject("BanList").AddComponent<BanList>();
            Until(() => BanList.globalBanList.Contains("111"));
            Assert.DoesNotContain("222", BanList.globalBanList);

            BanList.SendReportPlayer(new KickPopupBehavior.Report { reporterId = "333", reportedId = "222", reportReason = "griefing" });
            Thread.Sleep(300);
            list.GetGlobalBanList();
            Until(() => BanList.globalBanList.Contains("222"));
        }
        finally
        {
            server.Kill();
        }
    }

    private static void Until(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            PlayerLoop.Step();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }
}
