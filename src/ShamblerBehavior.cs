/*
 * Runs a networked grabbing enemy. On the server it spawns one randomly chosen dimension prefab
 * and removes a configured object, and a timer then limits how long the enemy can capture before
 * it leaves and is destroyed. A collider overlap makes the local player's client, or the server
 * for NPCs, send a grab request through the local player's networking command.
 * RpcShamblerGrabPlayer, sent through CallRpcShamblerGrabPlayer, then grabs or releases on every
 * client. While a victim is held, LateUpdate pins it to holdPlayerPoint and asks for release once
 * the victim is dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class ShamblerBehavior : NetworkBehaviour
{
    /// <summary>
    /// The animator is driven through its "CaughtPlayer" and "Exit" bools.
    /// </summary>
    [Header("Rig in inspector")]
    public Animator anim;

    /// <summary>
    /// LateUpdate reads this every frame and forces its speed to zero while a victim is held or
    /// Exit is set.
    /// </summary>
    public InteriorEnemySwimBehavior swimBehavior;
    public Transform holdPlayerPoint;

    /// <summary>
    /// Set as soon as a capture is attempted and again when the RPC arrives. This class never sets
    /// it back to false, so later overlaps are ignored and the timeout skips its leave step.
    /// </summary>
    public bool capturedVictim;
    /// <summary>
    /// Makes sure the release command for a dead victim is sent once rather than every frame.
    /// </summary>
    private bool sentRequestForLetGo;

    private HandleCaves playerHoldingHandleCaves;

    public GameObject playerHolding;
    public GameObject[] shamblerDimensions;
    private GameObject instantiatedDimension;
    public GameObject netObjectToDestroyOnArrival;

    /// <summary>
    /// Hash that identifies RpcShamblerGrabPlayer on the wire. It is assigned in the static
    /// constructor.
    /// </summary>
    private static int kRpcRpcShamblerGrabPlayer;

    /// <summary>
    /// Server-only setup. shamblerDimensions needs at least one entry because the integer
    /// Random.Range upper bound is exclusive: with 3 prefabs the index is 0, 1 or 2.
    /// </summary>
    public override void OnStartServer()
    {
        base.OnStartServer();

        GameObject dimensionToSpawn = shamblerDimensions[Random.Range(0, shamblerDimensions.Length)]; 
        instantiatedDimension = Instantiate(dimensionToSpawn, GameControllerBehavior.shamblerDimensionSpawnPoint.transform.position, Quaternion.identity);

        NetworkServer.Spawn(instantiatedDimension);

        // The object is damaged for 9999 if it takes damage, or network-destroyed if it only has a
        // NetworkIdentity. Otherwise it is left alone.
        if (netObjectToDestroyOnArrival != null)
        {
            IDamageable damageable = netObjectToDestroyOnArrival.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.ApplyDamage(9999, true, transform.position, gameObject, true);
            }
            else if (netObjectToDestroyOnArrival.GetComponent<NetworkIdentity>() != null)
            {
                NetworkServer.Destroy(netObjectToDestroyOnArrival);
            }
        }
    }

    [Header("Adjustable settings")]
    public float lifespanBeforeAutoDisappear = 10f;

    /// <summary>
    /// Cleared by the timeout so that a shambler about to leave cannot start new captures.
    /// </summary>
    private bool canCapture = true;

    private void Start()
    {
        StartCoroutine(ShamblerTimeoutRoutine());
    }

    /// <summary>
    /// Releasing first restores the victim's movement or weapon, so the victim is not left
    /// incapacitated when this object goes away.
    /// </summary>
    private void OnDisable()
    {
        LetGo();

        StopAllCoroutines();
        CancelInvoke();
    }

    /// <summary>
    /// With the default 10s lifespan, capturing stops at 10s. At 13s the Exit animation starts if
    /// nothing was captured, and at 23s the server destroys the object whether or not anything was
    /// caught.
    /// </summary>
    IEnumerator ShamblerTimeoutRoutine()
    {
        yield return new WaitForSeconds(lifespanBeforeAutoDisappear);
        canCapture = false;

        yield return new WaitForSeconds(3f);

        if (!capturedVictim && isServer) //Only the server can call RPC-s in this case!
        {
            RpcLeaveAndDelete();
        }

        yield return new WaitForSeconds(10f);

        //The host can delete the object either way, though.
        if (isServer)
        {
            NetworkServer.Destroy(gameObject);
        }
    }

    //Shambler animators should all have the bool of exit, the last scene of their animation. 
    [ClientRpc]
    void RpcLeaveAndDelete()
    {
        anim.SetBool("Exit", true);
    }

    public void EvaluateShamblerGrabColliderOverlap(Collider2D collision)
    {
        //Don't allow captures if a player is currently being held, or if canCapture is shut off. 
        if (!capturedVictim && canCapture)
        {
            // Uses the root object, since the overlapping collider may sit on a child of the
            // character.
            GameObject potentialPlayerGrab = collision.transform.root.gameObject;

            NPC_Module_AI potentialNPCGrab = potentialPlayerGrab.GetComponent<NPC_Module_AI>();

            bool incapacitated = false;

            MoveCharacter m_Char = potentialPlayerGrab.GetComponent<MoveCharacter>();

            // Victims already held by an enemy, or NPCs that are disarmed, are skipped.
            if (m_Char != null && m_Char.incapacitatedByEnemy)
            {
                incapacitated = true;
            }

            if (potentialNPCGrab != null && potentialNPCGrab.GetDisarmed())
            {
                incapacitated = true;
            }

            if (!incapacitated)
            {
                bool doGrab = false;

                //If it's a player. 
                if (potentialPlayerGrab == NetworkManagerBehavior.myLocalPlayer)
                {
                    doGrab = true;
                }
                //If it's an NPC.
                else if (isServer && potentialNPCGrab != null)
                {
                    doGrab = true;
                }

                if (doGrab)
                {
                    // Set before the server answers so that overlaps on the following frames do
                    // not send duplicate requests.
                    capturedVictim = true;

                    // Any console the victim is sitting at is released before the grab request is
                    // sent.
                    KickGrabbedPlayerOffConsoles(potentialPlayerGrab);

                    // false marks this as a grab rather than a release.
                    NetworkManagerBehavior.myPlayerNetworking.CmdRequestGrabbedByShambler(potentialPlayerGrab, gameObject, false);
                }
            }
        }
    }

    [ClientRpc]
    public void RpcShamblerGrabPlayer(GameObject playerRequesting, bool letGo)
    {
        if (!letGo)
        {
            if (swimBehavior != null)
            {
                swimBehavior.temporaryStop = true;
            }

            playerHolding = playerRequesting;

            if (playerHolding != null)
            {
                playerHoldingHandleCaves = playerHolding.GetComponent<HandleCaves>();
            }

            capturedVictim = true;
            anim.SetBool("CaughtPlayer", true);

            // Assumes a single ShamblerDimension exists and records the victim on it.
            ShamblerDimension sD = FindObjectOfType<ShamblerDimension>();

            if (sD != null)
            {
                sD.victim = playerRequesting;
            }

            if (playerRequesting != null)
            {
                GrabPlayer(playerRequesting);
            }
        }
        else
        {
            LetGo();
            playerHolding = null;
        }
    }

    //Called by a shambler animation event when the Shambler is beginning to leave this dimension. 
    public void MoveToShamblerDimension()
    {
        // Teleports to the dimension's spawn point. The held victim follows on the next
        // LateUpdate, and the local victim's camera is snapped to it with its z kept.
        DimensionPlayerSpawnPoint dimSpawns = FindObjectOfType<DimensionPlayerSpawnPoint>();

        if (dimSpawns != null)
        {
            transform.position = dimSpawns.transform.position;

            if (playerHolding != null && playerHolding == NetworkManagerBehavior.myLocalPlayer)
            {
                GameControllerBehavior.interiorCameraFollower.transform.position = new Vector3(playerHolding.transform.position.x, playerHolding.transform.position.y, GameControllerBehavior.interiorCameraFollower.transform.position.z);
            }
        }
    }

    //Called by a shambler animation event - when final frame ends, delete the Shambler. 
    public void DeleteSelf()
    {
        if (isServer)
        {
            NetworkServer.Destroy(gameObject);
        }
    }

    private void KickGrabbedPlayerOffConsoles(GameObject playerRequesting)
    {
        // Sends a console-access request with false for each console whose playerUsing is the
        // victim.
        Console[] consolesWeCanSitDown = FindObjectsOfType<Console>();

        foreach (Console iC in consolesWeCanSitDown)
        {
            if (iC.playerUsing == playerRequesting)
            {
                NetworkManagerBehavior.myPlayerNetworking.CmdRequestConsoleAccess(iC.gameObject, playerRequesting, false);
            }
        }
    }

    /// <summary>
    /// Runs after the frame's movement, so pinning here overrides the victim's own physics and
    /// input for that frame.
    /// </summary>
    private void LateUpdate()
    {
        if (playerHolding != null)
        {
            if (swimBehavior.speed != 0)
            {
                swimBehavior.speed = 0;
            }

            playerHolding.transform.position = holdPlayerPoint.position;

            float zRotation = holdPlayerPoint.rotation.eulerAngles.z;

            // A negative y scale mirrors the sprite, so the angle is reflected: a hold point at
            // 30° gives the victim 150°.
            if (transform.localScale.y < 0)
            {
                zRotation = 180 - zRotation;
            }

            playerHolding.transform.rotation = Quaternion.Euler(0, 0, zRotation);

            Rigidbody2D rB = playerHolding.GetComponent<Rigidbody2D>();
            if (rB != null)
            {
                // Clearing velocity stops the rigidbody from drifting away from the hold point
                // between frames.
                rB.velocity = Vector2.zero;
            }

            //Should come from the server, same as grabbing. 
            //Only generate a call from us, the local player. 
            //Or, if the local player is null, we're the server, and the player is an NPC. 
            if ((NetworkManagerBehavior.myLocalPlayer != null && playerHolding == NetworkManagerBehavior.myLocalPlayer) || (isServer && playerHolding.GetComponent<NPC_Module_AI>() != null))
            {
                // The victim counts as dead if either a player HealthController or an
                // NPC_Module_Health reports dead.
                if ((playerHolding.GetComponent<HealthController>() != null && playerHolding.GetComponent<HealthController>().dead) ||
                    (playerHolding.GetComponent<NPC_Module_Health>() != null && playerHolding.GetComponent<NPC_Module_Health>().dead))
                {
                    if (!sentRequestForLetGo)
                    {
                        sentRequestForLetGo = true;

                        NetworkManagerBehavior.myPlayerNetworking.CmdRequestGrabbedByShambler(playerHolding, gameObject, true);
                    }
                }
            }
        }

        //Should be synchronized via statebased networking. 
        if (anim.GetBool("Exit") && swimBehavior.speed != 0)
        {
            // Exit also freezes swimming so the leaving animation plays in place.
            swimBehavior.speed = 0;
        }
    }

    /// <summary>
    /// Releases any previous victim first so its state is restored before it is replaced. A player
    /// gets its movement flag set, and an NPC's weapon is disabled only on the server instance.
    /// </summary>
    public void GrabPlayer(GameObject playerGrabbing)
    {
        LetGo();
        playerHolding = playerGrabbing;

        MoveCharacter m_Char = playerHolding.GetComponent<MoveCharacter>();

        if (m_Char != null)
        {
            m_Char.incapacitatedByEnemy = true;
        }
        else
        {
            NPC_Module_AI n_AI = playerHolding.GetComponent<NPC_Module_AI>();

            if (n_AI != null && n_AI.isServer)
            {
                n_AI.DisableWeapon();
            }
        }
    }

    /// <summary>
    /// Reverses GrabPlayer and resets rotation. Clearing playerHolding makes later calls do
    /// nothing, so OnDisable and the release RPC can both call it.
    /// </summary>
    public void LetGo()
    {
        if (playerHolding != null)
        {
            playerHolding.transform.rotation = Quaternion.identity; //Now identity.

            MoveCharacter m_Char = playerHolding.GetComponent<MoveCharacter>();

            if (m_Char != null)
            {
                m_Char.incapacitatedByEnemy = false;
            }
            else
            {
                NPC_Module_AI n_AI = playerHolding.GetComponent<NPC_Module_AI>();
                if (n_AI != null && n_AI.isServer)
                {
                    n_AI.EnableWeapon();
                }
            }

            playerHolding = null;
        }
    }

    /// <summary>
    /// Reads the GameObject and then the bool, which must match the order CallRpcShamblerGrabPlayer
    /// writes them.
    /// </summary>
    protected static void InvokeRpcRpcShamblerGrabPlayer(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShamblerGrabPlayer called on server.");
            return;
        }
        ((ShamblerBehavior)obj).RpcShamblerGrabPlayer(reader.ReadGameObject(), reader.ReadBoolean());
    }

    /// <summary>
    /// Server side. Writes the message header, the RPC hash, this object's netId and the arguments,
    /// then sends them on channel 0.
    /// </summary>
    public void CallRpcShamblerGrabPlayer(GameObject playerRequesting, bool letGo)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShamblerGrabPlayer called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)ShamblerBehavior.kRpcRpcShamblerGrabPlayer);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(playerRequesting);
        networkWriter.Write(letGo);
        SendRPCInternal(networkWriter, 0, "RpcShamblerGrabPlayer");
    }

    /// <summary>
    /// Registers InvokeRpcRpcShamblerGrabPlayer under the hash before any instance exists, so
    /// incoming RPC messages with that id reach this class.
    /// </summary>
    static ShamblerBehavior()
    {
        ShamblerBehavior.kRpcRpcShamblerGrabPlayer = 1486305923;
        NetworkBehaviour.RegisterRpcDelegate(typeof(ShamblerBehavior), ShamblerBehavior.kRpcRpcShamblerGrabPlayer, new NetworkBehaviour.CmdDelegate(ShamblerBehavior.InvokeRpcRpcShamblerGrabPlayer));
        NetworkCRC.RegisterBehaviour("ShamblerBehavior", 0);
    }
}
