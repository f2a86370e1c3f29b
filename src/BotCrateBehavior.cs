/*
 * A crate that the local player breaks by hitting it, which then releases a bot carrying a random
 * item. A qualifying hit sends a request to the server through the local player's networking
 * object. The server answers by sending RpcHitBotCrate to every client, and each client flashes
 * the sprite red. On the server, once health is zero or less, that RPC spawns a broken-crate piece
 * and the bot, then destroys the crate across the network. OnStartServer adds one to
 * NetworkManagerBehavior.numPlayersDead and OnDestroy subtracts one.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class BotCrateBehavior : NetworkBehaviour, IDamageable
{
	public GameObject brokenCratePrefab;
	public GameObject botPrefab;
	[SyncVar]
	public int health = 3;
	/// <summary>
	/// Cleared after each request and set again by ResetCanHit 0.3 s later, so one client sends at
	/// most one hit request per 0.3 s unless overrideCanHit is passed.
	/// </summary>
	bool canHit = true;


	// ON START
	public override void OnStartServer()
	{
		base.OnStartServer();

		// Count as a dead player just for num players online math
		NetworkManagerBehavior.numPlayersDead += 1;
	}


	private void OnDestroy()
	{
		NetworkManagerBehavior.numPlayersDead -= 1;
	}


	public void ApplyDamage(int damageAmount, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false) // OVERRIDE: For if this is something that bullets should pass through or explosions
	{
		if (canHit || overrideCanHit)
		{
			// Only damage flagged as the local player's, with a positive amount, against a crate
			// with health above zero sends a request; any other damage is dropped here.
			if (isMyPlayer && damageAmount > 0 && health > 0)
			{
				NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestHitBotCrate(this.gameObject);
				canHit = false;
				// ResetCanHit is invoked by its name as a string, so renaming the method would
				// silently stop canHit from being restored.
				Invoke("ResetCanHit", 0.3f);
			}
		}
	}




	// RPCs
	[ClientRpc]
	public void RpcHitBotCrate()
	{
		// Visual feedback
		TurnRed();

		// If we are on the server
		if (isServer && health <= 0)
		{
			// The two prefab checks differ: a missing broken-crate prefab only logs, but a missing
			// bot prefab also skips destroying the crate, so the crate stays in the scene.
			if (brokenCratePrefab != null)
			{
				// Make a broken crate
				GameObject newBrokenPiece = Instantiate(brokenCratePrefab, transform.position, Quaternion.identity);
				NetworkServer.Spawn(newBrokenPiece);
			}
			else
			{
				Debug.LogError("Prefab brokenCratePrefab was null when running BotCrateBehavior.RpcHitBotCrate(). Continuing without.");
			}

			if (botPrefab != null)
			{
				// Make a bot
				GameObject newBot = Instantiate(botPrefab, transform.position, Quaternion.identity);

				// Give the bot an item
				NPC_Module_AI botCon = newBot.GetComponent<NPC_Module_AI>();
				// Integer Random.Range excludes its upper bound, so it yields 0, 1 or 2 and each
				// of the three items has an equal chance.
				switch (Random.Range(0, 3))
				{
					case 0:
						botCon.myItem = ItemType.pipeWrench;
						break;
					case 1:
						botCon.myItem = ItemType.pirateSword;
						break;
					case 2:
						botCon.myItem = ItemType.healthKit;
						break;
				}
				// The item is assigned before spawning, so the bot is spawned on the network with
				// myItem already set on the server.
				NetworkServer.Spawn(newBot);

				// Destroy the crate
				NetworkServer.Destroy(this.gameObject);
			}
			else
			{
				Debug.LogError("Prefab botPrefab was null when running BotCrateBehavior.RpcHitBotCrate(). Failed to make new bot.");
			}
		}
	}


	// NORMAL FUNCS
	void TurnRed()
	{
		SpriteRenderer mySR = GetComponent<SpriteRenderer>();
		if (mySR != null)
		{
			mySR.color = Color.red;
			// ReturnToNormalColor is invoked by name and sets white, not whatever colour the
			// sprite had before the flash.
			this.Invoke("ReturnToNormalColor", 0.3f);
		}
	}

	void ReturnToNormalColor()
	{
		SpriteRenderer mySR = GetComponent<SpriteRenderer>();
		if (mySR != null)
		{
			mySR.color = Color.white;
		}
	}

	void ResetCanHit()
	{
		this.canHit = true;
	}

	/// <summary>
	/// The setter goes through SetSyncVar with dirty bit 1, which marks health for sending to
	/// clients; assigning the health field directly does not mark it.
	/// </summary>
	public int Networkhealth
	{
		get
		{
			return health;
		}
		set
		{
			SetSyncVar(value, ref health, 1u);
		}
	}

	private static int kRpcRpcHitBotCrate;

	/// <summary>
	/// Receives the RPC on a client; the message carries no arguments beyond the target, so it only
	/// casts and calls RpcHitBotCrate.
	/// </summary>
	protected static void InvokeRpcRpcHitBotCrate(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcHitBotCrate called on server.");
			return;
		}
		((BotCrateBehavior)obj).RpcHitBotCrate();
	}

	/// <summary>
	/// Server-only sender: it writes a fixed header, the RPC id registered below and this object's
	/// netId, then sends on channel 0.
	/// </summary>
	public void CallRpcHitBotCrate()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcHitBotCrate called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcHitBotCrate);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcHitBotCrate");
	}

	static BotCrateBehavior()
	{
		kRpcRpcHitBotCrate = 1098590580;
		// Registering the id is what lets an incoming RPC message with this id reach
		// InvokeRpcRpcHitBotCrate.
		RegisterRpcDelegate(typeof(BotCrateBehavior), kRpcRpcHitBotCrate, InvokeRpcRpcHitBotCrate);
		NetworkCRC.RegisterBehaviour("BotCrateBehavior", 0);
	}
}
