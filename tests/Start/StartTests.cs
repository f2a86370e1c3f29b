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

        PlayerLoop.Reset();
        OptionsData.toolTips = true;
        Program.StartGame();

        Assert.False(MainMenuScene.Find("TipsToggle").GetComponent<Toggle>().isOn);
        Assert.True(NetworkServer.active);
    }

    [Fact]
    public void ALineThatNamesNoObjectOrMethodIsReportedNotThrown()
    {
        Program.StartGame();

        Program.Deliver("Nowhere OptionsButton");
        Program.Deliver("MainMenuCanvas NoSuchButton");
        Program.Deliver("justoneword");

        Assert.Contains(Debug.Lines, l => l.Contains("No object named Nowhere"));
        Assert.Contains(Debug.Lines, l => l.Contains("SendMessage NoSuchButton has no receiver!"));
        Assert.Contains(Debug.Lines, l => l.Contains("ObjectName Method"));
    }
}
