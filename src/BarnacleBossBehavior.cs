/*
 * Coordinates a boss's mine spawners over the network and softens slow effects applied to it.
 * spawnTimer counts down here but is read and reset by each spawner, so all spawners share one
 * cooldown. A spawner asks RequestAnimationRPC to play its spawn animation. On the server its
 * array index is looked up and sent by ClientRpc, and each client maps that index back into its
 * own mySpawners, so the array order must match on every peer. Slow effects are halved in strength
 * and duration, then shown as a blue tint and slower animation until their timer runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BarnacleBossBehavior : NetworkBehaviour, IMoveSpeedEffects
{
    [Range(2f, 20f)]
    public float minTimeBetweenSpawns = 4f;
    /// <summary>
    /// Public because BarnacleBossSpawnerBehavior resets it after each spawn.
    /// </summary>
    public float spawnTimer;

    public BarnacleBossSpawnerBehavior[] mySpawners;

    [SerializeField] private float moveSpeedEffectTimer;
    [SerializeField] [Header("Watch for debugging")] private float moveSpeedMultiplier = 1f;

    void Start()
    {
        spawnTimer = minTimeBetweenSpawns;
    }

    void Update()
    {
        // The timer stops at or just below zero; spawners treat any value <= 0 as ready.
        if(spawnTimer > 0f)
        {
            spawnTimer -= Time.deltaTime;
        }

        MoveSpeedFX();
    }

    [ClientRpc]
    void RpcSetSpawnerTrigger(int arrayPosOfSpawner)
    {
        if(mySpawners != null)
        {
            // Guards against an index from a server whose array is longer than this client's.
            if(arrayPosOfSpawner < mySpawners.Length)
            {
                mySpawners[arrayPosOfSpawner].TriggerSpawnAnimation();
            }
            else
            {
                Debug.LogError("int arrayPosOfSpawner was out of array bounds when running BarnacleBossBehavior.RpcSetSpawnerTrigger()");
            }
        }
        else
        {
            Debug.LogError("BarnacleBossSpawnerBehavior[] spawners was null when running BarnacleBossBehavior.RpcSetSpawnerTrigger()");
        }
    }

    public void RequestAnimationRPC(BarnacleBossSpawnerBehavior whichSpawner)
    {
        // On clients this method does nothing; only the server resolves and broadcasts the index.
        if (isServer)
        {
            int spawnerPosInArray = 300; //just an arbitrarily high number that I can use for null checking
            for(int i = 0; i < mySpawners.Length; i++)
            {
                if(mySpawners[i] == whichSpawner)
                {
                    spawnerPosInArray = i;
                    break;
                }
            }

            if(spawnerPosInArray != 300)
            {
                CallRpcSetSpawnerTrigger(spawnerPosInArray);
            }
            else
            {
                Debug.LogError("BarnacleBossBehavior couldn't resolve which spawner to send trigger for");
            }
            
        }
    }

    public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer)
    {
        // Example: a multiplier of 0.5 becomes 0.75, and a 4-second timer becomes 2 seconds.
        moveSpeedMultiplier = (newMultiplier + 1f) / 2f; //Less effective for a boss
        moveSpeedEffectTimer = (timer / 2f);            //Same deal here, but for timer.
    }

    //Fades sprites to blue, then back to white, and changes animation speed if appropriate.
    private void MoveSpeedFX()
    {
        // Fetched every frame, and only the first Animator found among the children is driven.
        Animator anim = GetComponentInChildren<Animator>();
        if (moveSpeedEffectTimer > 0f) //If someone applied a MoveSpeed stat, that means the value was not 1.
        {
            moveSpeedEffectTimer -= Time.deltaTime;

            List<SpriteRenderer> childSprites = GetViableChildSprites();
            foreach (SpriteRenderer sprite in childSprites)
            {
                sprite.color = Color.blue;
            }
            if (anim != null)
            {
                anim.speed = moveSpeedMultiplier;
            }
        }
        else if (moveSpeedMultiplier != 1f) //Because the timer runs down at the normal rate, need to make sure we reverse the changed stats
        {
            // Runs once after the timer expires. Setting the multiplier back to 1 first keeps this
            // branch from repeating on later frames.
            moveSpeedMultiplier = 1f;

            List<SpriteRenderer> childSprites = GetViableChildSprites();
            foreach (SpriteRenderer sprite in childSprites)
            {
                sprite.color = Color.white;
            }
            if (anim != null)
            {
                anim.speed = 1f;
            }
        }
    }

    //Get all SpriteRenderers in the object, then discard lights and red sprites
    private List<SpriteRenderer> GetViableChildSprites()
    {
        List<SpriteRenderer> list = new List<SpriteRenderer>();
        SpriteRenderer[] childSprites = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer sprite in childSprites)
        {
            // Sprites on the Lights layer and sprites currently exactly red keep their colour
            // through both the tint and the reset.
            if (sprite.gameObject.layer != LayerMask.NameToLayer("Lights") && sprite.color != Color.red)
            {
                list.Add(sprite);
            }
        }

        return list;
    }

    /// <summary>
    /// Hash that identifies this RPC; it is assigned and registered in the static constructor.
    /// </summary>
    private static int kRpcRpcSetSpawnerTrigger;

    /// <summary>
    /// Runs on a receiving client and reads the index as a packed unsigned int, matching what
    /// CallRpcSetSpawnerTrigger writes.
    /// </summary>
    protected static void InvokeRpcRpcSetSpawnerTrigger(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetSpawnerTrigger called on server.");
            return;
        }
        ((BarnacleBossBehavior)obj).RpcSetSpawnerTrigger((int)reader.ReadPackedUInt32());
    }

    public void CallRpcSetSpawnerTrigger(int arrayPosOfSpawner)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetSpawnerTrigger called on client.");
            return;
        }
        // Message layout: two header values, the RPC hash, this object's netId, then the packed
        // index, sent on channel 0.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcSetSpawnerTrigger);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)arrayPosOfSpawner);
        SendRPCInternal(networkWriter, 0, "RpcSetSpawnerTrigger");
    }

    static BarnacleBossBehavior()
    {
        kRpcRpcSetSpawnerTrigger = 1836719047;
        // Registering the delegate lets incoming messages carrying this hash reach
        // InvokeRpcRpcSetSpawnerTrigger.
        NetworkBehaviour.RegisterRpcDelegate(typeof(BarnacleBossBehavior), kRpcRpcSetSpawnerTrigger, InvokeRpcRpcSetSpawnerTrigger);
        NetworkCRC.RegisterBehaviour("BarnacleBossBehavior", 0);
    }
}
