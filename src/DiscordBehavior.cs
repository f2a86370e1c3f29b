/*
 * Keeps one Discord rich presence client alive across scenes, processes its events each frame, and
 * turns a Discord join request into joining a Steam lobby. The presence details (party, images,
 * start time) live in static fields that UpdateState reads, and ResetDiscord returns them to an
 * "In Menus" presence. A join secret carries an encrypted lobby id and an optional encrypted
 * password, sent as one string with '|' in place of the newline between them. Join decrypts both
 * parts and either joins through the lobby manager at once or loads the OnlineMenu scene first and
 * waits for it.
 */
using System;
using System.Collections;
using DiscordRPC;
using DiscordRPC.Message;
using Elronex.Cryptography;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class DiscordBehavior : MonoBehaviour
{
    private static readonly string applicationId = Environment.GetEnvironmentVariable("DISCORD_APPLICATION_ID") ?? "0";
    public const string defaultLargeImage = "wntgdlargeimage";

    public static DiscordBehavior singleton;
    private static DiscordRpcClient client;

    public static string hostingSecret = string.Empty;
    public static string joinPassword = string.Empty;
    public static bool hostingGame;
    public static string partyId = string.Empty;
    public static string smallImage = string.Empty;
    public static string smallImageText = string.Empty;
    public static string crevetteSmallImage = "crevettesmallimage";
    public static string perleSmallImage = "perlesmallimage";
    public static string requinSmallImage = "requinsmallimage";
    public static string espadonSmallImage = "espadonsmallimage";
    public static int startTimeStamp;
    public static bool attemptingToJoin;
    public static bool joining;

    void Awake()
    {
        // A later duplicate destroys itself, so only the first instance owns the shared client.
        if (singleton != null && singleton != this)
        {
            Destroy(gameObject);
            return;
        }

        singleton = this;
        DontDestroyOnLoad(gameObject);

        // The client is static and created only once, and Initialize runs only after the join
        // handler is attached.
        if (client == null)
        {
            client = new DiscordRpcClient(applicationId, -1, null, false);
            // A failure to register or subscribe is only logged; without a registered scheme,
            // UpdateState leaves the join secrets out of the presence.
            try
            {
                // Joining needs the URI scheme that Discord starts the game with, and the join event
                client.RegisterUriScheme(SteamUtils.GetAppID().ToString());
                client.Subscribe(EventType.Join);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Could not register Discord's join scheme: " + e.Message);
            }
            client.OnJoin += OnDiscordJoin;
            client.Initialize();
        }

        ResetDiscord();
    }

    void Update()
    {
        if (client != null)
        {
            // The client is built with automatic events off (its last constructor argument), so
            // queued events such as OnJoin fire only here, on the main thread.
            client.Invoke();
        }
    }

    void OnDestroy()
    {
        // Only the owning instance disposes the shared client, so destroying a duplicate leaves
        // the client running.
        if (singleton == this)
        {
            singleton = null;
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }
    }

    private void OnDiscordJoin(object sender, JoinMessage args)
    {
        Join(args.Secret);
    }

    public static void UpdateState(string state, string details, int partySize, int partyMax, string secret)
    {
        UpdateState(state, details, partySize, partyMax, secret, false, string.Empty, string.Empty, string.Empty);
    }

    public static void UpdateState(string state, string details, int partySize, int partyMax, string secret, bool instance, string matchSecret, string spectateSecret, string largeImage)
    {
        RichPresence presence = new RichPresence();
        presence.State = state;
        presence.Details = details;
        presence.Assets = new Assets();
        presence.Assets.LargeImageKey = string.IsNullOrEmpty(largeImage) ? defaultLargeImage : largeImage;
        if (!string.IsNullOrEmpty(smallImage))
        {
            presence.Assets.SmallImageKey = smallImage;
            presence.Assets.SmallImageText = smallImageText;
        }

        // A start time of 0 means no elapsed-time display; a positive value is read as Unix
        // seconds.
        if (startTimeStamp > 0)
        {
            presence.Timestamps = new Timestamps(DateTimeOffset.FromUnixTimeSeconds(startTimeStamp).UtcDateTime);
        }

        // Party size and max are sent only when partyId is set, so the empty id that ResetDiscord
        // sets drops the party.
        if (!string.IsNullOrEmpty(partyId))
        {
            presence.Party = new Party();
            presence.Party.ID = partyId;
            presence.Party.Size = partySize;
            presence.Party.Max = partyMax;
        }

        if (client != null && client.HasRegisteredUriScheme && (!string.IsNullOrEmpty(secret) || !string.IsNullOrEmpty(spectateSecret)))
        {
            presence.Secrets = new Secrets();
            if (!string.IsNullOrEmpty(secret))
            {
                // Newlines become '|' here and are restored in Join, so an id and a password
                // joined by a newline travel as one secret.
                presence.Secrets.JoinSecret = secret.Replace("\n", "|");
            }
            if (!string.IsNullOrEmpty(spectateSecret))
            {
                presence.Secrets.SpectateSecret = spectateSecret;
            }
        }

        if (client != null && !client.IsDisposed)
        {
            try
            {
                client.SetPresence(presence);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Could not update Discord presence: " + e.Message);
            }
        }
    }

    public static void ResetDiscord()
    {
        hostingSecret = string.Empty;
        joinPassword = string.Empty;
        hostingGame = false;
        partyId = string.Empty;
        smallImage = string.Empty;
        smallImageText = string.Empty;
        startTimeStamp = 0;
        UpdateState("In Menus", string.Empty, 0, 0, string.Empty);
    }

    public void Join(string secret)
    {
        if (string.IsNullOrEmpty(secret))
        {
            Debug.LogError("Secret was empty when running DiscordBehavior.Join()");
            return;
        }

        // For example, "A|B" splits into A, the encrypted lobby id, and B, the encrypted password;
        // with no separator the password is empty.
        string[] splits = secret.Replace("|", "\n").Split('\n');
        string id = Cryptography.DecryptRijndael(splits[0]);
        joinPassword = splits.Length > 1 ? Cryptography.DecryptRijndael(splits[1]) : string.Empty;

        ulong steamId;
        // DecryptRijndael returns an empty string on failure, so this parse fails and the join
        // stops.
        if (!ulong.TryParse(id, out steamId))
        {
            Debug.LogError("Could not read lobby id when running DiscordBehavior.Join()");
            return;
        }

        attemptingToJoin = true;
        joining = true;
        CSteamID lobbyId = new CSteamID(steamId);

        if (TeldavikSteamLobbyAttempt.singleton != null)
        {
            JoinLobby(lobbyId);
        }
        else
        {
            if (NetworkServer.active)
            {
                NetworkManager.singleton.StopHost();
            }

            NetworkManagerBehavior.LANGame = false;
            NetworkManagerBehavior.isLANHost = false;
            NetworkManagerBehavior.onlineGame = true;
            TeldavikSteamLobbyAttempt.lobbyName = null;
            // The coroutine runs on this object, which persists across loads, so it keeps waiting
            // through the scene change.
            StartCoroutine(JoinAfterOnlineMenuLoads(lobbyId));
            SceneManager.LoadScene("OnlineMenu", LoadSceneMode.Single);
        }
    }

    IEnumerator JoinAfterOnlineMenuLoads(CSteamID lobbyId)
    {
        // Waits until the OnlineMenu scene is active and the lobby manager singleton exists.
        while (SceneManager.GetActiveScene().name != "OnlineMenu" || TeldavikSteamLobbyAttempt.singleton == null)
        {
            yield return null;
        }

        // Let the lobby manager run its Start first
        yield return null;

        JoinLobby(lobbyId);
    }

    private void JoinLobby(CSteamID lobbyId)
    {
        TeldavikSteamLobbyAttempt.selectedLobbySteamID = lobbyId;
        TeldavikSteamLobbyAttempt.selectedLobbyPassword = joinPassword;
        // The plain password is also stored in plainTextLobbyPassForCheck on
        // NetworkManagerBehavior.
        NetworkManagerBehavior.plainTextLobbyPassForCheck = joinPassword;
        TeldavikSteamLobbyAttempt.singleton.JoinSelectedSteamLobby();
    }
}
