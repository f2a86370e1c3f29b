using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Mid game joining handler.
/// </summary>
public class MidGameJoiningHandler : MonoBehaviour {

	/// <summary>
	/// This is a proper singleton and is the handler for mid-game joining throughout the full process from flagging to sequentially loading the proper scenes
	/// </summary>
	public static MidGameJoiningHandler singleton;
	
	/// <summary>
	/// Flags whether the handler is still active, used instead of a null as the handler exists in every build.
	/// </summary>
	public bool joiningMidgame;
	
	/// <summary>
	/// Whether or not the joining-player loading is done.
	/// </summary>
	public static bool readyToJoin;
	
	/// <summary>
	/// Whether or not a scene is still loading. Static to accommodate the isNetworkReady callbacks on the singleton.
	/// </summary>
	public static bool loading;
	
	/// <summary>
	/// Whether or not we're correcting if the wrong submarine scene is loaded.
	/// </summary>
	public static bool correctingBadSubmarineScene;
	
	/// <summary>
	/// Whether or not this overwrites the other behaviors trying to manipulate the curtains by directly referencing them.
	/// </summary>
	public static bool keepCurtainsClosed;
	
	/// <summary>
	/// The current scene string of the host, which we want to wait until it's not blank before finishing loading on the client
	/// </summary>
	public static string submarineSceneOfHost = "Crevette_Interior";
	
	/// <summary>
	/// Whether or not the player has advanced scenes to SubmarineInterior - avoids race conditions.
	/// </summary>
	private bool goneToSubScene;
	
	private bool headingToOnlineScene;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake () {

		//ensure only one of these is in the game and that it is the singleton
		if (MidGameJoiningHandler.singleton != null && MidGameJoiningHandler.singleton != this.gameObject) {
			Debug.Log ("Destroying duplicate MidGameJoiningHandler");
			Destroy (this.gameObject);
			return;
		}

		// The first instance becomes the singleton and persists across scene loads.
		if (MidGameJoiningHandler.singleton == null) {
			MidGameJoiningHandler.singleton = this;
			DontDestroyOnLoad (this.gameObject);
		}
	}

	/// <summary>
	/// Start For used events
	/// </summary>
	private void Start () {
		NetworkManagerBehavior.OnGameEndEarly += ResetAllStatics;
		NetworkManagerBehavior.OnGameEndLate += DestroySelf;

		// Only a singleton that is not the LAN host listens for join events. The flag records this
		// so OnDestroy removes exactly these handlers.
		if (MidGameJoiningHandler.singleton == this && !NetworkManagerBehavior.isLANHost) {
			subscribedToMidgameJoiningEvents = true;
			SceneManager.sceneLoaded += SetLoadingComplete;
			TeldavikSteamLobbyAttempt.OnMatchDataReady += GoToSubmarineScene;
			OnlineMenuBehavior.OnJoinButtonPressedLAN += GoToSubmarineScene;
		} else if (NetworkManagerBehavior.isLANHost) {
			joiningMidgame = false;
		}
	}

	private bool subscribedToMidgameJoiningEvents;

	/// <summary>
	/// If the singleton is destroyed, return to the singleton lack of reference 
	/// </summary>
	private void OnDestroy () {
		StopAllCoroutines ();
		CancelInvoke ();
		NetworkManagerBehavior.OnGameEndEarly -= ResetAllStatics;
		NetworkManagerBehavior.OnGameEndLate -= DestroySelf;
		// Static events would otherwise keep calling into this destroyed object.
		if (MidGameJoiningHandler.singleton == this && subscribedToMidgameJoiningEvents) {
			MidGameJoiningHandler.singleton = null;
			SceneManager.sceneLoaded -= SetLoadingComplete;
			TeldavikSteamLobbyAttempt.OnMatchDataReady -= GoToSubmarineScene;
			OnlineMenuBehavior.OnJoinButtonPressedLAN -= GoToSubmarineScene;
		}
	}

	/// <summary>
	/// Restores the field-initializer defaults on early game end. Clearing goneToSubScene lets
	/// GoToSubmarineScene run again on the next join.
	/// </summary>
	private void ResetAllStatics () {
		submarineSceneOfHost = "Crevette_Interior";
		joiningMidgame = false;
		readyToJoin = false;
		loading = false;
		correctingBadSubmarineScene = false;
		keepCurtainsClosed = false;
		goneToSubScene = false;
	}

