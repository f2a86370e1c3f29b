/*
 * Opens the OnlineMenu join tabs in Steam or LAN mode after resetting the join statics. The tabs
 * use listing prefabs whose text and image fields the tests read. Steam tests create lobbies
 * through `SteamMatchmaking` with the data keys a host writes, then fetch the list and step twice
 * so the listings are built. LAN tests put broadcast results straight into
 * `NetworkDiscovery.broadcastsReceived`. Each test then selects a listing and presses Join, and
 * checks the tech log message, `isBusy` and the statics the join sets.
 */
using System.Linq;
using System.Text;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The online menu's join tabs: the Steam lobbies and the LAN games heard, their listings, and joining one.
public class OnlineMenuTests : GameTest
{
    private OnlineMenuBehavior menu;

    private TeldavikSteamLobbyAttempt steamLobbies;

    private LANLobbyHandlerBehavior lanLobbies;

    /// <summary>
    /// `lan` picks exactly one of the LAN and online modes. The tech log is cleared so message
    /// checks see only this test's output, and "Nil" is the no-password value that joining a locked
    /// lobby replaces.
    /// </summary>
    private void Open(bool lan)
    {
        NetworkManagerBehavior.LANGame = lan;
        NetworkManagerBehavior.isLANHost = false;
        NetworkManagerBehavior.onlineGame = !lan;
        NetworkManagerBehavior.hostPrivateIP = null;
        NetworkManagerBehavior.hostPrivateIPv6 = null;
        NetworkManagerBehavior.plainTextLobbyPassForCheck = "Nil";
        TeldavikSteamLobbyAttempt.lobbyName = null;
        OnlineMenuBehavior.ClearAllStatics();
        TechLogCanvasBehavior.displayString = string.Empty;
        PlayerLoop.RegisterScene("OnlineMenu", BuildOnlineMenu);
        PlayerLoop.LoadScene("OnlineMenu");
        PlayerLoop.Step();
    }

    // The OnlineMenu scene as its file holds it: the network manager with Steam, the mid-game joining handler, the menu canvas with its password field, both join tabs and their listing prefabs.
    private void BuildOnlineMenu()
    {
        // Automatic player creation is off, so joining starts with no local player.
        new GameObject("obj_NetworkManager", typeof(SteamManager), typeof(NetworkDiscovery), typeof(NetworkManagerBehavior)).GetComponent<NetworkManagerBehavior>().autoCreatePlayer = false;
        Scene.Add<MidGameJoiningHandler>("MidGameJoiningHandler");
        menu = Scene.Add<OnlineMenuBehavior>("OnlineMenuCanvas");
        menu.passwordInputField = Scene.Add<InputField>("PasswordInputField");

        steamLobbies = Scene.Add<TeldavikSteamLobbyAttempt>("SteamLobbyManager");
        steamLobbies.lobbyListingParent = new GameObject("SteamListings");
        steamLobbies.lobbyListingPrefab = PlayerLoop.CreatePrefab("SteamListing", typeof(Button), typeof(LobbyListingBehavior));
        LobbyListingBehavior steam = steamLobbies.lobbyListingPrefab.GetComponent<LobbyListingBehavior>();
        // Each text and image field hangs under the listing prefab, and the tests read it back
        // from the listings made from that prefab.
        steam.lobbyNameText = Scene.Add<Text>("Name", steam);
        steam.lobbyPlayersText = Scene.Add<Text>("Players", steam);
        steam.lobbyPingText = Scene.Add<Text>("Ping", steam);
        steam.lobbySubmarineText = Scene.Add<Text>("Vessel", steam);
        steam.lockImage = Scene.Add<Image>("Lock", steam);
        steam.customGameImage = Scene.Add<Image>("Custom", steam);

        lanLobbies = menu.lanLobbyHandler = Scene.Add<LANLobbyHandlerBehavior>("LANLobbyHandler");
        lanLobbies.lobbyListingParent = new GameObject("LANListings");
        lanLobbies.lobbyListingPrefab = PlayerLoop.CreatePrefab("LANListing", typeof(Button), typeof(LobbyListingLANBehavior));
        LobbyListingLANBehavior lan = lanLobbies.lobbyListingPrefab.GetComponent<LobbyListingLANBehavior>();
        lan.lobbyNameText = Scene.Add<Text>("Name", lan);
        lan.lobbyPlayersText = Scene.Add<Text>("Players", lan);
        lan.lobbySubText = Scene.Add<Text>("Vessel", lan);
        lan.lobbyPingText = Scene.Add<Text>("Ping", lan);
    }

