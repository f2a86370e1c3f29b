/*
 * Runs the Steam matchmaking side of a session. The host creates a public four-slot lobby, joins
 * it, and keeps writing its connection details, player count, password hash, version and scene
 * names into lobby data. Clients list lobbies, join one and copy those fields into
 * NetworkManagerBehavior statics until they can connect. Steam results arrive through the
 * CallResult and Callback objects built in OnEnable, which must exist before Start or
 * JoinSelectedSteamLobby issue requests. Two timed loops, ReadWriteLobbyData and
 * KeepSteamLobbyAlive, run beside the callbacks and stop once StartLoadoutCleanup sets its flags,
 * while game-end events and menu scene loads tear the object down and reset its static state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Net;
using Steamworks;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Elronex.Cryptography;

public partial class TeldavikSteamLobbyAttempt : MonoBehaviour
{
	/// <summary>
	/// Claimed by the first instance in Awake, then cleared in OnDisable and before the object
	/// destroys itself on a menu scene, so a later instance can take over.
	/// </summary>
	public static TeldavikSteamLobbyAttempt singleton = null;

	[SerializeField] public bool showGUI = true;

	/// <summary>
	/// Rebuilt from scratch on every lobby list result; each entry's GameObject is destroyed before
	/// the list is cleared.
	/// </summary>
	public List<LobbyListingBehavior> instantiatedLobbyListings;
	public GameObject lobbyListingPrefab;
	public GameObject lobbyListingParent;
	/// <summary>
	/// Holds the names of the listings actually shown, in the same order as
	/// instantiatedLobbyListings.
	/// </summary>
	private List<string> gameNames = new List<string>();
	/// <summary>
	/// Holds every lobby Steam returned, including those filtered out, so its index matches the
	/// Steam result index used in LobbyMatchList.
	/// </summary>
	private List<CSteamID> availableLobbies = new List<CSteamID>();

	/// <summary>
	/// Plain-text password that the host hashes with GetHashSha256 before writing it as
	/// "HostPassword"; ResetAllStatics puts this default back, and while it holds, the published
	/// hash is that of "Nil".
	/// </summary>
	public static string lobbyPassword = "Nil";
	private SHA256 lobbyPasswordHostVersionHash = SHA256.Create();

	// The first lobby owner seen. If the owner changes later, the host has left
	CSteamID clientVersionOfHostSteamID = CSteamID.Nil;

	// Every client keeps the list of members currently in the lobby
	List<CSteamID> currentLobbyMembers = new List<CSteamID>();

	[SerializeField]
	public int offsetX; // pixel to move the gui sideways
	[SerializeField]
	public int offsetY;

	protected int maxTriesToCreateLobby = 6;
	/// <summary>
	/// Seconds SteamLobbyDataTimeout waits before giving up; Start replaces it with 90 when this
	/// instance creates a lobby and with 20 when it only joins one.
	/// </summary>
	private float lobbyDataTimeout = 15.0f;
	private bool m_showServer;

	/// <summary>
	/// Makes OnMatchDataReady fire at most once for this instance. Once it is set, the timeout no
	/// longer backs the player out, and neither does the full-lobby check in LobbyDataUpdate.
	/// </summary>
	private bool hasFiredOnMatchDataready = false;
	/// <summary>
	/// Gates the one-time setup in LobbyEnter, which shows the status text and starts
	/// ReadWriteLobbyData; LeaveSteamLobby and ResetAllStatics set it back to true.
	/// </summary>
	private bool firstTimeJoining = true;

	// Last values read from the Steam lobby data
	public string currentScene = string.Empty;
	public string submarineScene = string.Empty;
	public string hostEndpointIP = "0";
	/// <summary>
	/// Compared against "True", the string bool.ToString produces for the host's connection state
	/// written as "HostLoadedGame".
	/// </summary>
	public string hostLoadedGameScene = "false";
	public string customGame = "false";
	public string awakenedMode = "False";
	public SHA256 currentLobbyPassHash = SHA256.Create();

	/// <summary>
	/// Callbacks receive every broadcast of their type, while the CallResult fields below deliver
	/// only the result of the handle last passed to Set.
	/// </summary>
	protected Callback<LobbyDataUpdate_t> m_LobbyDataUpdate;
	protected Callback<LobbyChatUpdate_t> m_LobbyChatUpdate;

	protected CallResult<LobbyCreated_t> m_LobbyCreated;
	protected CallResult<LobbyMatchList_t> m_LobbyMatchList;
	protected CallResult<LobbyEnter_t> m_LobbyEnter;

	private uint numberOfLobbies;

	static public string selectedLobbyName;
	static public CSteamID selectedLobbySteamID;
	static public string selectedLobbyPassword;

	static public string lobbyName;
	private CSteamID mySteamID;
	private CSteamID hostSteamID;
	/// <summary>
	/// Zero means this instance has not created a lobby; LeaveSteamLobby sets it back to zero after
	/// leaving.
	/// </summary>
	static public ulong lobbyID; // lobby created by us
	private CSteamID lobbyJoined; // given to us by pCallback.m_ulSteamIDLobby in LobbyEnter
	/// <summary>
	/// Read from Steam in LobbyEnter; comparing it with mySteamID decides host versus client
	/// behaviour throughout the class.
	/// </summary>
	private CSteamID lobbyOwner = CSteamID.Nil;

	private bool requestedCreateLobby = false;
	private bool setAllLobbyData = false; // Once true, the lobby data loop stops writing and reading
	private bool isGettingLobbyName;
	private bool justReceivedLobbyData = false;   // Set whenever a lobby data update arrives
	/// <summary>
	/// Set by StartLoadoutCleanup to end KeepSteamLobbyAlive and make the callbacks skip Steam
	/// data; JoinSelectedSteamLobby and LobbyDataUpdate set it back to false when they run.
	/// </summary>
	private bool stopListeningForSteamData = false;

	/// <summary>
	/// Validator passed to ChooseWriteData; returning false makes it write "Nil" instead of the
	/// desired value.
	/// </summary>
	public delegate bool CheckValue(string input);

	/// <summary>
	/// Raised with true when the lobby owner has every field in place, and with false when a client
	/// may connect to the host.
	/// </summary>
	public delegate void SteamLobbyEvents(bool isHost);
	public static event SteamLobbyEvents OnMatchDataReady;

	Regex anyExpression = new Regex(".*");
	Regex IPv4Expression = new Regex(@"[0-9]*\.[0-9]*\.[0-9]*\.[0-9]*");
	Regex IPv6Expression = new Regex("[a-zA-Z0-9:]+");

	/// <summary>
	/// Validator for fields whose value needs no check.
	/// </summary>
	public bool AlwaysTrue(string input)
	{
		return true;
	}

	/// <summary>
	/// Validator for the HostIP field. It receives the encrypted form, so it decrypts first and
	/// then tests whether the text parses as an IPv4 or IPv6 address.
	/// </summary>
	public bool CheckIPEncrypted(string input)
	{
		string decryptedInput = Cryptography.Decrypt(input);

		IPAddress apparentIP;

		if (IPAddress.TryParse(decryptedInput, out apparentIP))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same address test as CheckIPEncrypted, without the decryption step.
	/// </summary>
	public bool CheckIP(string input)
	{
		string apparentInput = input;

		IPAddress apparentIP;

		if (IPAddress.TryParse(apparentInput, out apparentIP))
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Keeps a single instance: a second one destroys its whole GameObject. Because singleton then
    /// points elsewhere, that duplicate's OnDisable leaves the statics and subscriptions alone.
    /// </summary>
    void Awake()
    {
        if (singleton != null)
        {
            if (singleton != this)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            singleton = this;
        }
    }

	/// <summary>
	/// Unity calls OnEnable before Start, so when Steam is initialized the CallResult objects used
	/// by AttemptToCreateLobby and FetchListOfLobbies already exist here.
	/// </summary>
	void Start()
    {
		// Keep this object alive across scene loads
		DontDestroyOnLoad(this.gameObject);

		// A non-null lobbyName selects the hosting path: create a lobby and allow 90 seconds for
		// its data. Otherwise this instance only lists and joins lobbies.
		if (TeldavikSteamLobbyAttempt.lobbyName != null)
		{
			lobbyDataTimeout = 90f;
			AttemptToCreateLobby();
		}
		else
        {
			lobbyDataTimeout = 20f;
        }

		// Initialize these when component is created
		instantiatedLobbyListings = new List<LobbyListingBehavior>();
		// Creation started above finishes later through callbacks, so clearing these IDs here does
		// not lose the new lobby.
		lobbyJoined = CSteamID.Nil;
		lobbyOwner = CSteamID.Nil;
		selectedLobbySteamID = CSteamID.Nil;

		// Each subscription here is removed in OnDisable; adding a handler without its matching
		// removal there would leave the static events pointing at a destroyed object.
		NetworkManagerBehavior.OnGameEndEarly += LeaveSteamLobby;
		NetworkManagerBehavior.OnGameEndEarly += StartLoadoutCleanup;
		NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
		NetworkManagerBehavior.OnGameEndLate += AllEventsNull;
		NetworkManagerBehavior.OnGameOver += HostWritePlayerCount;
		LobbyManagerBehavior.OnStartButtonPressedOverNetwork += HostKeepSteamLobbyAlive;
		SceneManager.sceneLoaded += DeleteSteamLobbyManagerOnPlaySceneLoaded;

		// Only list Steam lobbies when not playing over LAN
		if (SteamManager.Initialized && !NetworkManagerBehavior.isLANHost && !NetworkManagerBehavior.LANGame)
		{
			FetchListOfLobbies();
		}
	}

	/// <summary>
	/// Only the singleton, or an instance running after singleton was cleared, resets the statics
	/// and unsubscribes. The try turns any failure during teardown into a logged warning.
	/// </summary>
	void OnDisable()
    {
		try
        {
			if (singleton == this || singleton == null)
			{
				ResetAllStatics();

				NetworkManagerBehavior.OnGameEndEarly -= LeaveSteamLobby;
				NetworkManagerBehavior.OnGameEndEarly -= StartLoadoutCleanup;
				NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
				NetworkManagerBehavior.OnGameEndLate -= AllEventsNull;
				NetworkManagerBehavior.OnGameOver -= HostWritePlayerCount;
				LobbyManagerBehavior.OnStartButtonPressedOverNetwork -= HostKeepSteamLobbyAlive;
				SceneManager.sceneLoaded -= DeleteSteamLobbyManagerOnPlaySceneLoaded;

				singleton = null;
			}
		}
		catch (Exception)
        {
			Debug.LogWarning("Error when running OnDisable for TeldavikSteamLobbyAttempt.");
        }
	}

	/// <summary>
	/// Returning to "PlayMenu" or "CurtainsOnly" ends this object's life. It leaves the lobby and
	/// clears singleton, so OnDisable still takes its cleanup branch, then destroys itself. A fresh
	/// instance in a later scene can then claim singleton in Awake.
	/// </summary>
	void DeleteSteamLobbyManagerOnPlaySceneLoaded(Scene newScene, LoadSceneMode mode)
	{
		if (newScene.name == "PlayMenu" || newScene.name == "CurtainsOnly")
		{
			try
			{
				LeaveSteamLobby();

				if (this.gameObject != null)
				{
					if (singleton == this)
					{
						singleton = null;
					}

					Destroy(this.gameObject);
				}
				else
				{
					Debug.LogError("GameObject for TeldavikSteamLobbyAttempt was null when attempting to delete it in " + newScene.name);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Threw an exception deleting TeldavikSteamLobbyAttempt gameObject: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Restores the statics and per-join fields that would otherwise carry one session's lobby
	/// name, selection and scenes into the next.
	/// </summary>
	private void ResetAllStatics()
    {
		selectedLobbyName = null;
		selectedLobbySteamID = CSteamID.Nil;
		selectedLobbyPassword = string.Empty;
		lobbyName = null;
		lobbyPassword = "Nil";
		firstTimeJoining = true;
		currentScene = string.Empty;
		submarineScene = string.Empty;
	}

	/// <summary>
	/// Drops every OnMatchDataReady subscriber and releases the Steam callback objects, so no
	/// further Steam results reach this instance until OnEnable builds them again.
	/// </summary>
	public void AllEventsNull()
    {
		OnMatchDataReady = null;
		m_LobbyCreated = null;
		m_LobbyMatchList = null;
		m_LobbyEnter = null;
		m_LobbyDataUpdate = null;
		m_LobbyChatUpdate = null;

		Debug.Log("AllEventsNull ran on TeldavikSteamLobbyAttempt");
	}

	/// <summary>
	/// Called from LobbyEnter only on the first entry of a join, so one loop runs per join.
	/// </summary>
	void StartReadWriteLobbyData()
	{
		StartCoroutine(ReadWriteLobbyData());
	}

	/// <summary>
	/// After an initial 2-second delay this runs every 2.5 seconds for host and clients alike. Each
	/// pass rereads all lobby fields, decides whether OnMatchDataReady can fire, and for the owner
	/// writes at most one stale field. Only the client branch sets setAllLobbyData, so on the host
	/// the loop continues until StopAllCoroutines ends it.
	/// </summary>
	IEnumerator ReadWriteLobbyData()
	{
		// Pause before starting other code
		yield return new WaitForSeconds(2.0f);

		// Keep writing data to the Steam Lobby until the game has loaded in for the host and then for each client, which will
		// start the game for all
		while (!setAllLobbyData)
		{
			// Until LobbyEnter records a lobby, each pass only waits.
			if (lobbyJoined != CSteamID.Nil)
            {
				string apparentIP = String.Empty;
				string apparentPort = String.Empty;
				string apparentNumber = String.Empty;
				string apparentLobbyName = String.Empty;
				string apparentPassHash = String.Empty;
				string apparentHostLoadedGame = String.Empty;
				string apparentHostVersion = String.Empty;
				string apparentCustomGame = String.Empty;
				string apparentAwakenedMode = String.Empty;

				currentScene = SteamMatchmaking.GetLobbyData(lobbyJoined, "CurrentScene");
				submarineScene = SteamMatchmaking.GetLobbyData(lobbyJoined, "SubmarineScene");

				string rawEncryptedIP = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostIP");

				// An absent field stays empty instead of being decrypted, which keeps the owner's
				// readiness check below false.
				if (!String.IsNullOrEmpty(rawEncryptedIP))
                {
					apparentIP = Cryptography.Decrypt(rawEncryptedIP);
				}

				apparentPort = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostPort");
				apparentNumber = SteamMatchmaking.GetLobbyData(lobbyJoined, "NumberOfPlayers");
				apparentLobbyName = SteamMatchmaking.GetLobbyData(lobbyJoined, "LobbyName");
				apparentPassHash = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostPassword");

				apparentHostLoadedGame = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostLoadedGame");
				apparentHostVersion = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostVersion");
				apparentCustomGame = SteamMatchmaking.GetLobbyData(lobbyJoined, "CustomGame");
				apparentAwakenedMode = SteamMatchmaking.GetLobbyData(lobbyJoined, "AwakenedMode");

				// Nothing is decided until NetworkManagerBehavior knows a host endpoint IP and
				// port, which LobbyEnter and LobbyDataUpdate fill in from the lobby.
				if (!String.IsNullOrEmpty(NetworkManagerBehavior.hostEndpointIP) && !String.IsNullOrEmpty(NetworkManagerBehavior.hostEndpointPort))
				{
					if (lobbyOwner == mySteamID)
					{
						// The owner is ready only when all eleven fields read back non-empty. The
						// event then fires with true, and the loop keeps running so later changes
						// are still written.
						if (!(String.IsNullOrEmpty(apparentIP)
						|| String.IsNullOrEmpty(apparentPort)
						|| String.IsNullOrEmpty(apparentNumber)
						|| String.IsNullOrEmpty(apparentLobbyName)
						|| String.IsNullOrEmpty(apparentPassHash)
						|| String.IsNullOrEmpty(apparentHostLoadedGame)
						|| String.IsNullOrEmpty(apparentHostVersion)
						|| String.IsNullOrEmpty(currentScene)
						|| String.IsNullOrEmpty(submarineScene)
						|| String.IsNullOrEmpty(apparentCustomGame)
						|| String.IsNullOrEmpty(apparentAwakenedMode))
						&& !hasFiredOnMatchDataready)
						{
							// All lobby data is present, so the host can go ahead
							TechLogCanvasBehavior.SetDisplayString(String.Empty, 1);
							hasFiredOnMatchDataready = true;
							OnMatchDataReady(true);
						}
					}
					else if (hostLoadedGameScene == "True" && !hasFiredOnMatchDataready)
					{
						int numConnected = 0;

						// An unparseable count leaves 0 and lets the client proceed. A count of 5
						// or more, the value HostWritePlayerCount writes once the host's game is
						// over, sends the client to "PlayMenu" instead.
						Int32.TryParse(apparentNumber, out numConnected);

						if (numConnected < 5)
						{
							TechLogCanvasBehavior.SetDisplayString("Connecting to host...", 9999);

							// Setting setAllLobbyData ends this loop for the client once the event
							// has fired.
							setAllLobbyData = true;
							hasFiredOnMatchDataready = true;
							OnMatchDataReady(false);
						}
						else
                        {
							TechLogCanvasBehavior.SetDisplayString("Game is full", 180);

							NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
						}
					}
				}

				// Only the owner needs to supply initial information to Steam lobby data
				if (lobbyOwner == mySteamID)
				{
					// Built from the static ID of the lobby this instance created, which this
					// local shadows. The reads above use lobbyJoined, which is the same lobby once
					// the host has entered it.
					CSteamID lobbyID = new CSteamID(TeldavikSteamLobbyAttempt.lobbyID);

					NetworkManagerBehavior.currentScene = SceneManager.GetActiveScene().name;
					if (!String.IsNullOrEmpty(SubmarineInteriorLoaderBehavior.selectedSubmarineScene))
					{
						NetworkManagerBehavior.submarineScene = SubmarineInteriorLoaderBehavior.selectedSubmarineScene;
					}

					// The count is the larger of Steam's member count and the game's own player
					// list, so a player not yet in the Steam lobby still counts. For example, 2
					// Steam members and 3 crew members gives 3. Which list is used depends on
					// GameSessionOptions.staticPlayersReplaceBots.
					int numberOfPlayers = 1;

					if (GameSessionOptions.staticPlayersReplaceBots)
                    {
						numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.allPlayersInGame.Count);
					}
					else
                    {
						numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.crewMembers.Count);
					}

					// bool.ToString yields "True" or "False", the exact strings that clients and
					// the lobby list compare against.
					string hostLoadedGameString = NetworkManager.singleton.IsClientConnected().ToString();

					// Write only one field per pass
					if (!ChooseWriteData(lobbyID, apparentNumber, numberOfPlayers.ToString(), "NumberOfPlayers", AlwaysTrue))
					{
						if (!ChooseWriteData(lobbyID, apparentLobbyName, lobbyName, "LobbyName", AlwaysTrue))
						{
							if (!ChooseWriteData(lobbyID, apparentPassHash, GetHashSha256(lobbyPassword), "HostPassword", AlwaysTrue))
							{
								if (!ChooseWriteData(lobbyID, apparentHostLoadedGame, hostLoadedGameString, "HostLoadedGame", AlwaysTrue))
								{
									if (!ChooseWriteData(lobbyID, apparentHostVersion, GlobalStats.version, "HostVersion", AlwaysTrue))
									{
										if (!ChooseWriteData(lobbyID, currentScene, NetworkManagerBehavior.currentScene, "CurrentScene", AlwaysTrue))
										{
											if (!ChooseWriteData(lobbyID, submarineScene, NetworkManagerBehavior.submarineScene, "SubmarineScene", AlwaysTrue))
											{
												if (!ChooseWriteData(lobbyID, customGame, GameSessionOptions.customGameStatic.ToString(), "CustomGame", AlwaysTrue))
												{
													if (!ChooseWriteData(lobbyID, awakenedMode, GameSessionOptions.awakenedModeStatic.ToString(), "AwakenedMode", AlwaysTrue))
													{
														if (!ChooseWriteData(lobbyID, apparentPort, NetworkManagerBehavior.hostOwnedEndpointPort, "HostPort", AlwaysTrue))
														{
															// HostIP is compared only when the lobby already
															// holds one. Both sides are encrypted before the
															// comparison, and CheckIPEncrypted decrypts the new
															// value to confirm it is an address before it is
															// written.
															if (!String.IsNullOrEmpty(apparentIP) && !String.IsNullOrEmpty(NetworkManagerBehavior.hostOwnedEndpointIP))
															{
																ChooseWriteData(lobbyID, Cryptography.Encrypt(apparentIP), Cryptography.Encrypt(NetworkManagerBehavior.hostOwnedEndpointIP), "HostIP", CheckIPEncrypted);
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			yield return new WaitForSeconds(2.5f);
        }
	}

	/// <summary>
	/// Writes one lobby field only when its current value differs from the desired one, returning
	/// true when it wrote so that callers can stop after a single write. A desired value that is
	/// null or empty, or one the validator rejects, is written as "Nil"; for the empty case this
	/// applies only when the field isn't already "Nil". Any exception returns false and writes
	/// nothing. Example: current "2" and desired "3" writes "3" and returns true, while current "3"
	/// returns false.
	/// </summary>
	private bool ChooseWriteData(CSteamID steamLobbyId, string current, string shouldBe, string name, CheckValue cv)
	{
		try
		{
			// Comparing against the static lobbyName exempts that value from stripping, so a lobby
			// name keeps its spaces while every other value loses them.
			if (shouldBe != TeldavikSteamLobbyAttempt.lobbyName)
			{
				shouldBe = shouldBe.Replace(" ", string.Empty);
				shouldBe = shouldBe.Trim();
			}

			if (current != shouldBe)
			{
				if ((String.IsNullOrEmpty(shouldBe) && current != "Nil") || !cv(shouldBe))
				{
					shouldBe = "Nil";
				}

				Debug.LogWarning("Rewriting data with name: " + name +
						" to: " + shouldBe);

				SteamMatchmaking.SetLobbyData(steamLobbyId, name, shouldBe);
				return true;
			}

			return false;
		}
		catch (Exception e)
		{
			return false;
		}
	}


	// When joining a lobby, we need a timeout to stop waiting and back out if the Steam lobby hasn't fetched all the data from the host.
	IEnumerator SteamLobbyDataTimeout()
    {
		// Started by both AttemptToCreateLobby and JoinSelectedSteamLobby. After lobbyDataTimeout
		// seconds it ends the game unless OnMatchDataReady has fired, choosing the message from
		// the local and host state.
		yield return new WaitForSeconds(lobbyDataTimeout);

		// If the entire thing timed out and the host might not have started the game already on their side
		if (!hasFiredOnMatchDataready)
        {
			// In "CurtainsOnly" the timeout neither shows a message nor ends the game.
			if (SceneManager.GetActiveScene().name != "CurtainsOnly")
            {
				// With isLANHost set, the failure is reported as one of writing lobby data;
				// otherwise the message depends on the host's "HostLoadedGame" field.
				if (NetworkManagerBehavior.isLANHost)
                {
					TechLogCanvasBehavior.SetDisplayString("Failed to write Steam lobby data", 120);
                }
				else if (SteamMatchmaking.GetLobbyData(lobbyJoined, "HostLoadedGame") == "false")
				{
					TechLogCanvasBehavior.SetDisplayString("Host took too long to load game", 120);
                }
				else
                {
					TechLogCanvasBehavior.SetDisplayString("Failed to get host data from Steam lobby", 120);
				}

				NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
			}
        }
	}

	/// <summary>
	/// Starts hosting through NetworkManagerBehavior, then asks Steam for a public lobby with 4
	/// slots; LobbyCreated receives the result through m_LobbyCreated. requestedCreateLobby stops a
	/// second call from issuing another request, and nothing in this class clears it.
	/// </summary>
	void AttemptToCreateLobby()
	{
		if (SteamManager.Initialized)
		{
			if (!requestedCreateLobby)
			{
				NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().StartHostFromSteamLobby();

				TechLogCanvasBehavior.SetDisplayString("Creating Steam lobby...", 9999);
				Debug.Log("Attempting to create steam lobby");
				requestedCreateLobby = true;
				SteamAPICall_t handle = SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, 4);
				m_LobbyCreated.Set(handle);

				// Give lobbyDataTimeout seconds to fetch the lobby data we need to determine if we back out or not
				StartCoroutine(SteamLobbyDataTimeout());
			}
		}
		else
        {
			Debug.LogError("Steam not initialized");

			TechLogCanvasBehavior.SetDisplayString("Failed to create lobby", 120);
			NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
		}
	}

	/// <summary>
	/// Builds the Steam callback objects each time the component is enabled and records the local
	/// Steam ID used in every host check. If Steam isn't initialized, these objects stay null.
	/// </summary>
	private void OnEnable()
	{
		if (SteamManager.Initialized)
		{
			m_LobbyCreated = CallResult<LobbyCreated_t>.Create(LobbyCreated);
			m_LobbyMatchList = CallResult<LobbyMatchList_t>.Create(LobbyMatchList);
			m_LobbyEnter = CallResult<LobbyEnter_t>.Create(LobbyEnter);
			m_LobbyDataUpdate = Callback<LobbyDataUpdate_t>.Create(LobbyDataUpdate);
			m_LobbyChatUpdate = Callback<LobbyChatUpdate_t>.Create(LobbyChatUpdate);

			mySteamID = SteamUser.GetSteamID();

			Debug.Log("TeldavikSteamLobbyAttempt 'OnEnable' was called.");
		}
	}

	/// <summary>
	/// Steam raises this when members join or leave. The member list is rebuilt from scratch. When
	/// this player is the host, it also rewrites "NumberOfPlayers" at once instead of waiting for
	/// the data loop, and it updates NetworkManagerBehavior.numSteamPlayers.
	/// </summary>
	private void LobbyChatUpdate(LobbyChatUpdate_t pCallback)
	{
		try
		{
			if (!stopListeningForSteamData && !NetworkManagerBehavior.gameOverFired)
			{
				currentLobbyMembers.Clear();
				int numLobbyMembers = SteamMatchmaking.GetNumLobbyMembers(lobbyJoined);

				Debug.Log("LobbyChatUpdate() called. Contains " + numLobbyMembers + " members");

				// Here the host is taken to be the member at index 0, rather than the result of
				// GetLobbyOwner.
				hostSteamID = SteamMatchmaking.GetLobbyMemberByIndex(lobbyJoined, 0);

				// Host writes the current player count into the lobby
				if (hostSteamID == mySteamID)
				{
					CSteamID lobbyID = new CSteamID(TeldavikSteamLobbyAttempt.lobbyID);

					int numberOfPlayers = 1;

					if (GameSessionOptions.staticPlayersReplaceBots)
					{
						numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.allPlayersInGame.Count);
					}
					else
					{
						numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.crewMembers.Count);
					}

					SteamMatchmaking.SetLobbyData(lobbyID, "NumberOfPlayers", numberOfPlayers.ToString());
					Debug.Log("Writing 'NumberOfPlayers' to " + numberOfPlayers);
					// Read from the created lobby's ID, which on the host is the same lobby as
					// lobbyJoined.
					NetworkManagerBehavior.numSteamPlayers = SteamMatchmaking.GetNumLobbyMembers(lobbyID);
				}

				if (numLobbyMembers > 0)
				{
					for (int i = 0; i < numLobbyMembers; i++)
					{
						CSteamID currentMemberInLobby = SteamMatchmaking.GetLobbyMemberByIndex(lobbyJoined, i);

						currentLobbyMembers.Add(currentMemberInLobby);
					}
				}
				else
                {
					Debug.Log("Lobby " + lobbyJoined.m_SteamID.ToString() + "currently contains no members");
				}
			}
			else
            {
				Debug.Log("LobbyChatUpdate: Not listening for steam lobby data");
			}
		}
		catch (Exception e)
        {
			Debug.LogError("Caught an exception when running the entire LobbyChatUpdate function.");
        }
	}

	/// <summary>
	/// On success it records the new lobby's ID in the static lobbyID and joins that lobby, so the
	/// host's setup continues in LobbyEnter through m_LobbyEnter. On I/O failure it ends the game
	/// back to "PlayMenu".
	/// </summary>
	private void LobbyCreated(LobbyCreated_t pCallback, bool bIOFailure)
	{
		try
		{
			if (!bIOFailure)
			{
				Debug.Log("Lobby Created!!!!");

				// Set our 'lobbyID' to the one created by the pCallback when it was created
				lobbyID = pCallback.m_ulSteamIDLobby;
				CSteamID _lobbyID = new CSteamID(lobbyID);

				SteamAPICall_t handle = SteamMatchmaking.JoinLobby(_lobbyID);
				m_LobbyEnter.Set(handle);

				Debug.Log("Attempting to join match " + _lobbyID);
			}
			else
			{
				Debug.LogError("Failed to create Steam lobby.");

				TechLogCanvasBehavior.SetDisplayString("Failed to Create Steam lobby", 120);

				NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
			}
		}
		catch (Exception e)
        {
			Debug.LogError("Threw an exception when running entirety of LobbyCreated in TeldavikSteamLobbyAttempt");
        }
	}

	/// <summary>
	/// Steam calls this whenever lobby data changes. It first backs everyone out if the owner
	/// changed. It then mirrors the fields into NetworkManagerBehavior statics and the class
	/// fields, and backs a client out when the lobby is full or the version differs. On the owner
	/// it triggers HostWriteNextLobbyDataPiece. Each host write raises another update, so the host
	/// works through its stale fields one per update until all of them match.
	/// </summary>
	private void LobbyDataUpdate(LobbyDataUpdate_t pCallback)
	{
		stopListeningForSteamData = false;

		try
		{
			if (!stopListeningForSteamData)
			{
				Debug.Log("Lobby data updated.");

				// Mark that new lobby data has arrived
				justReceivedLobbyData = true;

				// Runs before the reads, so a departed host ends the session before any of the new
				// owner's data is applied.
				if (LobbyOwnerChanged())
				{
					// If a host leaves a game, the remaining clients will all back out to the main menu
					TechLogCanvasBehavior.SetDisplayString("Host has left the game", 180);

					Debug.LogError("Host has left the game according to TeldavikSteamLobbyAttempt.LobbyOwnerHasChanged(). Leaving game now.");
					NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
					return;
				}

				currentScene = SteamMatchmaking.GetLobbyData(lobbyJoined, "CurrentScene");
				submarineScene = SteamMatchmaking.GetLobbyData(lobbyJoined, "SubmarineScene");

				string encryptedHostIP = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostIP");

				string apparentIP = encryptedHostIP;

				if (!String.IsNullOrEmpty(apparentIP))
				{
					apparentIP = Cryptography.Decrypt(SteamMatchmaking.GetLobbyData(lobbyJoined, "HostIP"));
				}

				string apparentPort = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostPort");

				string apparentNumber = SteamMatchmaking.GetLobbyData(lobbyJoined, "NumberOfPlayers");
				string apparentLobbyName = SteamMatchmaking.GetLobbyData(lobbyJoined, "LobbyName");

				string encryptedPassHash = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostPassword");

				string apparentPassHash = encryptedPassHash;

				if (!String.IsNullOrEmpty(apparentPassHash))
				{
					apparentPassHash = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostPassword");
				}

				string apparentHostLoadedGame = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostLoadedGame");
				string apparentHostVersion = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostVersion");
				string apparentCustomGame = SteamMatchmaking.GetLobbyData(lobbyJoined, "CustomGame");
				string apparentAwakenedMode = SteamMatchmaking.GetLobbyData(lobbyJoined, "AwakenedMode");


				if (!NetworkManagerBehavior.loadedMainGameScene)
                {
					if (!String.IsNullOrEmpty(apparentIP))
                    {
						Debug.Log("HostIP currently reads as: " + ObfuscateIP(apparentIP));
					}
					Debug.Log("HostPort currently reads as: " + apparentPort);
					Debug.Log("LobbyName currently reads as: " + apparentLobbyName);
					Debug.Log("HostLoadedGame currently reads as: " + apparentHostLoadedGame);
					Debug.Log("HostVersion currently reads as: " + apparentHostVersion);
					Debug.Log("CurrentScene currently reads as: " + currentScene);
					Debug.Log("SubmarineScene curently reads as: " + submarineScene);
					Debug.Log("CustomGame currently reads as: " + apparentCustomGame);
					Debug.Log("AwakenedMode currently reads as: " + apparentAwakenedMode);
					Debug.Log("Host pass hash currently reads as: " + (String.IsNullOrEmpty(apparentPassHash) ? "empty" : "set"));
				}
				else
                {
					// Once the game is loaded, only the player count is of interest here
					Debug.Log("Steam lobby data: NumberOfPlayers = " + apparentNumber);
				}

				// An empty address leaves the previous NetworkManagerBehavior.hostEndpointIP in
				// place.
				if (!String.IsNullOrEmpty(apparentIP))
				{
					NetworkManagerBehavior.hostEndpointIP = apparentIP;
				}
				else
                {
					Debug.LogWarning("hostEndpointIP is null or empty.");
                }

				// In the edge case where the user creates a Steam Lobby (writes Nil to Port earlier), does not end up actually hosting a game, then get back to joining
				// the same Steam Lobby, we need to allow them to get the correct Port from themselves. Even though it's supposed to be blank at the time.
				if (!String.IsNullOrEmpty(apparentPort))
                {
					NetworkManagerBehavior.hostEndpointPort = apparentPort;

					if (lobbyOwner == mySteamID && apparentPort == "Nil")
					{
						NetworkManagerBehavior.hostEndpointPort = apparentPort;
						Debug.Log("Setting NetManager hostEndpointPort to " + apparentPort);
					}
				}

				if (!String.IsNullOrEmpty(currentScene))
                {
					// Only clients copy scenes from the lobby; the owner's own
					// NetworkManagerBehavior values are the source of what gets written.
					if (lobbyOwner != mySteamID)
                    {
						NetworkManagerBehavior.currentScene = currentScene;
						Debug.Log("Setting NetManager currentScene to currentScene " + currentScene);
					}
				}
				else
                {
					Debug.LogWarning("Current Scene is null or empty.");
				}

				if (!String.IsNullOrEmpty(submarineScene))
                {
					if (lobbyOwner != mySteamID)
                    {
						NetworkManagerBehavior.submarineScene = submarineScene;
						Debug.Log("Setting NetManager submarineScene to submarineScene " + submarineScene);
					}
				}
				else
                {
					Debug.LogWarning("Submarine Scene is null or empty.");
				}

				// The threshold is 5 because HostWritePlayerCount writes 5 once the host's game is
				// over. The check is skipped for a LAN host and once OnMatchDataReady has fired.
				if (!String.IsNullOrEmpty(apparentNumber) && !hasFiredOnMatchDataready && !NetworkManagerBehavior.isLANHost)
				{
					int numConnected = 0;

					bool validNumber = Int32.TryParse(apparentNumber, out numConnected);

					if (validNumber && numConnected >= 5)
					{
						TechLogCanvasBehavior.SetDisplayString("Game is full", 180);

						NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
					}
				}

				// The version string must equal GlobalStats.version exactly. An empty field is
				// ignored, so a host that hasn't written it yet isn't rejected.
				if (!String.IsNullOrEmpty(apparentHostVersion) && !NetworkManagerBehavior.isLANHost)
				{
					if (!apparentHostVersion.Equals(GlobalStats.version))
					{
						Debug.LogError("TeldavikSteamLobbyAttempt is trying to join game with incompatible version! Backing out now!");

						TechLogCanvasBehavior.SetDisplayString("Host is running a different version of We Need To Go Deeper", 120);

						NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
					}
				}

				customGame = apparentCustomGame;
				awakenedMode = apparentAwakenedMode;
				hostLoadedGameScene = apparentHostLoadedGame;

				// Keep the last known lobby name when the field is empty
				if (!String.IsNullOrEmpty(apparentLobbyName))
				{
					NetworkManagerBehavior.hostLobbyName = apparentLobbyName;
				}

				// HostWriteNextLobbyDataPiece compares against these mirrored values,
				// hostLobbyPassword and hostLobbyName, to decide whether the lobby's copy is
				// stale.
				NetworkManagerBehavior.hostLobbyPassword = apparentPassHash;

				// Once setAllLobbyData is set, updates neither trigger host writes nor show the
				// client's waiting message.
				if (!setAllLobbyData)
				{
					if (lobbyOwner == mySteamID)
					{
						HostWriteNextLobbyDataPiece();
					}
					else if (!NetworkClient.active)
                    {
						TechLogCanvasBehavior.SetDisplayString("Getting host data from Steam lobby...", 9999);
					}
				}

			}
			else
            {
				Debug.Log("LobbyDataUpdate: not listening for steam data");
			}
		}
		catch (Exception e)
        {
			Debug.LogError("Caught exception when running entirety of LobbyDataUpdate in TeldavikSteamLobbyAttempt: " + e.Message);
        }
	}

	// Remembers the first owner seen and reports when the current owner differs from it. This is how we detect that the host has left the lobby
	private bool LobbyOwnerChanged()
	{
		try
        {
			CSteamID newOwnerSteamID = SteamMatchmaking.GetLobbyOwner(lobbyJoined);

			if (clientVersionOfHostSteamID == CSteamID.Nil)
            {
				clientVersionOfHostSteamID = newOwnerSteamID;
            }

			if (newOwnerSteamID != clientVersionOfHostSteamID)
			{
				return true;
			}
		}
		catch (Exception e)
        {
			Debug.LogError("threw exception: " + e.Message + " when running TeldavikSteamLobbyAttempt.LobbyOnwerChanged()");
        }

		return false;
    }

	/// <summary>
	/// Writes the first stale field in a fixed order: player count, version, password hash, name,
	/// address, current scene, then submarine scene. It returns after that one write, and the data
	/// update it triggers calls this again for the next field. Only when all of those match does it
	/// reach the last three fields, which are written together without returning.
	/// </summary>
	private void HostWriteNextLobbyDataPiece()
	{
		try
		{
			if (!stopListeningForSteamData)
			{
				if (!hasFiredOnMatchDataready)
                {
					if (TechLogCanvasBehavior.singleton != null)
                    {
						TechLogCanvasBehavior.SetDisplayString("Writing host data to Steam lobby...", 800);
                    }
				}

				Debug.Log("Running HostWriteNextLobbyDataPiece");

				CSteamID lobbyID = new CSteamID(TeldavikSteamLobbyAttempt.lobbyID);

				string hostIP = NetworkManagerBehavior.hostOwnedEndpointIP;

				// Repair host data that is missing or can't be parsed before it goes into the lobby
				if (String.IsNullOrEmpty(hostIP))
                {
					hostIP = "Nil";
                }

				IPAddress apparentIP;

				if (!IPAddress.TryParse(hostIP, out apparentIP))
                {
					hostIP = "Nil";
					NetworkManagerBehavior.hostEndpointIP = "Nil";
					Debug.LogWarning("Couldn't parse NetworkManager.hostEndpointIP before writing steam data. Chaning to Nil");
                }

				int numberOfPlayers = 1;

				if (GameSessionOptions.staticPlayersReplaceBots)
				{
					numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.allPlayersInGame.Count);
				}
				else
				{
					numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.crewMembers.Count);
				}

				string numberOfPlayersString = numberOfPlayers.ToString();

				// Only the host writes into the lobby, one field per update
				if (SteamMatchmaking.GetLobbyData(lobbyJoined, "NumberOfPlayers") != numberOfPlayersString)
                {
					SteamMatchmaking.SetLobbyData(lobbyID, "NumberOfPlayers", numberOfPlayers.ToString());
					Debug.Log("Writing 'NumberOfPlayers' to " + numberOfPlayers);
					return;
				}

				if (SteamMatchmaking.GetLobbyData(lobbyJoined, "HostVersion") != GlobalStats.version)
				{
					SteamMatchmaking.SetLobbyData(lobbyID, "HostVersion", GlobalStats.version);
					Debug.Log("Writing 'HostVersion' to " + GlobalStats.version);
					return;
				}

				string hashedCurrentPassword = GetHashSha256(TeldavikSteamLobbyAttempt.lobbyPassword);

				// hostLobbyPassword is the hash last mirrored from the lobby by LobbyDataUpdate,
				// so the hash is written again only after a password change or before the first
				// write arrives.
				if (NetworkManagerBehavior.hostLobbyPassword != hashedCurrentPassword)  // Only write a new hash when it doesn't exist or is out of date
				{
					SteamMatchmaking.SetLobbyData(lobbyID, "HostPassword", hashedCurrentPassword);
					Debug.Log("Writing 'HostPassword' field");
					return;
				}

                if (NetworkManagerBehavior.hostLobbyName != lobbyName)
                {
                    string saveLobbyName = lobbyName;

					SteamMatchmaking.SetLobbyData(lobbyID, "LobbyName", saveLobbyName);
					Debug.Log("Writing 'LobbyName' field to " + saveLobbyName);
					return;
				}

				// hostEndpointIP holds the decrypted lobby value mirrored in LobbyDataUpdate; the
				// address itself is written encrypted.
				if (NetworkManagerBehavior.hostEndpointIP != hostIP && !String.IsNullOrEmpty(hostIP))
                {
					SteamMatchmaking.SetLobbyData(lobbyID, "HostIP", Cryptography.Encrypt(hostIP));
					Debug.Log("Writing 'HostIP' field to " + hostIP);
					return;
				}

				// The comparison is between the host's scene value and the one last read from the
				// lobby, but the value written is the active scene's name.
				if (NetworkManagerBehavior.currentScene != currentScene)
				{
					NetworkManagerBehavior.currentScene = SceneManager.GetActiveScene().name;
					SteamMatchmaking.SetLobbyData(lobbyID, "CurrentScene", NetworkManagerBehavior.currentScene);
					Debug.Log("Writing 'CurrentScene' field to " + SceneManager.GetActiveScene().name);
					return;
				}



				if (NetworkManagerBehavior.submarineScene != submarineScene)
				{
					// In case hidden entrances are clicked on mid-game, they will overwrite these fields when they swap the submarine scene
					if (!String.IsNullOrEmpty(SubmarineInteriorLoaderBehavior.selectedSubmarineScene))
					{
						NetworkManagerBehavior.submarineScene = SubmarineInteriorLoaderBehavior.selectedSubmarineScene;
					}
					else if (String.IsNullOrEmpty(NetworkManagerBehavior.submarineScene))
                    {
						NetworkManagerBehavior.submarineScene = "unselected";
						Debug.LogError("Somehow NetworkManagerBehavior.submarineScene became null or empty.");
					}

					SteamMatchmaking.SetLobbyData(lobbyID, "SubmarineScene", NetworkManagerBehavior.submarineScene);
					Debug.Log("Writing 'SubmarineScene' field to " + NetworkManagerBehavior.submarineScene);

					return;
				}

				// No return follows these last three fields, so any of them may change in the same
				// call.
				string hostLoadedGameString = NetworkManager.singleton.IsClientConnected().ToString();

				if (SteamMatchmaking.GetLobbyData(lobbyJoined, "HostLoadedGame") != hostLoadedGameString)
				{
					SteamMatchmaking.SetLobbyData(lobbyID, "HostLoadedGame", hostLoadedGameString);
				}

				string customGameBool = GameSessionOptions.customGameStatic.ToString();

				if (SteamMatchmaking.GetLobbyData(lobbyJoined, "CustomGame") != customGameBool)
				{
					SteamMatchmaking.SetLobbyData(lobbyID, "CustomGame", customGameBool);
				}

				string awakenedModeBool = GameSessionOptions.awakenedModeStatic.ToString();

				if (SteamMatchmaking.GetLobbyData(lobbyJoined, "AwakenedMode") != awakenedModeBool)
                {
					SteamMatchmaking.SetLobbyData(lobbyID, "AwakenedMode", awakenedModeBool);
				}
			}
			else
            {
				Debug.Log("HostWriteNextLobbyDataPiece: not currently listening for steam data");
            }
		}
		catch (Exception e)
        {
			Debug.LogError("Caught exception when running entirety of HostWriteNextLobbyDataPiece in TeldavikSteamLobbyAttempt");
        }
	}

	/// <summary>
	/// Completes both joining paths. The owner sets the slot limit, writes the lobby name at once
	/// and publishes party details through DiscordBehavior. A client copies the host's address,
	/// port and flags from the lobby. Both paths rebuild the member list, and the first entry of
	/// each join starts ReadWriteLobbyData.
	/// </summary>
	private void LobbyEnter(LobbyEnter_t pCallback, bool bIOFailure)
	{
		try
		{ 
			if (!stopListeningForSteamData)
			{
				if (!bIOFailure)
				{
					lobbyJoined = new CSteamID(pCallback.m_ulSteamIDLobby);
					lobbyOwner = SteamMatchmaking.GetLobbyOwner(lobbyJoined);
					Debug.Log("Joined lobby: " + pCallback.m_ulSteamIDLobby);

					// The host has just created a steam lobby, update values in it to the code for name, lobby limit, host password, etc..
					if (mySteamID == lobbyOwner)
					{
						CSteamID lobbyID = new CSteamID(TeldavikSteamLobbyAttempt.lobbyID);

						// Seeds the owner record, so LobbyOwnerChanged later compares owners
						// against this host.
						clientVersionOfHostSteamID = lobbyOwner;

						SteamMatchmaking.SetLobbyMemberLimit(lobbyID, 4);

						// Only a LAN host is expected to own the lobby at this point
						if (!NetworkManagerBehavior.isLANHost)
						{
							Debug.LogError("Just joined a steam lobby and became the owner without NetworkManagerBehavior.isLanHost being true! Leaving game now!");

							if (TechLogCanvasBehavior.singleton != null)
							{
								TechLogCanvasBehavior.SetDisplayString("Host has left the game", 180);
							}

							NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
						}

						string hostIP = NetworkManagerBehavior.hostOwnedEndpointIP;

						if (String.IsNullOrEmpty(hostIP))
						{
							hostIP = "Nil";
						}

						IPAddress apparentIP;

						if (!IPAddress.TryParse(hostIP, out apparentIP))
						{
							hostIP = "Nil";
							Debug.LogWarning("Couldn't parse NetworkManager.hostEndpointIP before writing steam data. Chaning to Nil");
						}

						string saveLobbyName = lobbyName;

						SteamMatchmaking.SetLobbyData(lobbyID, "LobbyName", saveLobbyName);

						if (firstTimeJoining)
						{
							if (TechLogCanvasBehavior.singleton != null)
							{
								TechLogCanvasBehavior.SetDisplayString("Steam lobby created", 9999);
							}
						}

						// Unlike the lobby loops, this count ignores Steam's member number and
						// uses only the game's player list.
						int numberOfPlayers = 1;

						if (GameSessionOptions.staticPlayersReplaceBots)
						{
							numberOfPlayers = NetworkManagerBehavior.allPlayersInGame.Count;
						}
						else
						{
							numberOfPlayers = NetworkManagerBehavior.crewMembers.Count;
						}

						DiscordBehavior.UpdateState("In Lobby", "Waiting for players", numberOfPlayers, 4, Cryptography.EncryptRijndael(lobbyID.ToString()));
						DiscordBehavior.hostingGame = true;
						DiscordBehavior.partyId = lobbyID.ToString();
						DiscordBehavior.hostingSecret = Cryptography.EncryptRijndael(lobbyID.ToString());
						// The secret carries the encrypted lobby ID, then a newline, then the
						// encrypted plain-text password.
						DiscordBehavior.hostingSecret += "\n" + Cryptography.EncryptRijndael(NetworkManagerBehavior.plainTextLobbyPassForCheck);
					}

					if (mySteamID != lobbyOwner)  // Clients read the data the host has written
					{
						if (firstTimeJoining)
						{
							if (TechLogCanvasBehavior.singleton != null)
							{
								TechLogCanvasBehavior.SetDisplayString("Steam lobby joined", 9999);
							}
						}

						string hostEndpointIPReceived = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostIP");

						if (!String.IsNullOrEmpty(hostEndpointIPReceived))
                        {
							// The field is stored encrypted, so it is decrypted before it becomes
							// the connection address.
							NetworkManagerBehavior.hostEndpointIP = Cryptography.Decrypt(hostEndpointIPReceived);
                        }

						string hostEndpointPortReceived = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostPort");

						string hostLoadedGameReceived = SteamMatchmaking.GetLobbyData(lobbyJoined, "HostLoadedGame");
						string hostCustomGameReceived = SteamMatchmaking.GetLobbyData(lobbyJoined, "CustomGame");
						string hostAwakenedModeReceived = SteamMatchmaking.GetLobbyData(lobbyJoined, "AwakenedMode");

						if (!String.IsNullOrEmpty(hostEndpointPortReceived))
						{
							NetworkManagerBehavior.hostEndpointPort = hostEndpointPortReceived;
						}

						hostLoadedGameScene = hostLoadedGameReceived;
						customGame = hostCustomGameReceived;
						awakenedMode = hostAwakenedModeReceived;
					}

					// The list is cleared first so that a repeat entry into a lobby cannot
					// duplicate members.
					currentLobbyMembers.Clear();
					int numLobbyMembers = SteamMatchmaking.GetNumLobbyMembers(lobbyJoined);

					if (numLobbyMembers > 0)
					{
						for (int i = 0; i < numLobbyMembers; i++)
						{
							CSteamID currentMemberInLobby = SteamMatchmaking.GetLobbyMemberByIndex(lobbyJoined, i);
							currentLobbyMembers.Add(currentMemberInLobby);
						}
					}
					else
					{
						Debug.LogError("Lobby " + lobbyJoined.m_SteamID.ToString() + " contains no members");
					}

					if (firstTimeJoining)
					{
						StartReadWriteLobbyData();
						firstTimeJoining = false;
					}
				}
				else
				{
					Debug.LogError("Failed to join selected lobby.");

					if (TechLogCanvasBehavior.singleton != null)
                    {
						TechLogCanvasBehavior.SetDisplayString("Failed to join selected lobby. ", 800);
					}

					NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
				}
			}
			else
            {
				Debug.Log("LobbyEnter: Not currently listening for steam data");
			}
		}
		catch (Exception e)
        {
			Debug.LogError("Exception caught when running entirety of LobbyEnter in TeldavikSteamLobbyAttempt: " + e.Message);
        }
	}
	
	/// <summary>
	/// Subscribed to the network start-button event; starts the 1.5-second player-count loop.
	/// </summary>
	void HostKeepSteamLobbyAlive()
	{
		StartCoroutine(KeepSteamLobbyAlive());
	}

	/// <summary>
	/// Runs until stopListeningForSteamData is set. The owner check inside lets this loop run on
	/// clients without writing anything.
	/// </summary>
	IEnumerator KeepSteamLobbyAlive()
	{
		while (!stopListeningForSteamData)
		{
			// This is to ensure the clients know the true number of players before the game fully loads
			if (lobbyOwner == mySteamID && mySteamID != CSteamID.Nil)
			{
				HostWritePlayerCount();
			}

			yield return new WaitForSeconds(1.5f);
		}
	}

	/// <summary>
	/// Also subscribed to OnGameOver. Only the owner writes, using the same larger-of-two count as
	/// the other writers.
	/// </summary>
	private void HostWritePlayerCount()
	{
		try
		{
			if (lobbyOwner == mySteamID && mySteamID != CSteamID.Nil)
			{
				int numberOfPlayers = 1;

				if (GameSessionOptions.staticPlayersReplaceBots)
				{
					numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.allPlayersInGame.Count);
				}
				else
				{
					numberOfPlayers = Mathf.Max(SteamMatchmaking.GetNumLobbyMembers(lobbyJoined), NetworkManagerBehavior.crewMembers.Count);
				}

				if (NetworkManagerBehavior.gameOverFired)
                {
					numberOfPlayers = 5; // Spoof this number to force clients off if they try to join just as the host leaves
                }

				// Written to lobbyJoined on every call, without comparing against the value
				// already there.
				SteamMatchmaking.SetLobbyData(lobbyJoined, "NumberOfPlayers", numberOfPlayers.ToString());
			}
		}
		catch
        {
			Debug.LogError("Threw exception when running HostWritePlayerCount() as host to keep lobby alive.");
		}
	}

	/// <summary>
	/// Writes both scene fields at once, outside the one-field-per-update chain. The current scene
	/// prefers the host's synced scene over the active scene's name. A null
	/// SubmarineInteriorLoaderBehavior.singleton throws here, and the error is only logged.
	/// </summary>
	public void HostWriteCurrentScenes()
    {
		// Writes the current and submarine scenes into the lobby
		try
		{
			string rightNow;

			if (!String.IsNullOrEmpty(SubmarineInteriorLoaderBehavior.singleton.HostCurrentSceneSynced))
            {
				rightNow = SubmarineInteriorLoaderBehavior.singleton.HostCurrentSceneSynced;
				
			}
			else
            {
				rightNow = SceneManager.GetActiveScene().name;
			}

			SteamMatchmaking.SetLobbyData(lobbyJoined, "CurrentScene", rightNow);

			Debug.Log("Writing 'CurrentScene' field to " + rightNow);

			if (!String.IsNullOrEmpty(SubmarineInteriorLoaderBehavior.selectedSubmarineScene))
			{
				NetworkManagerBehavior.submarineScene = SubmarineInteriorLoaderBehavior.selectedSubmarineScene;
			}

			SteamMatchmaking.SetLobbyData(lobbyJoined, "SubmarineScene", NetworkManagerBehavior.submarineScene);

			Debug.Log("Writing 'SubmarineScene' field to " + NetworkManagerBehavior.submarineScene);
			
		}
		catch
        {
			Debug.LogError("Threw exception when running HostWriteCurrentScenes()");
        }
	}

	/// <summary>
	/// Rebuilds the visible lobby list. Old listings are destroyed first. Each returned lobby is
	/// then shown only if its version matches, it has a password hash, "HostLoadedGame" is "True",
	/// both mode flags are present and it has fewer than 4 players.
	/// </summary>
	private void LobbyMatchList(LobbyMatchList_t pCallback, bool bIOFailure)
	{
		if (!bIOFailure)
		{
			numberOfLobbies = pCallback.m_nLobbiesMatching;
			Debug.Log("There are " + pCallback.m_nLobbiesMatching + " lobbies matching now");

			availableLobbies.Clear();
			gameNames.Clear();

			if (instantiatedLobbyListings.Count > 0)
			{
				foreach (LobbyListingBehavior listing in instantiatedLobbyListings)
				{
					Destroy(listing.gameObject);
				}
			}

			instantiatedLobbyListings.Clear();
			
			if (numberOfLobbies > 0)
			{
				for (int i = 0; i < numberOfLobbies; ++i)
				{
					availableLobbies.Add(SteamMatchmaking.GetLobbyByIndex(i));

					string apparentLobbyName = SteamMatchmaking.GetLobbyData(availableLobbies[i], "LobbyName"); 
					// NOTE: We don't bother with HostIP since we don't allow direct joins. The rest of the data in this function is related to the lobby listing
					string apparentCurrentScene = SteamMatchmaking.GetLobbyData(availableLobbies[i], "CurrentScene");
					string apparentSubmarineScene = SteamMatchmaking.GetLobbyData(availableLobbies[i], "SubmarineScene");
					string apparentNumber = SteamMatchmaking.GetLobbyData(availableLobbies[i], "NumberOfPlayers");
					string apparentPassHash = SteamMatchmaking.GetLobbyData(availableLobbies[i], "HostPassword");
					string apparentHostLoadedGame = SteamMatchmaking.GetLobbyData(availableLobbies[i], "HostLoadedGame");
					string apparentHostVersion = SteamMatchmaking.GetLobbyData(availableLobbies[i], "HostVersion");
					string apparentCustomGame = SteamMatchmaking.GetLobbyData(availableLobbies[i], "CustomGame");
					string apparentAwakenedMode = SteamMatchmaking.GetLobbyData(availableLobbies[i], "AwakenedMode");

					if (apparentHostVersion != GlobalStats.version)
					{
						continue;
					}

					if (String.IsNullOrEmpty(apparentPassHash))
					{
						continue;  // SKIP, we need/expect the host to always have generated it
					}

					if (apparentHostLoadedGame != "True")
					{
						// Don't display games the host hasn't made available for joining
						continue;
					}

					if (String.IsNullOrEmpty(apparentCustomGame))
					{
						continue; // host missing data
					}

					if (String.IsNullOrEmpty(apparentAwakenedMode))
                    {
						continue;
                    }

					// We have to make up an approximation of the ping because UNET doesn't expose one, and P2P steam games just have Direct and Distance

					string apparentPing = "N/A";

					int memberCount = 0;

					// A missing or unparseable count leaves 0, so such a lobby is still listed.
					Int32.TryParse(apparentNumber, out memberCount);

					if (memberCount >= 4)
					{
						continue;
					}

					// With three or more lobbies, we artificially spread lower, medium and higher ping values over the listings
					if (numberOfLobbies >= 3)
					{
						// Uses the index among all returned lobbies, skipped ones included. With 6
						// lobbies, indices 0–2 give 0, 0.167 and 0.333 ("Lower"), 3–4 give 0.5 and
						// 0.667 ("Medium"), and 5 gives 0.833 ("Higher"). With fewer than 3
						// lobbies every listing shows "N/A".
						float pingValue = (float)i / numberOfLobbies;

						if (pingValue <= 0.334f)
						{
							apparentPing = "Lower";
						}
						else if (pingValue <= 0.667)
						{
							apparentPing = "Medium";
						}
						else
						{
							apparentPing = "Higher";
						}
					}

					GameObject listingPrefabInstance = Instantiate(lobbyListingPrefab) as GameObject;
					listingPrefabInstance.transform.SetParent(lobbyListingParent.transform, false);

					LobbyListingBehavior thisListingBehaviorScript = listingPrefabInstance.GetComponent<LobbyListingBehavior>();
					thisListingBehaviorScript.lobbyName = apparentLobbyName;
					thisListingBehaviorScript.numPlayersString = apparentNumber + "/4";
					thisListingBehaviorScript.pingString = apparentPing;
					thisListingBehaviorScript.myLobbyID = availableLobbies[i];
					// The listing keeps the lobby's password hash, not plain text.
					thisListingBehaviorScript.lobbyPassword = apparentPassHash;
					thisListingBehaviorScript.currentScene = apparentCurrentScene;
					thisListingBehaviorScript.submarineScene = apparentSubmarineScene;
					thisListingBehaviorScript.customGame = apparentCustomGame;
					thisListingBehaviorScript.awakenedMode = apparentAwakenedMode;

					instantiatedLobbyListings.Add(thisListingBehaviorScript);

					gameNames.Add(apparentLobbyName);
				}
			}
		}
		else
		{
			Debug.LogError("Steam failed to return a lobby match list.");
		}
	}

	/// <summary>
	/// Results come back in LobbyMatchList through m_LobbyMatchList; in a LAN game no request is
	/// made.
	/// </summary>
	public void FetchListOfLobbies()
	{
		// The filter must be set before RequestLobbyList is called
		if (!NetworkManagerBehavior.LANGame)
		{
			SteamMatchmaking.AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter.k_ELobbyDistanceFilterWorldwide);
			SteamAPICall_t handle = SteamMatchmaking.RequestLobbyList();
			m_LobbyMatchList.Set(handle);
		}
	}

	/// <summary>
	/// Leaves any lobby this instance created or joined, then joins selectedLobbySteamID and starts
	/// the data timeout; LobbyEnter handles the result. selectedLobbySteamID must be set before
	/// this call, because Start resets it to Nil.
	/// </summary>
	public void JoinSelectedSteamLobby()
	{
		stopListeningForSteamData = false;

		try
		{
			if (!stopListeningForSteamData)
			{
				if (lobbyJoined != CSteamID.Nil || lobbyID != 0)
				{
					LeaveSteamLobby();
				}


				TechLogCanvasBehavior.SetDisplayString("Joining Steam lobby...", 9999);

				SteamAPICall_t handle = SteamMatchmaking.JoinLobby(selectedLobbySteamID);
				m_LobbyEnter.Set(handle);

				Debug.Log("Attempting to join match " + selectedLobbySteamID);

				// Give lobbyDataTimeout seconds to fetch the lobby data we need to determine if we back out or not
				StartCoroutine(SteamLobbyDataTimeout());
			}
			else
			{
				Debug.Log("JoinSelectedSteamLobby: not currently listening for steam data");
			}
		}
		catch (Exception e)
        {
			Debug.LogError("Threw an exception running entirety of JoinSelectedSteamLobby in TeldavikSteamLobbyAttempt");
        }
    }

	/// <summary>
	/// Subscribed to OnGameEndEarly after LeaveSteamLobby. The two flags stop the data loop, the
	/// keep-alive loop and the callbacks' handling, and StopAllCoroutines ends any loop or timeout
	/// still waiting.
	/// </summary>
	void StartLoadoutCleanup()
	{
		setAllLobbyData = true;
		stopListeningForSteamData = true;

		try
		{
			StopAllCoroutines();
		}
		catch (Exception e)
        {
			Debug.LogError("Threw an exception stopping all coroutines in TeldavikSteamLobbyAttempt.");
        }
	}

	/// <summary>
	/// The created-lobby ID takes priority: if lobbyID is set, only that lobby is left, otherwise
	/// the joined one. Resetting firstTimeJoining makes the next LobbyEnter run its one-time setup
	/// again.
	/// </summary>
	public void LeaveSteamLobby()
	{
		firstTimeJoining = true;
		
		Debug.Log("Entering LeaveSteamLobby");

		if (lobbyID != 0)
		{
			try
			{
				CSteamID checkLobbyID = new CSteamID(lobbyID);

				SteamMatchmaking.LeaveLobby(checkLobbyID);
				lobbyID = 0;
			}
			catch (Exception e)
            {
				Debug.LogError("Host failed to leave Steam lobby");
            }
		}
		// Otherwise leave the lobby we joined as a client
		else if (lobbyJoined != CSteamID.Nil)
		{
			try
			{
				SteamMatchmaking.LeaveLobby(lobbyJoined);
			}
			catch (Exception e)
            {
				Debug.LogError("Client failed to leave steam lobby.");
            }
		}

		Debug.Log("Exiting LeaveSteamLobby");
	}

	/// <summary>
	/// True when either a joined lobby or a created lobby ID is recorded.
	/// </summary>
	public bool isInSteamLobby()
    {
		return (lobbyJoined != CSteamID.Nil || lobbyID != 0);
    }

	/// <summary>
	/// Stops every coroutine on this component and logs any failure instead of throwing.
	/// </summary>
	void ExitCoroutines()
	{
		try
		{
			StopAllCoroutines();
		}
        catch (Exception e)
        {
			Debug.LogError("SteamLobbyAttempt threw an exception when trying to stop all coroutines.");
        }
	}

	#region OBFUSCATION_METHODS
	string ObfuscateIP(string initial)
	{
		char[] charryArray = initial.ToCharArray();

		for (int i = 4; i <= charryArray.Length; ++i)
		{
			if (i < charryArray.Length)
			{
				charryArray[i] = '*';
			}
		}

		string final = new string(charryArray);

		return final;
	}
	#endregion

	#region POLITE_AND_EASILY_INTEGRATABLE_CALLBACKS
	/// <summary>
	/// Only the owner acts. It stores the new password and its plain-text copy, then writes the
	/// hash straight away; passing an empty current value makes ChooseWriteData see a difference
	/// and write.
	/// </summary>
	public void ChangeLobbyPassword(string newPass)
	{
		if (lobbyOwner == mySteamID)
		{
			lobbyPassword = newPass;

			NetworkManagerBehavior.plainTextLobbyPassForCheck = newPass;

			ChooseWriteData(lobbyJoined, String.Empty, GetHashSha256(lobbyPassword), "HostPassword", AlwaysTrue);

			Debug.Log("Host is changing Steam lobby password.");
		}
	}

	/// <summary>
	/// Same pattern as ChangeLobbyPassword; the flag is written as "True" or "False" through the
	/// same forced write.
	/// </summary>
	public void ChangeLobbyCustomGameStatus(bool newVal)
    {
		if (lobbyOwner == mySteamID)
        {
			customGame = newVal.ToString();
			ChooseWriteData(lobbyJoined, String.Empty, customGame, "CustomGame", AlwaysTrue);

			Debug.Log("Host is changing Steam custom game status mid-game. New value: " + customGame);
		}
	}

	/// <summary>
	/// Same forced write as ChangeLobbyCustomGameStatus, for the "AwakenedMode" field.
	/// </summary>
	public void ChangeLobbyAwakenedModeStatus(bool newVal)
    {
		if (lobbyOwner == mySteamID)
        {
			awakenedMode = newVal.ToString();
			ChooseWriteData(lobbyJoined, String.Empty, awakenedMode, "AwakenedMode", AlwaysTrue);

			Debug.Log("Host is changing Steam awakened mode status mid-game. New value: " + awakenedMode);
        }
    }

	/// <summary>
	/// Returns the SHA-256 of the UTF-8 bytes as 64 lowercase hex characters, two per byte, so a
	/// byte of 10 becomes "0a". This is the form that listings and HostWriteNextLobbyDataPiece
	/// compare. Null text throws.
	/// </summary>
	public static String GetHashSha256(string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		SHA256Managed hashstring = new SHA256Managed();
		byte[] hash = hashstring.ComputeHash(bytes);
		string hashString = string.Empty;
		foreach (byte x in hash)
		{
			hashString += String.Format("{0:x2}", x);
		}
		return hashString;
	}
	#endregion
}
