/*
 * Runs the start sequence through Program and drives the main menu with text lines of the form
 * "ObjectName Method". Program.Deliver sends these one at a time, and Program.Main reads them from
 * standard input. The tests check the scene and hosting session after the start, saved options and
 * purchases surviving a restart, and how malformed lines are reported in Debug.Lines.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheStartReachesTheMainMenuWithTheHostRunningAndTheSavedOptionsBackInItsToggles()
    {
        Program.StartGame();

        Assert.Equal("MainMenu", PlayerLoop.ActiveScene);
        Assert.True(NetworkServer.active && NetworkClient.active);
        Assert.NotNull(NetworkManagerBehavior.myLocalPlayer);
        Assert.True(NetworkManagerBehavior.myLocalPlayer.GetComponent<PlayerNetworking>().isLocalPlayer);
        Assert.False(GameObject.Find("MainMenuCanvas/OptionsWindow"));
        Assert.True(MainMenuScene.Find("TipsToggle").GetComponent<Toggle>().isOn);

        Program.Deliver("MainMenuCanvas OptionsButton");
        Assert.True(GameObject.Find("OptionsWindow"));
        Program.Deliver("MainMenuCanvas ToggleTips false");
        Program.Deliver("MainMenuCanvas VideoOptionsButton");
        Program.Deliver("ScreenResolutions SaveResolutionInfo");
        Program.Deliver("MainMenuCanvas OptionsCloseButton");
        Assert.False(GameObject.Find("OptionsWindow"));

        // Reset clears the frame loop and toolTips is forced to true in memory, so the toggle can
        // only come back off if the second start reads the saved option.
        PlayerLoop.Reset();
        OptionsData.toolTips = true;
        Program.StartGame();

        Assert.False(MainMenuScene.Find("TipsToggle").GetComponent<Toggle>().isOn);
        Assert.True(NetworkServer.active);
    }

    [Fact]
    public void TheStartListsTheLeaderboardTakesATypedAccessCodeAndStopsOnceTheGameQuits()
    {
        SteamUserStats.SetLeaderboardScoreForTest("RequinLeaderboard", new CSteamID(13), 700);
        PublicItemVariables.SetPurchased(PublicItemVariables.Items.boglinHat, false);
        // The scripted input opens the leaderboard and its second vessel, submits a typed access
        // code from the extras, and then sends ExitReally. The OptionsButton line after that is
        // expected never to run, since the window stays closed.
        System.Console.SetIn(new StringReader(string.Join("\n", "MainMenuCanvas LeaderBoardOpen", "LeaderBoardWindow NextButton", "MainMenuCanvas ExtrasButton",
            "AccessCodeInput type GUESTCODEA", "MainMenuCanvas AccessCodeInput", "MainMenuCanvas ExitReally", "MainMenuCanvas OptionsButton")));

        Program.Main();

        Assert.Equal("Vessel: Requin", MainMenuScene.Find("VesselText").GetComponent<Text>().text);
        Assert.EndsWith("700", Assert.Single(MainMenuScene.Find("LeaderBoardContent").GetComponentsInChildren<Text>()).text);
        // The in-memory flag is cleared again before loading, so true can only come from item data
        // saved after the code was submitted.
        PublicItemVariables.SetPurchased(PublicItemVariables.Items.boglinHat, false);
        PublicItemVariables.LoadItemData();
        Assert.True(PublicItemVariables.GetPurchased(PublicItemVariables.Items.boglinHat));
        Assert.False(GameObject.Find("OptionsWindow"));
    }

    [Fact]
    public void ALineThatNamesNoObjectOrMethodIsReportedNotThrown()
    {
        Program.StartGame();

        // Three malformed lines: an unknown object, an unknown method, and a single word, which
        // gets the "ObjectName Method" usage hint.
        Program.Deliver("Nowhere OptionsButton");
        Program.Deliver("MainMenuCanvas NoSuchButton");
        Program.Deliver("justoneword");

        Assert.Contains(Debug.Lines, l => l.Contains("No object named Nowhere"));
        Assert.Contains(Debug.Lines, l => l.Contains("SendMessage NoSuchButton has no receiver!"));
        Assert.Contains(Debug.Lines, l => l.Contains("ObjectName Method"));
    }
}