    // A Steam lobby another host keeps, with the data its TeldavikSteamLobbyAttempt writes.
    private static CSteamID HostedLobby(string name, string password, int players)
    {
        CSteamID id = CSteamID.Nil;
        // The lobby has four member slots. `RunCallbacks` delivers the creation result, so `id` is
        // set before any data is written.
        CallResult<LobbyCreated_t> created = CallResult<LobbyCreated_t>.Create((result, failure) => id = new CSteamID(result.m_ulSteamIDLobby));
        created.Set(SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, 4));
        SteamAPI.RunCallbacks();
        // The password is stored as its SHA-256 hash; "Nil" marks an open lobby, whose listing
        // shows no lock. The host version is the running `GlobalStats.version`.
        string[] data = { "LobbyName", name, "CurrentScene", "OnlineMenu", "SubmarineScene", "Crevette_Interior", "NumberOfPlayers", players.ToString(), "HostPassword", TeldavikSteamLobbyAttempt.GetHashSha256(password),
            "HostLoadedGame", "True", "HostVersion", GlobalStats.version, "CustomGame", "False", "AwakenedMode", "False" };
        // Walks the array two at a time, writing each key with the value that follows it.
        for (int i = 0; i < data.Length; i += 2)
        {
            SteamMatchmaking.SetLobbyData(id, data[i], data[i + 1]);
        }
        return id;
    }

    private LobbyListingBehavior SteamListing(string name)
    {
        // `Single` throws unless exactly one listing has this name, so a duplicate or missing
        // listing fails the test here.
        return steamLobbies.instantiatedLobbyListings.Single(l => l.lobbyName == name);
    }

    /// <summary>
    /// "Full Crew" has 4 players in 4 slots and is left out. Only the lobby hashed from a real
    /// password shows the lock, and player counts appear as players over slots, for example "2/4".
    /// </summary>
    [Fact]
    public void TheSteamTabListsHostedGamesLeavesFullOnesOutAndLocksOnlyThoseWithAPassword()
    {
        Open(false);
        HostedLobby("Open Crew", "Nil", 1);
        HostedLobby("Locked Crew", "swordfish", 2);
        HostedLobby("Full Crew", "Nil", 4);
        steamLobbies.FetchListOfLobbies();
        PlayerLoop.Step(2);

        Assert.Equal(new[] { "Open Crew", "Locked Crew" }, steamLobbies.instantiatedLobbyListings.Select(l => l.lobbyName));
        Assert.Equal("2/4", SteamListing("Locked Crew").lobbyPlayersText.text);
        Assert.False(SteamListing("Open Crew").lockImage.gameObject.activeSelf);
        Assert.True(SteamListing("Locked Crew").lockImage.gameObject.activeSelf);
    }

    /// <summary>
    /// A wrong password is rejected in the menu: the menu stays free to use and the pass stays
    /// "Nil". The right one is handed on unhashed, selects the lobby and sets the menu busy while
    /// joining.
    /// </summary>
    [Fact]
    public void JoiningALockedSteamLobbyTakesItsPasswordFromTheMenuAndHandsItOnForTheHostsCheck()
    {
        Open(false);
        CSteamID locked = HostedLobby("Locked Crew", "swordfish", 2);
        steamLobbies.FetchListOfLobbies();
        PlayerLoop.Step(2);
        SteamListing("Locked Crew").OnSelected();

        menu.passwordInputField.text = "tuna";
        menu.JoinButton();
        Assert.Equal("Wrong password for this game", TechLogCanvasBehavior.displayString);
        Assert.False(OnlineMenuBehavior.isBusy);
        Assert.Equal("Nil", NetworkManagerBehavior.plainTextLobbyPassForCheck);

        menu.passwordInputField.text = "swordfish";
        menu.JoinButton();
        Assert.Equal("swordfish", NetworkManagerBehavior.plainTextLobbyPassForCheck);
        Assert.Equal(locked, TeldavikSteamLobbyAttempt.selectedLobbySteamID);
        Assert.True(OnlineMenuBehavior.isBusy);
        Assert.Equal("Joining Steam lobby...", TechLogCanvasBehavior.displayString);
    }

    [Fact]
    public void ALanGameHeardIsListedAndAFullOneCannotBeJoined()
    {
        Open(true);
        NetworkDiscovery discovery = NetworkManager.singleton.GetComponent<NetworkDiscovery>();
        foreach (string game in new[] { "192.168.1.20|fd00::20|Deep Crew|1|OnlineMenu|Perle_Interior", "192.168.1.30|fd00::30|Full Crew|4|OnlineMenu|Requin_Interior" })
        {
            // Each heard game is keyed by its first field. The whole line is encoded with
            // `Encoding.Unicode`, the encoding in which the LAN handler reads broadcast data.
            discovery.broadcastsReceived[game.Split('|')[0]] = new NetworkBroadcastResult { serverAddress = game.Split('|')[0], broadcastData = Encoding.Unicode.GetBytes(game) };
        }
        PlayerLoop.Step(2);

        Assert.Equal(new[] { "Deep Crew", "Full Crew" }, lanLobbies.instantiatedLobbyListings.Select(l => l.lobbyName));
        // The vessel column drops the "_Interior" suffix, so "Perle_Interior" is listed as
        // "Perle".
        Assert.Equal("Perle", lanLobbies.instantiatedLobbyListings[0].lobbySubText.text);
        // A full game's listing is not interactable, so selecting it leaves nothing to join.
        // Joining the open game copies its address and vessel scene into the network statics.
        lanLobbies.instantiatedLobbyListings[1].OnSelected();
        menu.JoinButton();
        Assert.Equal("Select a game to join first", TechLogCanvasBehavior.displayString);
        Assert.False(lanLobbies.instantiatedLobbyListings[1].GetComponent<Button>().interactable);

        lanLobbies.instantiatedLobbyListings[0].OnSelected();
        menu.JoinButton();
        Assert.Equal("192.168.1.20", NetworkManagerBehavior.hostPrivateIP);
        Assert.Equal("Perle_Interior", NetworkManagerBehavior.submarineScene);
        Assert.True(OnlineMenuBehavior.isBusy);
    }
}
