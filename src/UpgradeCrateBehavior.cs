/*
 * Drives a breakable crate that takes three hits and drops a random upgrade. A local player's hit
 * goes to the server through a command, and the server answers with RpcHitCrate. On each client
 * that RPC lowers health, swaps the sprite and plays particles. When health reaches zero, the
 * server picks an upgrade prefab from weighted chances, spawns it and destroys the crate. The
 * static constructor and the Invoke/Call pair register RpcHitCrate and carry it over the network.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public partial class UpgradeCrateBehavior : NetworkBehaviour, IDamageable
{
    public GameObject chainParticles;
    public GameObject crateParticles;
    /// <summary>
    /// Starts at 3. RpcHitCrate counts it down and acts only at 2, 1 and 0.
    /// </summary>
    [SyncVar]
    public int health = 3;
    public Sprite health3Sprite;
    public Sprite health2Sprite;
    public Sprite health1Sprite;
    private SpriteRenderer myRenderer;
    private Rigidbody2D RB;
    /// <summary>
    /// Per-client cooldown flag. It stops one swing from sending several hit commands within 0.8
    /// seconds.
    /// </summary>
    private bool canHit = true;

    // Use this for initialization
    void Start ()
    {
        RB = GetComponent<Rigidbody2D>();
        myRenderer = GetComponent<SpriteRenderer>();

        // After four seconds the crate becomes kinematic, so physics stops moving it once it has
        // settled.
        Invoke("TurnOffPhysics", 4f);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    private void TurnOffPhysics ()
    {
        RB.isKinematic = true;
    }

    public void ApplyDamage(int damageAmount, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false)
    {
        // overrideCanHit skips the cooldown but none of the other checks.
        if (canHit || overrideCanHit)
        {
            // Only hits from the local player with positive damage on a crate that still has
            // health send a command. Other players' hits are reported by their own clients.
            if (isMyPlayer && damageAmount > 0 && health > 0)
            {
                NetworkManagerBehavior.myPlayerNetworking.CmdHitUpgradeCrate(gameObject);

                canHit = false;
                Invoke("ResetCanHit", .8f);
            }
        }
    }

    void ResetCanHit()
    {
        canHit = true;
    }

    [ClientRpc]
    public void RpcHitCrate()
    {
        // The decrement runs on each client that receives the RPC. The branches below choose the
        // visuals from the new value.
        health = health - 1;

        if (health == 2)
        {
            if(myRenderer != null && health2Sprite != null)
            {
                myRenderer.sprite = health2Sprite;
            }
            else
            {
                Debug.LogError("Either SpriteRenderer myRenderer or a health sprite was null when running UpgradeCrateBehavior.RpcHitCrate()");
            }

            MakeChainParticles(0f);
        }
        else if (health == 1)
        {
            if (myRenderer != null && health1Sprite != null)
            {
                myRenderer.sprite = health1Sprite;
            }
            else
            {
                Debug.LogError("Either SpriteRenderer myRenderer or a health sprite was null when running UpgradeCrateBehavior.RpcHitCrate()");
            }

            // The 290 degree rotation sets the second chain burst at a different angle from the
            // first one at 0.
            MakeChainParticles(290f);
        }
        else if (health == 0)
        {
            MakeCrateParticles();

            // Only the server spawns the drop and destroys the networked crate. Clients only play
            // the particles.
            if (isServer)
            {
                DropUpgradeDestroyCrate();
            }            
        }
        else
        {
            // A health value outside 0 to 2 leaves the crate as it is.
            return;
        }
    }

    /// <summary>
    /// Rolls terrain flags for the pickup manager. With non-BULLET ammo the forest chance is 0.9.
    /// In waterType2 a crate that missed the first roll gets a second 0.5 roll, so the total
    /// becomes 0.9 + 0.1 × 0.5 = 0.95.
    /// </summary>
    private void DropUpgradeDestroyCrate()
    {
        bool shouldSpawnOcean = false;
        bool shouldSpawnMountain = false;
        bool shouldSpawnForest = false;

        WeaponsConsoleBehavior wcb = FindObjectOfType<WeaponsConsoleBehavior>();
        if (wcb != null)
        {
            if (wcb.ammoType1 != WeaponsConsoleBehavior.AmmoType.BULLET)
            {
                shouldSpawnForest = UnityEngine.Random.Range(0f, 1f) < 0.9f;
            }
        }

        AIDMBehavior aidm = GameControllerBehavior.AIDM;
        if(aidm != null)
        {
            if(aidm.currentWaterType == aidm.waterType1)
            {
                shouldSpawnOcean = UnityEngine.Random.Range(0f, 1f) < 0.66f;
            }
            else if(aidm.currentWaterType == aidm.waterType2)
            {
                shouldSpawnMountain = UnityEngine.Random.Range(0f, 1f) < 0.5f;

                if(!shouldSpawnForest)
                {
                    shouldSpawnForest = UnityEngine.Random.Range(0f, 1f) < 0.5f;
                }
            }
        }

        // The rolled flags and true are passed to the pickup manager, which returns the prefab to
        // drop.
        GameObject pickupPrefab = GameControllerBehavior.pickupManager.GetAnyUsableSubRelatedUpgrade(true, shouldSpawnOcean, shouldSpawnForest, shouldSpawnMountain);

        if (pickupPrefab != null)
        {
            GameObject myUpgradePickup = Instantiate(pickupPrefab, transform.position, Quaternion.identity);
            // Spawning through NetworkServer makes the pickup appear on the clients as well.
            NetworkServer.Spawn(myUpgradePickup);
        }


        // The crate is destroyed even when no prefab came back.
        NetworkServer.Destroy(gameObject);
    }

    private void MakeChainParticles(float angle)
    {
        if (chainParticles != null)
        {
            GameObject particleObject = Instantiate(chainParticles) as GameObject;
            // The particles rotate only about z, the 2D plane, and sit at the crate's position.
            particleObject.transform.rotation = Quaternion.Euler(0, 0, angle);
            particleObject.transform.position = transform.position;
        }
        else
        {
            Debug.LogError("Prefab chainParticles was null when running UpgradeCrateBehavior.MakeChainParticles()");
        }
    }

    private void MakeCrateParticles()
    {
        if (crateParticles != null)
        {
            // The burst is placed 0.407 units above the crate's pivot. A missing prefab is skipped
            // without a log.
            Instantiate(crateParticles, new Vector3(transform.position.x, transform.position.y + .407f, transform.position.z), Quaternion.identity);
        }
    }

	private static int kRpcRpcHitCrate;

	/// <summary>
	/// Receives RpcHitCrate on a client and refuses it when no client is active.
	/// </summary>
	protected static void InvokeRpcRpcHitCrate(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcHitCrate called on server.");
			return;
		}
		((UpgradeCrateBehavior)obj).RpcHitCrate();
	}

	/// <summary>
	/// The server-side send for RpcHitCrate. It writes two header shorts, the packed RPC id and
	/// this object's netId, then sends on channel 0.
	/// </summary>
	public void CallRpcHitCrate()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcHitCrate called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcHitCrate);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcHitCrate");
	}

	static UpgradeCrateBehavior()
	{
		// This id must match the one written by CallRpcHitCrate, because the registered delegate
		// is looked up by it.
		kRpcRpcHitCrate = -1666455769;
		RegisterRpcDelegate(typeof(UpgradeCrateBehavior), kRpcRpcHitCrate, InvokeRpcRpcHitCrate);
		NetworkCRC.RegisterBehaviour("UpgradeCrateBehavior", 0);
	}
}