	/// <summary>
	/// OnDestroy then unsubscribes from every event.
	/// </summary>
	private void DestroySelf () {
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Callback for the steam event that alerts that the sub scene has been decided.
	/// </summary>
	/// <param name="isHost">Whether or not this is the host</param>
	public void GoToSubmarineScene (bool isHost) {
		// Both the Steam event and the LAN join button call this. goneToSubScene limits it to one
		// run per join.
		if (!isHost && !goneToSubScene) {
			goneToSubScene = true;
			MidGameJoiningHandler.submarineSceneOfHost = NetworkManagerBehavior.submarineScene;
			Debug.Log ("Submarine scene of host is " + NetworkManagerBehavior.submarineScene);
			StartCoroutine (TryLoadingSubScene());
		}
	}

	/// <summary>
	/// Polls for up to 5 s of frame time for a host scene name containing "INTERIOR", in any case.
	/// On timeout it ends the game back to "PlayMenu".
	/// </summary>
	IEnumerator TryLoadingSubScene () {
		
		//this boolean acts as a lock ensuring only one set of level loading stuff happens at a time.
		loading = true;
		// Stays raised until MakeCorrectionsPostConnection finds the host has not started, or
		// ResetAllStatics runs.
		keepCurtainsClosed = true;
		
		float tryAgainTimer = 5f;
		
		// Wait until the submarine scene of the host has arrived
		while (!NetworkManagerBehavior.submarineScene.ToUpper ().Contains ("INTERIOR") && tryAgainTimer > 0) {
			tryAgainTimer -= Time.deltaTime;
			yield return null;
		}
		
		if (tryAgainTimer < 0) {
			TechLogCanvasBehavior.SetDisplayString ("Something went wrong gathering host data. Backing you out now...", 180);
			NetworkManager.singleton.GetComponent<NetworkManagerBehavior> ().CallFireOnGameEnd ("PlayMenu");
		} else {
			submarineSceneOfHost = NetworkManagerBehavior.submarineScene;
			SceneManager.LoadScene (submarineSceneOfHost);
		}
	}

	/// <summary>
	/// Join chain: the interior scene loads, then WaitThenSetReadyToJoin loads "OnlineMenu". This
	/// callback then sees "ONLINE" while loading is set and runs ReturnToOnlineMenu. Once
	/// readyToJoin is set, later loads are ignored unless correcting.
	/// </summary>
	private void SetLoadingComplete (Scene newScene, LoadSceneMode mode) {
		if (!readyToJoin || correctingBadSubmarineScene) {
			string nsn = newScene.name.ToUpper ();
			if (nsn.Contains ("INTERIOR")) {
				StartCoroutine (WaitThenSetReadyToJoin ());
			} else if (loading && nsn.Contains ("ONLINE")) {
				StartCoroutine (ReturnToOnlineMenu ());
			}
		}
	}

	/// <summary>
	/// Gives the interior scene 20 frames to initialise before leaving it. loading marks the next
	/// online-scene load as part of the join.
	/// </summary>
	IEnumerator WaitThenSetReadyToJoin () {
		int i = 20;
		while (i > 0) {
			i --;
			yield return null;
		}
		
		loading = true;
		
		SceneManager.LoadScene ("OnlineMenu");
	}
	
	/// <summary>
	/// Waits 5 frames after the online menu loads. Any current scene other than "OnlineMenu" sends
	/// the client on to "StableMainScene".
	/// </summary>
	IEnumerator ReturnToOnlineMenu () {
		int i = 5;
		while (i > 0) {
			i --;
			yield return null;
		}
		
		if (NetworkManagerBehavior.currentScene != "OnlineMenu") {
			NetworkManager.singleton.onlineScene = "StableMainScene";
			Debug.Log ("Setting NetworkManager's onlineScene to StableMainScene manually.");
		} else {
			Debug.Log ("Setting NetworkManager's onlineScene to " + NetworkManagerBehavior.currentScene);
			NetworkManager.singleton.onlineScene = NetworkManagerBehavior.currentScene;
		}
		TechLogCanvasBehavior.SetDisplayString ("Connecting to host...", 9999);
		
		// Set before the client starts, so scene loads caused by connecting no longer restart the
		// chain.
		loading = false;
		readyToJoin = true;
		
		//if we are LAN, we cannot complete the connection on our own. if we are on Steam, NetworkManager handles it all.
		if (NetworkManagerBehavior.LANGame) {
			NetworkManager.singleton.GetComponent<NetworkManagerBehavior> ().StartClientFromLANLobby ();
		}
		
		//local stuff that we couldn't do before
		StartCoroutine (MakeCorrectionsPostConnection ());
	}

	/// <summary>
	/// Each wait has no timeout. It needs the connection, the loader singleton, and both synced
	/// host strings non-empty.
	/// </summary>
	IEnumerator MakeCorrectionsPostConnection () {

		//the client has finally connected and available should be all the networked information.
		while (!NetworkManagerBehavior.ranMultiClientConnect) {
			yield return null;
		}

		while (SubmarineInteriorLoaderBehavior.singleton == null) {
			yield return null;
		}
		while (string.IsNullOrEmpty (SubmarineInteriorLoaderBehavior.singleton.HostCurrentSceneSynced)) {
			yield return null;
		}
		while (string.IsNullOrEmpty (SubmarineInteriorLoaderBehavior.singleton.HostSubSceneSynced)) {
			yield return null;
		}
		
		// Host still in the lobby: the client stays on the menu, curtains open and the joining
		// flag clears. Otherwise the synced sub scene is verified.
		if (!SubmarineInteriorLoaderBehavior.singleton.hostHitStart) {
			TechLogCanvasBehavior.SetDisplayString (string.Empty, 1);
			keepCurtainsClosed = false;
			NetworkManager.singleton.onlineScene = "OnlineMenu";
			NetworkManager.networkSceneName = NetworkManager.singleton.onlineScene;
			joiningMidgame = false;
			GameObject cur = GameObject.Find ("Curtains");
			if (cur != null) {
				cur.GetComponent<Animator> ().SetBool ("open", true);
			}
		} else {
			
			// Runs alongside the checks below and can still end the game after the success path.
			StartCoroutine (FailsafeForPermanentCurtains());
			
			if (SubmarineInteriorLoaderBehavior.singleton.HostSubSceneSynced.ToUpper ().Contains ("INTERIOR")) {
				// Requires an exact, case-sensitive match, unlike the uppercased INTERIOR check
				// above.
				if (SubInteriorRootBehavior.mySceneName == SubmarineInteriorLoaderBehavior.singleton.HostSubSceneSynced) { // this is a correct scene
					
					Debug.Log ("Last submarine scene loaded correctly corresponds to networked value.");
					
					if (SceneManager.GetActiveScene ().name != "StableMainScene") {
						TechLogCanvasBehavior.SetDisplayString ("Loading adventure...", 9999);
					}
					
					NetworkManager.singleton.onlineScene = "StableMainScene";
					NetworkManager.networkSceneName = NetworkManager.singleton.onlineScene;
				} else { // close this client before it's too late
					
					Debug.LogError ("The wrong sub interior was loaded! This is critical!");
					TechLogCanvasBehavior.SetDisplayString ("Host data did not arrive correctly. Please try again in a moment.", 180);
					NetworkManager.singleton.GetComponent<NetworkManagerBehavior> ().CallFireOnGameEnd ("PlayMenu");
				}
			} else { // this scene just does not exist
				
				Debug.LogError ("MidGameJoiningHandler received a non-empty submarine interior string which did not contain INTERIOR");
				TechLogCanvasBehavior.SetDisplayString ("Error receiving host data - disconnecting", 180);
				NetworkManager.singleton.GetComponent<NetworkManagerBehavior> ().CallFireOnGameEnd ("PlayMenu");
			}
		}
	}

	/// <summary>
	/// Waits 20 s, plus 10 s more if not yet in "StableMainScene", so about 30 s at most. The loop
	/// always runs once. It then ends the game unless the client is in "StableMainScene" with
	/// subStats set.
	/// </summary>
	IEnumerator FailsafeForPermanentCurtains () {
		
		bool waited10ExtraSecs = false;
		
		yield return new WaitForSeconds (20f);
		
		while (!waited10ExtraSecs) {
			if (SceneManager.GetActiveScene ().name != "StableMainScene") {
				waited10ExtraSecs = true;
				yield return new WaitForSeconds (10f);
			} else {
				waited10ExtraSecs = true;
			}
			yield return null;
		}
		
		if (SceneManager.GetActiveScene ().name != "StableMainScene" || GameControllerBehavior.subStats == null) {
			TechLogCanvasBehavior.SetDisplayString ("Something went wrong joining this game. Backing you out now...", 180);
			NetworkManager.singleton.GetComponent<NetworkManagerBehavior> ().CallFireOnGameEnd ("PlayMenu");
		}
	}

	IEnumerator CorrectWrongSubmarineScene () {
		
		loading = true;
		
		SceneManager.LoadSceneAsync (NetworkManagerBehavior.submarineScene);
		while (loading) {
			yield return null;
		}
		
		correctingBadSubmarineScene = false;
		NetworkManager.singleton.onlineScene = "StableMainScene";
		
		SceneManager.LoadSceneAsync ("StableMainScene");
	}
}
