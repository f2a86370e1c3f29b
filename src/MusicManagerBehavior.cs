/*
 * Plays background music for every client under server control. On the server, Start hooks game
 * events: game start, water-layer change, game over, cave loaded, leaving a cave, boss fight, boss
 * killed and mid-game joins. Each handler sends a client RPC carrying the server's current water
 * type, plus the cave type for caves. Each receiving client records lastSentMusic and starts
 * FadeOutChangeMusic, which picks a clip from the water layer and a music code, raises the
 * matching static event, fades the AudioSource out and swaps the clip. Update then fades the
 * volume back up. The CallRpc methods write each message, the InvokeRpc methods read it back, and
 * the static constructor links the two by RPC id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Declares channel 3 and a 0.1 second send interval for this behaviour, while the CallRpc methods
/// below pass channel 0 to SendRPCInternal themselves.
/// </summary>
[NetworkSettings(channel = 3, sendInterval = .1f)]
public class MusicManagerBehavior : NetworkBehaviour {

    [Header("Properties which MUST be rigged")]
    // rigged properties
    public AudioClip gameOverMusic;
    public AudioClip bossKilledMusic;
    public AudioClip civMusic;
    public AudioClip lairMusic;
    public AudioClip trashCrabMusic;

    /// <summary>
    /// The single AudioSource whose clip and volume the fade coroutine and Update both drive; it
    /// must be assigned, because both dereference it every time they run.
    /// </summary>
    public AudioSource musicPlayer;
    public delegate void MusicManagerEvents();
    /// <summary>
    /// These static events are raised only by FadeOutChangeMusic, once per real clip change, just
    /// before the fade begins; they outlive this instance until AllEventsNull clears them.
    /// </summary>
    public static event MusicManagerEvents OnBossMusic;
	public static event MusicManagerEvents OnSeaMusic;
	public static event MusicManagerEvents OnCaveMusic;
	public static event MusicManagerEvents OnGameOverMusic;
	public static event MusicManagerEvents OnBossKilledMusic;
    public static event MusicManagerEvents OnCivMusic;
    public static event MusicManagerEvents OnLairMusic;
    public static event MusicManagerEvents OnTrashCrabMusic;
    /// <summary>
    /// RPC ids set in the static constructor; each CallRpc method writes its id into the message so
    /// the receiver dispatches to the matching InvokeRpc handler.
    /// </summary>
    private static int kRpcRpcChangeMusicToSea;
    private static int kRpcRpcChangeMusictoCave;
    private static int kRpcRpcChangeMusicToBoss;
    private static int kRpcRpcChangeMusicToGameOver;
    private static int kRpcRpcChangeMusicToBossKilled;
	

    /// <summary>
    /// Records which RPC handler ran last; every cave sub-type collapses to CAVE, and NONE remains
    /// until some handler has run on this instance.
    /// </summary>
    public enum LastMusicEvent { SEA, CAVE, BOSS, GAMEOVER, BOSSKILLED, NONE};


    [Header("Properties to watch for debugging")]
    // clips built at runtime
    public AudioClip currentSeaMusic;
    public AudioClip currentCaveMusic;
    public AudioClip currentBossMusic;
    
    /// <summary>
    /// True only while a fade-out is in progress; Update withholds FadeIn while it is set, and a
    /// new fade that finds it set cuts the player to silence at once.
    /// </summary>
    public bool changingMusic;

	public LastMusicEvent lastSentMusic = LastMusicEvent.NONE;

	/// <summary>
	/// Music codes passed to FadeOutChangeMusic; codes 1 to 8 each raise one of the events above,
	/// while 9 to 12 pick a clip and raise none.
	/// </summary>
	public const int SEAMUSIC = 1;
	public const int CAVEMUSIC = 2;
	public const int BOSSMUSIC = 3;
	public const int GAMEOVERMUSIC = 4;
	public const int BOSSKILLEDMUSIC = 5;
	public const int CIVMUSIC = 6;
    public const int LAIRMUSIC = 7;
    public const int TRASHCRABMUSIC = 8;
    public const int MUDGIANTMUSIC = 9;
    public const int ANCIENTSCHOLARSMUSIC = 10;
    public const int LUNARGUARDIANMUSIC = 11;
    public const int ANCIENTINTERIORMUSIC = 12;

    /// <summary>
    /// Caches isServer at Start so OnDisable can tell whether this instance made the server-side
    /// subscriptions.
    /// </summary>
    private bool isServerOriginal;

    
	void Start () { 
        // Every instance, server or client, hooks AllEventsNull; only the server hooks the music
        // handlers below.
        NetworkManagerBehavior.OnGameEndLate += AllEventsNull;
        gameOverMusic = (AudioClip)Resources.Load("GameOverMusic");
        bossKilledMusic = (AudioClip)Resources.Load("BossKilledMusic");

        civMusic = (AudioClip)Resources.Load("CivilizationMusic");

        lairMusic = (AudioClip)Resources.Load("LairGuardianMusic");
        trashCrabMusic = (AudioClip)Resources.Load("TrashCrabMusic");
    


        isServerOriginal = isServer;
        if (isServer)
        {
            // Multicast delegates run in subscription order, so at game start the water-layer hook
            // is attached before the first sea music RPC is sent.
            NetworkManagerBehavior.OnStartGame += SubscribeToWaterLayerChange;
            
			NetworkManagerBehavior.OnStartGame += ChangeMusicToSea;
			NetworkManagerBehavior.OnGameOver += ChangeMusicToGameOver;
            NetworkManagerBehavior.OnAllPlayersLoadedCave += ChangeMusicToCave;
            
			NetworkManagerBehavior.LeaveCave += ChangeMusicToSea;
            ExteriorLevelGeneratorBehavior.OnStartedBossFight += ChangeMusicToBoss;
            ExteriorEnemyHealth.OnBossKilled += ChangeMusicToBossKilled;
            
            PlayerNetworking.PlayerJoinedMidgame += GetNewPlayerUpToSpeed;
            
        }
	}



    /// <summary>
    /// Attached at game start rather than in Start, so every later water-layer change resends sea
    /// music with the new water type.
    /// </summary>
    void SubscribeToWaterLayerChange()
    {
        Debug.Log("Subscribing to water layer change");
        AIDMBehavior.WaterLayerChange += ChangeMusicToSea;
        Debug.Log("Finished subscribing to water layer change");
    }

    // Unsubscribe to all events.
    private void OnDisable()
    {
        // Make sure its only the server executing the OnDisable. In general, we only call this method if the game is ending,
        // but it can also be called if the boat leaves the cave. In general, whenever this method is called we should cancel
        // all subscriptions to the events if the server called it.
        if (isServerOriginal)
        {
            // Removing a handler that was never added is a no-op for C# events, so this list is
            // harmless even if OnStartGame never fired.
            try
            {
                NetworkManagerBehavior.OnStartGame -= ChangeMusicToSea;
                NetworkManagerBehavior.OnStartGame -= SubscribeToWaterLayerChange;

                AIDMBehavior.WaterLayerChange -= ChangeMusicToSea;
				
				NetworkManagerBehavior.OnGameOver -= ChangeMusicToGameOver;
                NetworkManagerBehavior.OnAllPlayersLoadedCave -= ChangeMusicToCave;
                NetworkManagerBehavior.LeaveCave -= ChangeMusicToSea;
                ExteriorLevelGeneratorBehavior.OnStartedBossFight -= ChangeMusicToBoss;
                ExteriorEnemyHealth.OnBossKilled -= ChangeMusicToBossKilled;

                PlayerNetworking.PlayerJoinedMidgame -= GetNewPlayerUpToSpeed;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Error when running OnDisable for MusicManagerBehavior.");
            }
        }
    }

    // Need to do it like this because when OnDisable is called on clients, it causes problems. destroy them all in OnGameEndLate
    private void AllEventsNull()
    {
		// Static events survive this object, so clearing them stops subscribers from one session
		// from being called in the next.
		OnBossMusic = null;
        OnSeaMusic = null;
        OnCaveMusic = null;
		OnGameOverMusic = null;
        OnBossKilledMusic = null;
        OnCivMusic = null;
        OnLairMusic = null;
        OnTrashCrabMusic = null;
        // Unhooks itself so the end-of-game event holds no reference to this instance afterwards.
        NetworkManagerBehavior.OnGameEndLate -= AllEventsNull;
    }

    /// <summary>
    /// Replays the last music as an ordinary broadcast RPC using the server's current water type.
    /// Clients already playing that clip are unaffected, because FadeOutChangeMusic skips a clip
    /// that is already loaded. lastSentMusic is written only by the RPC handlers, so it leaves NONE
    /// only if this instance has run one of them.
    /// </summary>
    private void GetNewPlayerUpToSpeed(GameObject newPlayer)
    {
        Debug.Log("MidGameJoining: Calling MusicManagerBehavior.GetNewPlayerUpToSpeed()");
        switch (lastSentMusic)
        {
            case LastMusicEvent.SEA:
                CallRpcChangeMusicToSea(GameControllerBehavior.AIDM.currentWaterType);
                break;
            case LastMusicEvent.CAVE:
                // Get the all cave behaviors, since there should only be one cave behavior loaded currently, the one its working on.
                // We will iterate throug hthem to see which one is active, then grab the type from it.
                CallRpcChangeMusictoCave(GameControllerBehavior.AIDM.currentWaterType, GetCurrentCaveType().GetHashCode());

                break;
            case LastMusicEvent.BOSS:
                CallRpcChangeMusicToBoss(GameControllerBehavior.AIDM.currentWaterType);
                break;
            case LastMusicEvent.BOSSKILLED:
                CallRpcChangeMusicToBossKilled(GameControllerBehavior.AIDM.currentWaterType);
                break;
            case LastMusicEvent.GAMEOVER:
                CallRpcChangeMusicToGameOver(GameControllerBehavior.AIDM.currentWaterType);
                break;
            default:
                // Reached when lastSentMusic is still NONE.
                Debug.LogError("Server cannot decide which music to send to incoming midgame joining player.");
                break;
        }
    }

    /// <summary>
    /// Returns the type of the first CaveBehavior flagged currentlyInThisCave, and falls back to
    /// CAVE when no cave is found or none is flagged.
    /// </summary>
    private CaveBehavior.CaveType GetCurrentCaveType()
    {
        CaveBehavior.CaveType currentCaveType = CaveBehavior.CaveType.CAVE;
        CaveBehavior[] caveBehaviors = FindObjectsOfType<CaveBehavior>();

        foreach (CaveBehavior cb in caveBehaviors)
        {
            if (cb.currentlyInThisCave)
            {
                currentCaveType = cb.caveType;
                break;
                
            }
        }

        return currentCaveType;
    }


    //-------Change music to sea

    private void ChangeMusicToSea()
    {
        // The server's water type travels in the message, so each client chooses clips from the
        // server's value rather than from its own.
        CallRpcChangeMusicToSea(GameControllerBehavior.AIDM.currentWaterType);
        
    }


    [ClientRpc]
    void RpcChangeMusicToSea(int waterLayer)
    {
        // Set on each receiving client before the coroutine starts, so it reflects the request
        // even if the clip turns out unchanged.
        lastSentMusic = LastMusicEvent.SEA;
        StartCoroutine(FadeOutChangeMusic(SEAMUSIC, waterLayer));
        Debug.Log("Changed music to sea");
    }


    //------Change music to cave

    private void ChangeMusicToCave()
    {
        CaveBehavior.CaveType currentCaveType = GetCurrentCaveType();
        // RpcChangeMusictoCave casts the received int back to CaveType, so the value sent must be
        // the enum's numeric value.
        CallRpcChangeMusictoCave(GameControllerBehavior.AIDM.currentWaterType, currentCaveType.GetHashCode());
    }

    [ClientRpc]
    void RpcChangeMusictoCave(int waterLayer, int caveType)
    {
        lastSentMusic = LastMusicEvent.CAVE;
        // A value that matches no case below starts no coroutine, yet lastSentMusic has already
        // become CAVE.
        CaveBehavior.CaveType currentCaveType = (CaveBehavior.CaveType)caveType;
        switch (currentCaveType)
        {
            case CaveBehavior.CaveType.CAVE:
                StartCoroutine(FadeOutChangeMusic(CAVEMUSIC, waterLayer));
                break;
            case CaveBehavior.CaveType.CIVILIZATION:
                StartCoroutine(FadeOutChangeMusic(CIVMUSIC, waterLayer));
                break;
            case CaveBehavior.CaveType.BOSS:
                // The BOSS cave type plays the fixed lair clip, not the water-layer boss fight
                // clip.
                StartCoroutine(FadeOutChangeMusic(LAIRMUSIC, waterLayer));
                break;
            case CaveBehavior.CaveType.CRABSHACK:
                StartCoroutine(FadeOutChangeMusic(TRASHCRABMUSIC, waterLayer));
                break;
            case CaveBehavior.CaveType.MUDGIANTCAVE:
                // FadeOutChangeMusic maps this code to currentBossMusic, so the mud giant cave
                // plays the water layer's boss clip.
                StartCoroutine(FadeOutChangeMusic(MUDGIANTMUSIC, waterLayer));
                break;
            case CaveBehavior.CaveType.LUNARGUARDIAN:
                StartCoroutine(FadeOutChangeMusic(LUNARGUARDIANMUSIC, waterLayer));
                break;
            case CaveBehavior.CaveType.ANCIENTSCHOLARS:
                StartCoroutine(FadeOutChangeMusic(ANCIENTSCHOLARSMUSIC, waterLayer));
                break;
            case CaveBehavior.CaveType.ANCIENTINTERIOR:
                StartCoroutine(FadeOutChangeMusic(ANCIENTINTERIORMUSIC, waterLayer));
                break;
        }

        Debug.Log("Changed music to cave");
    }

    //------Change music to boss

    private void ChangeMusicToBoss()
    {
        
        // Sent when the boss fight starts; clients then select currentBossMusic for the water
        // layer.
        CallRpcChangeMusicToBoss(GameControllerBehavior.AIDM.currentWaterType);
    }



    [ClientRpc]
    void RpcChangeMusicToBoss(int waterLayer)
    {
        lastSentMusic = LastMusicEvent.BOSS;
        StartCoroutine(FadeOutChangeMusic(BOSSMUSIC, waterLayer));
        Debug.Log("Changed music to boss");
    }



    //-----Change music to Game over

    private void ChangeMusicToGameOver()
    {
        // Game-over and boss-killed clips do not depend on the water layer, though the layer is
        // still sent and still reloads the per-water clips.
        CallRpcChangeMusicToGameOver(GameControllerBehavior.AIDM.currentWaterType);
    }


    [ClientRpc]
    void RpcChangeMusicToGameOver(int waterLayer)
    {
        lastSentMusic = LastMusicEvent.GAMEOVER;
        StartCoroutine(FadeOutChangeMusic(GAMEOVERMUSIC, waterLayer));
        Debug.Log("Changed music to game over");
    }



    //-----Change music to Boss killed

    public void ChangeMusicToBossKilled()
    {
        CallRpcChangeMusicToBossKilled(GameControllerBehavior.AIDM.currentWaterType);
    }


    [ClientRpc]
    void RpcChangeMusicToBossKilled(int waterLayer)
    {
        lastSentMusic = LastMusicEvent.BOSSKILLED;
        StartCoroutine(FadeOutChangeMusic(BOSSKILLEDMUSIC, waterLayer));
        Debug.Log("Changed music to boss killed");
    }


    /// <summary>
    /// Runs on each client. It waits for the AIDM and a positive local water type, resolves the
    /// clip, and, only if that clip differs from the one playing, raises the event, fades out at 2
    /// volume units per second and starts the new clip. Update then fades it in.
    /// </summary>
    IEnumerator FadeOutChangeMusic(int musicTypeToChangeTo, int waterLayer)
    {
        // Yields one frame at a time, logging each frame, until GameControllerBehavior.AIDM
        // exists; the next loop dereferences it.
        while (GameControllerBehavior.AIDM == null)
        {
            Debug.LogWarning("FadeOutChangeMusic: AIDM is null");
            yield return null;
        }

        // This waits on the local water type, although clip selection below uses the waterLayer
        // argument.
        while (GameControllerBehavior.AIDM.currentWaterType <= 0)
        {
            Debug.LogWarning("FadeOutChangeMusic: current water type is <= 0");
            yield return null;
        }

        // Layers 1 to 10 pick their own sea clip, and any other value falls to default, which
        // matches layer 4; for example, layer 5 yields Barnacle sea and boss clips. Every case
        // uses GenericCaveMusic.
        switch (waterLayer)
        {
            case 1:
                currentSeaMusic = (AudioClip)Resources.Load("AtlanticWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("AtlanticBossMusic");
                break;
            case 2:
                currentSeaMusic = (AudioClip)Resources.Load("ArcticWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
            case 3:
                currentSeaMusic = (AudioClip)Resources.Load("StormyWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
            case 4:
                currentSeaMusic = (AudioClip)Resources.Load("GenericWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
            case 5:
                currentSeaMusic = (AudioClip)Resources.Load("BarnacleWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("BarnacleBossMusic");
                break;
            case 6:
                currentSeaMusic = (AudioClip)Resources.Load("VolcanicWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
            case 7:
                currentSeaMusic = (AudioClip)Resources.Load("JellyWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
            case 8:
                currentSeaMusic = (AudioClip)Resources.Load("MechanicalWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
            case 9:
                currentSeaMusic = (AudioClip)Resources.Load("PrehistoricWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
            case 10:
                currentSeaMusic = (AudioClip)Resources.Load("MeteorWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("SilentMusic");
                break;
            default:
                currentSeaMusic = (AudioClip)Resources.Load("GenericWatersMusic");
                currentCaveMusic = (AudioClip)Resources.Load("GenericCaveMusic");
                currentBossMusic = (AudioClip)Resources.Load("GenericBossMusic");
                break;
        }
        // Stays null when the code matches no case below or when Resources.Load finds no asset of
        // that name.
        AudioClip desiredClip = null;
        
        switch (musicTypeToChangeTo) {
	 		case SEAMUSIC:
                desiredClip = currentSeaMusic;
                break;
            case CAVEMUSIC:
                desiredClip = currentCaveMusic;
                break;
            case BOSSMUSIC:
                desiredClip = currentBossMusic;
                break;
            case GAMEOVERMUSIC:
                desiredClip = gameOverMusic;
                break;
            case BOSSKILLEDMUSIC:
                desiredClip = bossKilledMusic;
                break;
            case CIVMUSIC:
                desiredClip = civMusic;
                break;
            case LAIRMUSIC:
                desiredClip = lairMusic;
                break;
            case TRASHCRABMUSIC:
                desiredClip = trashCrabMusic;
                break;
            case MUDGIANTMUSIC:
                desiredClip = currentBossMusic;
                break;
            case LUNARGUARDIANMUSIC:
                desiredClip = (AudioClip)Resources.Load("SilentMusic");
                break;
            case ANCIENTSCHOLARSMUSIC:
                desiredClip = (AudioClip)Resources.Load("SilentMusic");
                break;
            case ANCIENTINTERIORMUSIC:
                desiredClip = (AudioClip)Resources.Load("SilentMusic");
                break;
        }

        // Skips the change when the same clip is already assigned, so a repeated RPC for the same
        // music neither restarts it nor raises its event again.
        if (desiredClip != null && desiredClip != musicPlayer.clip)
        {
            // Listeners hear of the change before the fade starts; an exception thrown by a
            // listener is caught so the fade still runs.
            switch (musicTypeToChangeTo) {
	 		case SEAMUSIC:
				try{
					if (OnSeaMusic != null){
						OnSeaMusic();
					}
				} catch (System.Exception e){}
                break;
            case CAVEMUSIC:
                try{
					if (OnCaveMusic != null){
						OnCaveMusic();
					}
				} catch (System.Exception e){}
                break;
            case BOSSMUSIC:
                try{
					if (OnBossMusic != null){
						OnBossMusic();
					}
				} catch (System.Exception e){}
                break;
            case GAMEOVERMUSIC:
                try{
					if (OnGameOverMusic != null){
						OnGameOverMusic();
					}
				} catch (System.Exception e){}
                break;
            case BOSSKILLEDMUSIC:
                try{
					if (OnBossKilledMusic != null){
						OnBossKilledMusic();
					}
				} catch (System.Exception e){}
                break;
			
			case CIVMUSIC:
                try{
					if (OnCivMusic != null){
						OnCivMusic();
					}
				} catch (System.Exception e){}
                break;
            case LAIRMUSIC:
                try{
					if (OnLairMusic != null){
						OnLairMusic();
					}
				} catch (System.Exception e){}
                break;
            case TRASHCRABMUSIC:
                try{
					if (OnTrashCrabMusic != null){
						OnTrashCrabMusic();
					}
				} catch (System.Exception e){}
                break;
		}
            // A fade already in progress is cut short by silencing and stopping the player at
            // once.
            if (changingMusic)
            {
                musicPlayer.volume = 0;
                musicPlayer.Stop();
            }
            // Waits half a second before starting the fade.
            yield return new WaitForSeconds(.5f);
            // Fading at 2 units per second, a start volume of 1 reaches 0.01 after about 0.5
            // seconds.
            while (musicPlayer.volume > .01)
            {
                changingMusic = true;
                musicPlayer.volume = Mathf.MoveTowards(musicPlayer.volume, 0, Time.deltaTime * 2);
                yield return null;
            }
            // The new clip starts at near-zero volume; clearing changingMusic then lets Update
            // raise it.
            musicPlayer.Stop();
            musicPlayer.clip = desiredClip;
            musicPlayer.Play();
            changingMusic = false;
        }
        else if (desiredClip == null)
        {
            Debug.LogError("AudioClip desiredCli was null when running MusicManagerBehavior.FadeOutChangeMusic()");
        }
        
    }

    /// <summary>
    /// Runs every frame and raises the volume whenever no fade-out is active, so a finished change
    /// ramps back up to full volume.
    /// </summary>
    void Update () {
        // cHecK IF FADING FROM ONE TO THE OTHER
        if (!changingMusic)
        {
            FadeIn();
        }
    }

    /// <summary>
    /// Moves a tenth of the remaining gap per frame, so the rate depends on frame rate: from 0 the
    /// volume is 0.1 after one frame, 0.19 after two and about 0.65 after ten.
    /// </summary>
    void FadeIn()
    {
        musicPlayer.volume = Mathf.Lerp(musicPlayer.volume, 1, .1f);
    }
    

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Reads the arguments in the order CallRpcChangeMusicToSea wrote them; the uint-to-int cast
    /// restores the int that was cast to uint on the sending side.
    /// </summary>
    protected static void InvokeRpcRpcChangeMusicToSea(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcChangeMusicToSea called on server.");
        }
        else
        {
            ((MusicManagerBehavior)obj).RpcChangeMusicToSea((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Reads waterLayer first and caveType second, matching the write order in
    /// CallRpcChangeMusictoCave.
    /// </summary>
    protected static void InvokeRpcRpcChangeMusictoCave(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcChangeMusictoCave called on server.");
        }
        else
        {
            ((MusicManagerBehavior)obj).RpcChangeMusictoCave((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Same pattern for the boss music RPC: it logs an error when no client is active and otherwise
    /// calls the handler with the unpacked water layer.
    /// </summary>
    protected static void InvokeRpcRpcChangeMusicToBoss(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcChangeMusicToBoss called on server.");
        }
        else
        {
            ((MusicManagerBehavior)obj).RpcChangeMusicToBoss((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcChangeMusicToGameOver(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcChangeMusicToGameOver called on server.");
        }
        else
        {
            ((MusicManagerBehavior)obj).RpcChangeMusicToGameOver((int)reader.ReadPackedUInt32());
        }
    }

    protected static void InvokeRpcRpcChangeMusicToBossKilled(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcChangeMusicToBossKilled called on server.");
        }
        else
        {
            ((MusicManagerBehavior)obj).RpcChangeMusicToBossKilled((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// Server-only. It builds the message as two fixed short header values, the RPC id, this
    /// object's netId and then the arguments, and sends it through SendRPCInternal on channel 0.
    /// </summary>
    public void CallRpcChangeMusicToSea(int waterLayer)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcChangeMusicToSea called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcChangeMusicToSea);
        // The netId lets each client route the call to its copy of this object.
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)waterLayer);
        SendRPCInternal(networkWriter, 0, "RpcChangeMusicToSea");
    }

    /// <summary>
    /// The same layout as the sea RPC, with caveType written after waterLayer; the reader must
    /// consume them in that order.
    /// </summary>
    public void CallRpcChangeMusictoCave(int waterLayer, int caveType)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcChangeMusictoCave called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcChangeMusictoCave);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)waterLayer);
        networkWriter.WritePackedUInt32((uint)caveType);
        SendRPCInternal(networkWriter, 0, "RpcChangeMusictoCave");
    }

    /// <summary>
    /// Boss-fight variant; apart from the id, the message layout matches the sea RPC.
    /// </summary>
    public void CallRpcChangeMusicToBoss(int waterLayer)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcChangeMusicToBoss called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcChangeMusicToBoss);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)waterLayer);
        SendRPCInternal(networkWriter, 0, "RpcChangeMusicToBoss");
    }

    /// <summary>
    /// Game-over variant; the water layer is sent even though the game-over clip does not depend on
    /// it.
    /// </summary>
    public void CallRpcChangeMusicToGameOver(int waterLayer)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcChangeMusicToGameOver called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcChangeMusicToGameOver);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)waterLayer);
        SendRPCInternal(networkWriter, 0, "RpcChangeMusicToGameOver");
    }

    /// <summary>
    /// Boss-killed variant, with the same single-argument layout as the sea RPC.
    /// </summary>
    public void CallRpcChangeMusicToBossKilled(int waterLayer)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcChangeMusicToBossKilled called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcChangeMusicToBossKilled);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)waterLayer);
        SendRPCInternal(networkWriter, 0, "RpcChangeMusicToBossKilled");
    }

    /// <summary>
    /// Assigns each RPC a fixed id and registers the matching InvokeRpc handler for this type. The
    /// CallRpc methods write these same fields, so sender and receiver must agree on the ids.
    /// Finally, it registers the behaviour with NetworkCRC under version 0.
    /// </summary>
    static MusicManagerBehavior()
    {
        kRpcRpcChangeMusicToSea = -441353071;
        NetworkBehaviour.RegisterRpcDelegate(typeof(MusicManagerBehavior), kRpcRpcChangeMusicToSea, InvokeRpcRpcChangeMusicToSea);
        kRpcRpcChangeMusictoCave = 1023940119;
        NetworkBehaviour.RegisterRpcDelegate(typeof(MusicManagerBehavior), kRpcRpcChangeMusictoCave, InvokeRpcRpcChangeMusictoCave);
        kRpcRpcChangeMusicToBoss = 19208282;
        NetworkBehaviour.RegisterRpcDelegate(typeof(MusicManagerBehavior), kRpcRpcChangeMusicToBoss, InvokeRpcRpcChangeMusicToBoss);
        kRpcRpcChangeMusicToGameOver = -216234520;
        NetworkBehaviour.RegisterRpcDelegate(typeof(MusicManagerBehavior), kRpcRpcChangeMusicToGameOver, InvokeRpcRpcChangeMusicToGameOver);
        kRpcRpcChangeMusicToBossKilled = 1237109893;
        NetworkBehaviour.RegisterRpcDelegate(typeof(MusicManagerBehavior), kRpcRpcChangeMusicToBossKilled, InvokeRpcRpcChangeMusicToBossKilled);
        NetworkCRC.RegisterBehaviour("MusicManagerBehavior", 0);
    }
}
