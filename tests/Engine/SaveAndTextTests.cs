/*
 * Checks SaveHelper's rotating backups in a per-Steam-user folder, including its fallback past a
 * damaged or unreadable save, and checks how Censor stars listed words. Each save test calls
 * SteamAPI.Init first, because the folder is named after SteamUser.GetSteamID. The Censor test
 * sets up a component and steps one frame so it can start. It then calls the static CensorString
 * and finally wipes the private static lists the component built.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class SaveAndTextTests : GameTest
{
    [Fact]
    public void SaveHelperKeepsThreeBackupsInTheSteamUsersFolderAndReadsTheNewest()
    {
        SteamAPI.Init();
        for (int i = 1; i <= 4; i++)
        {
            Assert.True(SaveHelper.SaveData("stats.dat", new List<int> { i }));
        }

        string folder = Path.Combine(DataFolder, SteamUser.GetSteamID().ToString());
        // Four saves leave only three files and no plain stats.dat. The first save's backup is
        // gone, so the three kept files hold 2, 3 and 4.
        Assert.Equal(new[] { "stats.dat.bak1", "stats.dat.bak2", "stats.dat.bak3" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        Assert.True(SaveHelper.LoadData("stats.dat", out object newest));
        Assert.Equal(new List<int> { 4 }, newest);
        // The extra argument selects an older backup. With saves 2, 3 and 4 kept, index 1 returns
        // 2, the oldest one kept.
        Assert.True(SaveHelper.LoadData("stats.dat", out object oldest, 1));
        Assert.Equal(new List<int> { 2 }, oldest);
    }

    [Fact]
    public void LoadingFallsBackToAnOlderBackupWhenTheNewestIsDamaged()
    {
        SteamAPI.Init();
        SaveHelper.SaveData("options.dat", "first");
        SaveHelper.SaveData("options.dat", "second");
        SaveHelper.SaveData("options.dat", "third");
        // bak3 holds the newest of the three saves, so overwriting it with plain text makes the
        // load fall back to "second".
        File.WriteAllText(Path.Combine(DataFolder, SteamUser.GetSteamID().ToString(), "options.dat.bak3"), "not a save");

        Assert.True(SaveHelper.LoadData("options.dat", out object loaded));
        Assert.Equal("second", loaded);
        SaveHelper.SaveData("rank.dat", "kept");
        // The test expects the Hashtable save not to replace the readable string save, so loading
        // still returns "kept".
        SaveHelper.SaveData("rank.dat", new System.Collections.Hashtable { { "rank", 3 } });
        Assert.True(SaveHelper.LoadData("rank.dat", out object notASaveType));
        Assert.Equal("kept", notASaveType);
        Assert.False(SaveHelper.LoadData("missing.dat", out object none));
        Assert.Null(none);
    }

    [Fact]
    public void CensorStarsListedWordsAndLeavesCleanChatAlone()
    {
        Censor censor = new GameObject("Censor").AddComponent<Censor>();
        censor.racialSlurs = new List<string> { "slur" };
        censor.swearWords = new List<string> { "darn" };
        censor.debug = true;
        PlayerLoop.Step();
        Censor.allowSwearWords = false;

        // Matching ignores case (SLUR) and keeps the surrounding punctuation. The output always
        // gains a trailing space, even for clean text.
        Assert.Equal("well ****, that is a ****. friend ", Censor.CensorString("well darn, that is a SLUR. friend"));
        // A digit in place of a letter still matches the listed swear word.
        Assert.Equal("**** it ", Censor.CensorString("d4rn it"));
        Assert.Equal("all hands on deck ", Censor.CensorString("all hands on deck"));
        Censor.allowSwearWords = true;
        // With allowSwearWords on, swear words pass through but slurs are still starred.
        Assert.Equal("darn that **** ", Censor.CensorString("darn that slur"));
        foreach (string list in new[] { "stemmedRacialSlurs", "stemmedSwearWords" })
        {
            // The stemmed lists are private statics, so without this they would carry this test's
            // words into any later Censor.
            typeof(Censor).GetField(list, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
