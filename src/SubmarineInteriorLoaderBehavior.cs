/*
 * Keeps the host's lobby submarine choice and scene names in step on every peer through synced
 * variables, and copies them into static fields on NetworkManagerBehavior and
 * LobbyManagerBehavior. On the server, Update checks the static selected scene and the lobby's
 * vessel index each frame. Changes go through the Network* setters, which set dirty bits that
 * OnSerialize sends. Clients read them back in OnDeserialize, which passes them to the hook
 * methods. When the lobby raises its start event, the server waits five seconds, then retries
 * every 0.2 s until NetworkManagerBehavior is ready, then switches every peer to the submarine
 * scene and starts the interior spawn.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

public class SubmarineInteriorLoaderBehavior : NetworkBehaviour {

    //this script will load and unload submarine interiors using a synced string variable
    LobbyManagerBehavior lobbyManagerBehavior;//script on this prefab will not start correctly at the same time as balance manager, so we will reference it once this one starts

    //the only other script that should be calling this is the Submarine Door To Outside script


    public static string selectedSubmarineScene;
    /// <summary>
    /// Holds the value of selectedSubmarineScene from the previous server frame. Update compares
    /// against it and pushes the scene name only on the frame it changes. It starts null, so the
    /// first non-null selection is always pushed.
    /// </summary>
    string selectedSubScenePrevious;//wait to update the subscene until the value changes and then is not null, then set the network sub scene synced variable after that

    /// <summary>
    /// Uses dirty bit 1. Clients get changes through SetLobbySubmarineIndex, which also updates the
    /// lobby sprite.
    /// </summary>
    [SyncVar(hook = "SetLobbySubmarineIndex")]public int currentSubIndex;

    public static SubmarineInteriorLoaderBehavior singleton;

    /// <summary>
    /// Uses dirty bit 4 and bit 8 for the next field. Both hooks act only on clients, and only on
    /// non-empty strings.
    /// </summary>
    [SyncVar(hook = "SetHostCurrentSceneSynced")]public string HostCurrentSceneSynced;
    [SyncVar(hook = "SetHostSubSceneSynced")]public string HostSubSceneSynced;
    /// <summary>
    /// Uses dirty bit 16. The server sets it once the start button event fires; nothing here reads
    /// it.
    /// </summary>
    [SyncVar]public bool hostHitStart;

    private bool subscribedToSceneChange;

    /// <summary>
    /// Records that OnStartServer subscribed to the start button event, so OnDestroy removes that
    /// handler only when it was added.
    /// </summary>
    private bool isServerOriginal;

    /// <summary>
    /// A one-shot flag, so ServerSetInitialValues runs on the first server Update only.
    /// </summary>
    private bool serverSetInitialValues;

    /// <summary>
    /// Uses dirty bit 2. It starts true and is only ever serialized here.
    /// </summary>
    [SyncVar]public bool canEarnDiplomatCheevo = true;

    void Awake()
    {
        // Keeps the latest instance in the static singleton. OnDestroy clears it.
        singleton = this;     
        // Keeps this object alive across the ServerChangeScene call in HostForceLoadSubInterior,
        // so the synced scene names outlive the lobby scene.
        DontDestroyOnLoad(this.gameObject);
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        // Starts the lobby lookup first, so the index hook below can update the sprite if the
        // canvas is already present.
        FindLobbyManager();
        // OnDeserialize writes initial-state values straight into the fields without calling
        // hooks, so these three calls apply them once by hand. On a host the two scene hooks do
        // nothing, because isServer is true.
        SetLobbySubmarineIndex(currentSubIndex);
        SetHostSubSceneSynced(HostSubSceneSynced);
        SetHostCurrentSceneSynced(HostCurrentSceneSynced);
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        isServerOriginal = true;
        // Subscribes to a static event, so OnDestroy must remove it or the handler outlives this
        // object.
        LobbyManagerBehavior.OnStartButtonPressedOverNetwork += InvokeHostLoadSubInterior;
    }

    void Start()
    {
        // Clears the static scene selection whenever a game ends.
        NetworkManagerBehavior.OnGameEnd += ResetAllStatics;//still clear static variable for selected sub difficulty when the game ends and returns to main menu
    }

    void ServerSetInitialValues()
    {
        // Running the current index through the hook sets the lobby's static index and sprite on
        // the host as well.
        SetLobbySubmarineIndex(currentSubIndex);
        NetworkHostCurrentSceneSynced = SceneManager.GetActiveScene().name;
        // The scene hooks skip the server, so the host copies each value into
        // NetworkManagerBehavior's statics itself, here and on the sub-scene line below.
        NetworkManagerBehavior.currentScene = HostCurrentSceneSynced;
        NetworkHostSubSceneSynced = selectedSubmarineScene;
        NetworkManagerBehavior.submarineScene = HostSubSceneSynced;
    }

    public void ResetAllStatics()
    {
        // Because this static lives on the class, clearing it affects any later instance. On the
        // server, Update then sees the change and pushes null, which the client hook ignores.
        selectedSubmarineScene = null;
    }

    void OnDestroy()
    {
        // Stops pending FindLobbyManager and HostForceLoadSubInterior retries, so they cannot run
        // on a destroyed object.
        CancelInvoke();
        singleton = null;
        NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
        if (isServerOriginal)
        {
            LobbyManagerBehavior.OnStartButtonPressedOverNetwork -= InvokeHostLoadSubInterior;
        }
    }

    void FindLobbyManager()
    {
        // Looks the canvas up by name. If it is missing, this retries every 0.15 s with no limit
        // until it appears.
        GameObject item = GameObject.Find("LobbyMenuCanvas");

        if (item != null)
        {
            lobbyManagerBehavior = item.GetComponent<LobbyManagerBehavior>();
            Debug.Log("SubmarineInteriorLoaderBehavior found LobbyManagerBehavior.");
        }
        else
        {
            Invoke("FindLobbyManager", 0.15f);
        }
    }

    /// <summary>
    /// Called from the client hook, OnStartClient, ServerSetInitialValues and the host's setter.
    /// The static index is written even when the lobby canvas has not been found yet.
    /// </summary>
    void SetLobbySubmarineIndex(int index)//call this on only the server with command to change it on all lobby clients and actually change the display silly
    {
        // On a host, the setter calls back into this method. syncVarHookGuard is already set on
        // that path, so the call does not repeat.
        NetworkcurrentSubIndex = index;
        LobbyManagerBehavior.selectedVesselIndex = index;

        if (lobbyManagerBehavior != null)
        {
            lobbyManagerBehavior.SetVesselSprite(index);
        }
    }

    void Update()
    {
        if (isServer)
        {
            if (!serverSetInitialValues)
            {
                serverSetInitialValues = true;
                ServerSetInitialValues();
            }

            // The lobby UI writes its choice only to the static field. The server copies it into
            // the synced variable here, and the host's setter then refreshes the sprite through
            // the hook.
            if (currentSubIndex != LobbyManagerBehavior.selectedVesselIndex)
            {
                NetworkcurrentSubIndex = LobbyManagerBehavior.selectedVesselIndex;
            }

            if (selectedSubScenePrevious != selectedSubmarineScene)
            {
                NetworkHostSubSceneSynced = selectedSubmarineScene;
                NetworkManagerBehavior.submarineScene = HostSubSceneSynced;
            }
            // Updated on every server frame, whether or not the value changed, so a change is
            // pushed exactly once.
            selectedSubScenePrevious = selectedSubmarineScene;
        }
    }

    void InvokeHostLoadSubInterior()//this should be called by LobbyManagerBehavior when the server starts the game 
    {
        if (isServer)
        {
            // Re-sending the scene just before the wait makes sure clients hold the latest choice
            // before the scene switch.
            NetworkhostHitStart = true;
            NetworkHostSubSceneSynced = selectedSubmarineScene;
            //wait until it confirms it's ready to do and then move on
            Invoke("HostForceLoadSubInterior", 5.0f);
        }
    }

    //this will check to make sure everyone is ready and loaded into the main scene, then transition all players to the sub interior scene, then start teh spawn sub enm
    void HostForceLoadSubInterior()
    {
        // Retries every 0.2 s until NetworkManagerBehavior reports it is ready. There is no
        // attempt limit.
        if (NetworkManagerBehavior.readyToCreateSubInterior)
        {
            // The current-scene name is updated before ServerChangeScene, so clients learn the
            // target scene from the synced variable as well as from the scene change.
            NetworkHostCurrentSceneSynced = selectedSubmarineScene;

            // If the lobby singleton exists, it is told to write out the current scenes.
            if (TeldavikSteamLobbyAttempt.singleton != null)
            {
                TeldavikSteamLobbyAttempt.singleton.HostWriteCurrentScenes();
            }

            NetworkManager.singleton.ServerChangeScene(selectedSubmarineScene);
            // The interior spawn coroutine starts right after the scene change is requested, on
            // the NetworkManagerBehavior attached to the network manager.
            NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().StartSpawnSubInteriorCoroutine();
        }
        else
        {
            //try not to be stuck in without infinte loop
            Invoke("HostForceLoadSubInterior", 0.2f);
        }
    }

    void DestroySelf()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    void SetHostCurrentSceneSynced(string input)
    {
        // On a client, the setter does not call this hook again, because
        // NetworkServer.localClientActive is false there.
        if (!isServer && !string.IsNullOrEmpty(input))//only do this on clients when updating from hook
        {
            NetworkHostCurrentSceneSynced = input;
            NetworkManagerBehavior.currentScene = input;
        }
    }

    void SetHostSubSceneSynced(string input)
    {
        if (!isServer && !string.IsNullOrEmpty(input))//only do this on clients when updating from hook
        {
            NetworkHostSubSceneSynced = input;
            NetworkManagerBehavior.submarineScene = input;
        }
    }

    private void UNetVersion()
    {
    }

    public int NetworkcurrentSubIndex
    {
        get
        {
            return this.currentSubIndex;
        }
        [param: In]
        set
        {
            int num = value;
            ref int local = ref this.currentSubIndex;
            uint dirtyBit = 1U;
            // On a host the setter runs the hook locally, since the host receives no network
            // update for its own change. syncVarHookGuard stops the hook's own setter call from
            // calling it again.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                this.SetLobbySubmarineIndex(value);
                base.syncVarHookGuard = false;
            }
            // SetSyncVar stores the value and marks bit 1 dirty, so the next OnSerialize includes
            // it.
            base.SetSyncVar<int>(num, ref local, dirtyBit);
        }
    }

    public bool NetworkcanEarnDiplomatCheevo
    {
        get
        {
            return this.canEarnDiplomatCheevo;
        }
        [param: In]
        set
        {
            base.SetSyncVar<bool>(value, ref this.canEarnDiplomatCheevo, 2U);
        }
    }

    public string NetworkHostCurrentSceneSynced
    {
        get
        {
            return this.HostCurrentSceneSynced;
        }
        [param: In]
        set
        {
            string text = value;
            ref string local = ref this.HostCurrentSceneSynced;
            uint dirtyBit = 4U;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                this.SetHostCurrentSceneSynced(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar<string>(text, ref local, dirtyBit);
        }
    }

    public string NetworkHostSubSceneSynced
    {
        get
        {
            return this.HostSubSceneSynced;
        }
        [param: In]
        set
        {
            string text = value;
            ref string local = ref this.HostSubSceneSynced;
            uint dirtyBit = 8U;
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                this.SetHostSubSceneSynced(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar<string>(text, ref local, dirtyBit);
        }
    }

    public bool NetworkhostHitStart
    {
        get
        {
            return this.hostHitStart;
        }
        [param: In]
        set
        {
            base.SetSyncVar<bool>(value, ref this.hostHitStart, 16U);
        }
    }

    /// <summary>
    /// A full write sends all five values in a fixed order with no mask. A delta write sends the
    /// dirty mask once, before the first dirty value, then each dirty value in ascending bit order.
    /// For example, mask 12 writes 12, then HostCurrentSceneSynced, then HostSubSceneSynced. If
    /// nothing is dirty, it writes the mask anyway and returns false.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.WritePackedUInt32((uint)this.currentSubIndex);
            writer.Write(this.canEarnDiplomatCheevo);
            writer.Write(this.HostCurrentSceneSynced);
            writer.Write(this.HostSubSceneSynced);
            writer.Write(this.hostHitStart);
            return true;
        }
        bool flag = false;
        if ((base.syncVarDirtyBits & 1U) != 0U)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)this.currentSubIndex);
        }
        if ((base.syncVarDirtyBits & 2U) != 0U)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(this.canEarnDiplomatCheevo);
        }
        if ((base.syncVarDirtyBits & 4U) != 0U)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(this.HostCurrentSceneSynced);
        }
        if ((base.syncVarDirtyBits & 8U) != 0U)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(this.HostSubSceneSynced);
        }
        if ((base.syncVarDirtyBits & 16U) != 0U)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(this.hostHitStart);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return flag;
    }

    /// <summary>
    /// Reads values in the same order OnSerialize wrote them, so the two must change together.
    /// Initial state goes straight into the fields without hooks, which is why OnStartClient runs
    /// them. Deltas for bits 1, 4 and 8 go through hooks, while bits 2 and 16 are assigned
    /// directly.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            this.currentSubIndex = (int)reader.ReadPackedUInt32();
            this.canEarnDiplomatCheevo = reader.ReadBoolean();
            this.HostCurrentSceneSynced = reader.ReadString();
            this.HostSubSceneSynced = reader.ReadString();
            this.hostHitStart = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            this.SetLobbySubmarineIndex((int)reader.ReadPackedUInt32());
        }
        if ((num & 2) != 0)
        {
            this.canEarnDiplomatCheevo = reader.ReadBoolean();
        }
        if ((num & 4) != 0)
        {
            this.SetHostCurrentSceneSynced(reader.ReadString());
        }
        if ((num & 8) != 0)
        {
            this.SetHostSubSceneSynced(reader.ReadString());
        }
        if ((num & 16) != 0)
        {
            this.hostHitStart = reader.ReadBoolean();
        }
    }
}
