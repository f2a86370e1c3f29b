/*
 * Base behaviour for networked consoles that the local player walks up to and uses. Start calls
 * InitializeConsole, which locates the local player and SubStats, spawns the occupied light and
 * queues registration with GameControllerBehavior. Each frame a subclass's FixedUpdate fills
 * playersColliding through ListenForPlayerOverlap, and its Update calls ListenForEngageDisengage
 * and ListenForDeathOrDisconnect. Those methods turn Interact presses into access requests sent
 * through PlayerNetworking. Engage and Disengage set the synced occupied flag, recolour the light
 * and hold or release the player. Short-outs begin with the server calling CallRpcShortOut and end
 * after a delay through CallRpcStopShortingOut.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.UI;

[NetworkSettings(channel = 3, sendInterval = 0.05f)]
public partial class Console : NetworkBehaviour
{
    /// <summary>
    /// Written through Networkoccupied so dirty bit 1 is set and OnSerialize includes it.
    /// </summary>
    [SyncVar]
    public bool occupied;

    /// <summary>
    /// Written through NetworkisShortingOut (dirty bit 2). While true, RpcShortOut ignores further
    /// short-outs.
    /// </summary>
    [SyncVar]
    public bool isShortingOut;

    /// <summary>
    /// When false, RpcShortOut does nothing on this console.
    /// </summary>
    public bool canBeShortedOut = true;
    /// <summary>
    /// Set false for 0.2 s after each Interact request, with ResetCanInteract restoring it, so one
    /// key press is not acted on twice.
    /// </summary>
    public bool canInteractWithConsole = true;

    //My base class for all power console behavior
    public NetworkIdentity myNetworkIdentity;
    public NetworkInstanceId myNetID;
    public NPC_Module myNPC;
    public SubStats subStats;

    /// <summary>
    /// Refilled in FixedUpdate by ListenForPlayerOverlap and read by ListenForEngageDisengage.
    /// </summary>
    public Collider2D[] playersColliding;
    public MoveCharacter moveCharacter;
    public float collisionXOffset1;
    public float collisionXOffset2;
    public float collisionYOffset1;
    public float collisionYOffset2;
    /// <summary>
    /// ULPoint and BRPoint are opposite corners of the rectangle scanned for overlapping colliders.
    /// </summary>
    public Transform ULPoint;
    public Transform BRPoint;
    public ConsoleOccupiedLightBehavior myLight;
    /// <summary>
    /// Reset to 0 on every Engage and Disengage.
    /// </summary>
    public float timeWaitedForResponse = 0f;
    /// <summary>
    /// The current occupant, or null when free; during a short-out it is this console's own
    /// GameObject.
    /// </summary>
    public GameObject playerUsing;
    /// <summary>
    /// The local player, filled by FindMyPlayer's retry loop. Only this player's overlap and key
    /// presses are acted on.
    /// </summary>
    public GameObject myPlayer;
    public GameObject interactionHighlight;
    public GameObject consoleOccupiedLight;
    public Vector3 occupiedLightOffset;
    /// <summary>
    /// RPC ids written into each outgoing RPC message and mapped to their Invoke handlers in the
    /// static constructor.
    /// </summary>
    private static int kRpcRpcShortOut;
    private static int kRpcRpcStopShortingOut;

    void Start()
    {
        InitializeConsole();
    }

    public virtual void OnDisable()
    {
        // Cancels pending Invoke retries and ResetCanInteract, and stops HoldPlayer, the
        // registration coroutine and any short-out timer.
        CancelInvoke();
        StopAllCoroutines();
    }

    public void InitializeConsole()
    {
        // Registration runs 60 frames later; if the console is disabled before then,
        // StopAllCoroutines means it is never added.
        StartCoroutine(RegisterSelfToGameController());

        // FindMyPlayer and FindSubStats reschedule themselves until the globals they read exist.
        FindMyPlayer();
        FindSubStats();
        myNetworkIdentity = GetComponent<NetworkIdentity>();
        myNetID = myNetworkIdentity.netId;

        //Instantiate and get LightBehavior if ConsoleOccupied is assigned in Inspector
        if(consoleOccupiedLight != null)
        {
            // The field now points at the new child instance rather than the Inspector prefab.
            consoleOccupiedLight = Instantiate(consoleOccupiedLight);
            consoleOccupiedLight.transform.parent = transform;
            consoleOccupiedLight.transform.localPosition = occupiedLightOffset;
            myLight = consoleOccupiedLight.GetComponent<ConsoleOccupiedLightBehavior>();
        }

        // Also reached when no light prefab is assigned; Engage and Disengage then skip the light.
        if(myLight == null)
        {
            Debug.LogWarning(gameObject.name + " console failed to get Occupied Light behavior component.");
        }

        if(interactionHighlight != null)
        {
            // Starts hidden; ListenForEngageDisengage shows or hides it on every call.
            interactionHighlight.SetActive(false);
        }
    }

    public void ListenForPlayerOverlap()
    {
        // Collects every collider inside the axis-aligned rectangle spanned by the two corner
        // points.
        playersColliding = Physics2D.OverlapAreaAll(ULPoint.position, BRPoint.position);
        Debug.DrawLine(ULPoint.position, BRPoint.position);
    }

    //Move the occupying player to this console's position
    public IEnumerator HoldPlayer()
    {
        // Only x is pulled toward the console; y is left as it is. The loop ends on the first
        // frame after occupied becomes false.
        float x;
        while (occupied)
        {
            // Closes a fixed fraction of the gap each frame. At 60 fps t ≈ 0.167, so a player 1
            // unit away moves about 0.167, then 0.139, easing in.
            x = Mathf.Lerp(playerUsing.transform.position.x, transform.position.x, Time.deltaTime * 10);

            playerUsing.transform.position = new Vector2(x, playerUsing.transform.position.y);

            yield return null;
        }
    }

    //These next four functions for USING consoles are enormously important
    //They are meant to be overridden by subclasses 
    public virtual void Engage(GameObject newPlayerUsing)
    {
        // The setter also marks dirty bit 1 for synchronisation.
        Networkoccupied = true;

        //Change console light to red
        if(myLight != null)
        {
            myLight.TurnRed();
        }
        playerUsing = newPlayerUsing;
        // Kept so Disengage can release the same MoveCharacter. If the user has none, it is
        // neither flagged on-console nor held.
        moveCharacter = playerUsing.GetComponent<MoveCharacter>();
        timeWaitedForResponse = 0;
        if(moveCharacter != null)
        {
            moveCharacter.SetOnConsole(true);
            StartCoroutine(HoldPlayer());
        }
    }

    public virtual void Disengage()
    {
        Networkoccupied = false;

        //Change console light to green
        if(myLight != null)
        {
            myLight.TurnGreen();
        }
        playerUsing = null;
        timeWaitedForResponse = 0;
        if(moveCharacter != null)
        {
            // Releases the MoveCharacter stored by the last Engage; the field itself is not
            // cleared.
            moveCharacter.SetOnConsole(false);
        }
    }

    [ClientRpc]
    public void RpcShortOut(float shortOutTime)
    {
        // Runs on each client that receives the RPC; the guard makes a second short-out during an
        // active one a no-op.
        if(canBeShortedOut && !isShortingOut)
        {
            NetworkisShortingOut = true;
            // Disengage first frees the current user. Engage then marks the console occupied by
            // itself, so the occupied check stops players engaging it.
            Disengage();
            Engage(gameObject);
            // Only the server schedules the end, so the stop RPC is sent once.
            if(isServer)
            {
                StartCoroutine(CallStopShortingOut(shortOutTime));
            }
        }
    }

    public IEnumerator CallStopShortingOut(float shortOutTime)
    {
        // shortOutTime is in scaled seconds.
        yield return new WaitForSeconds(shortOutTime);
        CallRpcStopShortingOut();
    }

    [ClientRpc]
    public void RpcStopShortingOut()
    {
        // Clears the flag and frees the console: light green, playerUsing null.
        NetworkisShortingOut = false;
        Disengage();
    }

    //If there's a player overlapping this console, engage it when "Interact" is pressed
    //If the player is currently using this console, disengage it when "Interact" is pressed
    public void ListenForEngageDisengage()
    {
        //Go through the array of colliders within the area, if a player is found simulate
        //that player pressing the interact button over the console

        bool canEngageHere = false;

        // No action while chatting, when nothing overlaps, or during the 0.2 s cooldown.
        if(!ChatBoxSwitch.isChatting && playersColliding.Length > 0 && canInteractWithConsole)
        {
            //We have a player over us
            foreach(Collider2D col in playersColliding)
            {
                // Only the local player's collider counts here.
                if(col != null && col.gameObject.tag == "Player" && col.gameObject == myPlayer)
                {
                    // The highlight also shows on an occupied PowerConsole when the player holds a
                    // battery, since battery placement does not need the console free.
                    HandleWeapons playerHandleWeapons = myPlayer.GetComponent<HandleWeapons>();

                    //But is the console available?
                    if(occupied == false || ((GetComponent<PowerConsole>() != null && playerHandleWeapons.holdingBattery)))
                    {
                        //Nothing else is using the console, proceed
                        canEngageHere = true;
                    }

                    //Trying to interact?
                    if(hardInput.GetKeyDown("Interact") && !MoveCharacter.viewingSub)
                    {
                        //Special Case, are we trying to repair a power console with a battery?
                        if(playerHandleWeapons.holdingBattery && GetComponent<PowerConsole>() != null)
                        {
                            // Battery placement takes priority over engaging. The local
                            // held-battery state is cleared right after the request, and break
                            // stops scanning after one action.
                            GetComponent<PowerConsole>().RequestPlaceBattery(myPlayer);
                            canInteractWithConsole = false;
                            Invoke("ResetCanInteract", 0.2f);

                            playerHandleWeapons.holdingBattery = false;
                            playerHandleWeapons.batteryHeld = null;
                            break;
                        }
                        //Normal Case, try to engage the console
                        else if(!occupied && playerHandleWeapons.canUseArms)
                        {
                            //Send request to engage through playerNetworking
                            PlayerNetworking pNW = NetworkManagerBehavior.myPlayerNetworking;
                            // Normal engage needs a free console and canUseArms. The local player
                            // is flagged on-console before the request is sent.
                            MoveCharacter moveChar = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();

                            if(moveChar != null)
                            {
                                moveChar.SetOnConsole(true);
                            }

                            // true asks for access; the same call with false below asks for
                            // release.
                            pNW.CallCmdRequestConsoleAccess(gameObject, NetworkManagerBehavior.myLocalPlayer, true);
                            canInteractWithConsole = false;
                            Invoke("ResetCanInteract", 0.2f);
                            break;
                        }
                    }
                }
            }
        }

        //If I'm using this console already and want to stop using it, stop
        if(occupied && playerUsing == myPlayer && !ChatBoxSwitch.isChatting && canInteractWithConsole && hardInput.GetKeyDown("Interact"))
        {
            //Stop using the console
            PlayerNetworking pNW = NetworkManagerBehavior.myPlayerNetworking;
            // Release is checked outside the overlap loop, so the occupant can leave without
            // overlapping. If the loop already sent a request this call, canInteractWithConsole is
            // false and this is skipped.
            MoveCharacter moveChar = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();

            if(moveChar != null)
            {
                moveChar.SetOnConsole(false);
            }

            pNW.CallCmdRequestConsoleAccess(gameObject, NetworkManagerBehavior.myLocalPlayer, false);
            canInteractWithConsole = false;
            Invoke("ResetCanInteract", 0.2f);
        }

        //Highlight interaction if canEngageHere
        if(canEngageHere)
        {
            // canEngageHere stays false unless the local player overlapped and the console was
            // available this call.
            interactionHighlight.SetActive(true);
        }
        else
        {
            interactionHighlight.SetActive(false);
        }
    }

    /// <summary>
    /// Invoked 0.2 s after each request to re-enable interaction.
    /// </summary>
    private void ResetCanInteract()
    {
        canInteractWithConsole = true;
    }

    public void ListenForDeathOrDisconnect()
    {
        //Party of one?
        if(occupied)
        {
            // A destroyed occupant compares equal to null under Unity's == operator, so that case
            // falls to the else branch and frees the console locally.
            if(playerUsing != null)
            {
                // Only the local player's own death sends a release request; during a short-out
                // playerUsing is the console, so nothing happens.
                if(playerUsing == NetworkManagerBehavior.myLocalPlayer)
                {
                    HealthController playerHealth = playerUsing.GetComponent<HealthController>();
                    if(playerHealth != null && playerHealth.dead)
                    {
                        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestConsoleAccess(gameObject, NetworkManagerBehavior.myLocalPlayer, false);
                        Disengage();
                    }
                }
            }
            else
            {
                Disengage();
            }
        }
    }

    public void FindMyPlayer()
    {
        if(NetworkManagerBehavior.myLocalPlayer != null)
        {
            myPlayer = NetworkManagerBehavior.myLocalPlayer;
        }

        if (myPlayer == null)
        {
            // Retries after twice the last frame's duration until the local player exists.
            Invoke("FindMyPlayer", Time.deltaTime * 2);
        }
    }

    public void FindSubStats()
    {
        subStats = GameControllerBehavior.subStats;

        if (subStats == null)
        {
            // Retries after one frame's duration until GameControllerBehavior.subStats is set.
            Invoke("FindSubStats", Time.deltaTime);
        }
    }

    IEnumerator RegisterSelfToGameController()
    {
        // Waits 60 frames, about one second at 60 fps, before adding this console to AllConsoles.
        int i = 60;

        while (i > 0)
        {
            i--;
            yield return null;
        }

        GameControllerBehavior.AllConsoles.Add(this);
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Writes go through SetSyncVar with bit 1 so the change is marked for sending.
    /// </summary>
    public bool Networkoccupied
    {
        get
        {
            return occupied;
        }
        set
        {
            SetSyncVar(value, ref occupied, 1u);
        }
    }

    /// <summary>
    /// Same as Networkoccupied, using dirty bit 2.
    /// </summary>
    public bool NetworkisShortingOut
    {
        get
        {
            return isShortingOut;
        }
        set
        {
            SetSyncVar(value, ref isShortingOut, 2u);
        }
    }

    /// <summary>
    /// Receiver-side handler: reads the float written by CallRpcShortOut and runs RpcShortOut, or
    /// logs an error when no client is active.
    /// </summary>
    protected static void InvokeRpcRpcShortOut(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShortOut called on server.");
        }
        else
        {
            ((Console)obj).RpcShortOut(reader.ReadSingle());
        }
    }

    /// <summary>
    /// Receiver-side handler for the argument-free stop RPC.
    /// </summary>
    protected static void InvokeRpcRpcStopShortingOut(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcStopShortingOut called on server.");
        }
        else
        {
            ((Console)obj).RpcStopShortingOut();
        }
    }

    /// <summary>
    /// Server-only sender. Writes two header shorts, the packed RPC id, this object's netId, then
    /// shortOutTime, and sends on channel 0. The reader in InvokeRpcRpcShortOut must read in this
    /// order.
    /// </summary>
    public void CallRpcShortOut(float shortOutTime)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShortOut called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcShortOut);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(shortOutTime);
        SendRPCInternal(networkWriter, 0, "RpcShortOut");
    }

    /// <summary>
    /// Same layout as CallRpcShortOut, with no argument after the netId.
    /// </summary>
    public void CallRpcStopShortingOut()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcStopShortingOut called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcStopShortingOut);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "RpcStopShortingOut");
    }

    /// <summary>
    /// Maps each RPC id to its Invoke handler for the Console type, then registers the behaviour
    /// with NetworkCRC.
    /// </summary>
    static Console()
    {
        kRpcRpcShortOut = 1402734261;
        NetworkBehaviour.RegisterRpcDelegate(typeof(Console), kRpcRpcShortOut, InvokeRpcRpcShortOut);
        kRpcRpcStopShortingOut = -1896224870;
        NetworkBehaviour.RegisterRpcDelegate(typeof(Console), kRpcRpcStopShortingOut, InvokeRpcRpcStopShortingOut);
        NetworkCRC.RegisterBehaviour("Console", 0);
    }

    /// <summary>
    /// With forceAll, both bools are written unconditionally. Otherwise the dirty mask is written
    /// once, followed only by the changed values in bit order. For example, if only isShortingOut
    /// changed, the output is mask 2 and then one bool. When nothing changed it writes the mask
    /// alone and returns false.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(occupied);
            writer.Write(isShortingOut);
            return true;
        }
        bool flag = false;
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(occupied);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(isShortingOut);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    /// <summary>
    /// Mirrors OnSerialize field order. It assigns the fields directly, bypassing the Network
    /// setters so nothing is re-marked dirty.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            occupied = reader.ReadBoolean();
            isShortingOut = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            occupied = reader.ReadBoolean();
        }
        if ((num & 2) != 0)
        {
            isShortingOut = reader.ReadBoolean();
        }
    }
}
