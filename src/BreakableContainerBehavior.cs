/*
 * A crate that drops an upgrade after three hits. A qualifying local hit sends a command to the
 * server through the player's networking object, at most once per 0.8 s. RpcHitCrate then runs on
 * every client and lowers health by one locally. At health 2 and 1 it swaps the sprite and spawns
 * chain particles; at 0 it spawns crate particles. On the server, reaching 0 optionally drops a
 * random upgrade and destroys the crate across the network.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class BreakableContainerBehavior : NetworkBehaviour, IDamageable
{
	public GameObject[] potentialUpgrades;
	public GameObject chainParticles;
	public GameObject crateParticles;
	public Sprite health3Sprite;
	public Sprite health2Sprite;
	public Sprite health1Sprite;
	SpriteRenderer myRenderer;
	Rigidbody2D RB;
	public bool dropUpgrade;


	[SyncVar]
	public int health = 3;
	bool canHit = true;



	// INITIALIZE
	void Start()
    {
		RB = GetComponent<Rigidbody2D>();
		myRenderer = GetComponent<SpriteRenderer>();
		// After 4 s the rigidbody is made kinematic, so gravity and collisions no longer move the
		// crate.
		this.Invoke("TurnOffPhysics", 4f);
    }


    void Update()
    {
        
    }



	void TurnOffPhysics()
	{
		RB.isKinematic = true;
	}





	// DAMAGEABLE INTERFACE
	public void ApplyDamage(int damageAmount, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false) // OVERRIDE: For if this is something that bullets should pass through or explosions
	{
		if (canHit || overrideCanHit)
		{
			// Only damage flagged as the local player's, with a positive amount, against a crate
			// with health above zero sends a command; canHit then blocks further commands for 0.8
			// s.
			if (isMyPlayer && damageAmount > 0 && health > 0)
			{
				NetworkManagerBehavior.myPlayerNetworking.CallCmdHitUpgradeCrate(this.gameObject);
				canHit = false;
				Invoke("ResetCanHit", 0.8f);
			}
		}
	}

	void ResetCanHit()
	{
		this.canHit = true;
	}




	/// <summary>
	/// Every client, the host included, subtracts one from its own health, so three RPCs move the
	/// health through 2, 1 and 0.
	/// </summary>
	[ClientRpc]
	public void RpcHitCrate()
	{
		// Update health
		this.health = health - 1;

		// Set sprite
		if (health == 2)
		{
			if (myRenderer != null && health2Sprite != null)
			{
				myRenderer.sprite = health2Sprite;
			}
			else
			{
				Debug.LogError("Either myRenderer or a health sprite was null when running BreakableContainerBehavior.RpcHitCrate()");
			}
			
			// VFX - Slow Chain
			MakeChainParticles(0f);
		} else if (health == 1)
		{
			if (myRenderer != null && health1Sprite != null)
			{
				myRenderer.sprite = health1Sprite;
			}
			else
			{
				Debug.LogError("Either myRenderer or a health sprite was null when running BreakableContainerBehavior.RpcHitCrate()");
			}

			// VFX - Medium Chain
			MakeChainParticles(290f);

		}
		else if (health == 0)
		{
			//VFX - Crate
			MakeCrateParticles();

			if (isServer)
			{
				// SERVER ONLY
				DropUpgradeDestroyCrate();
			}
		}
		else
		{
			// Any health outside 2, 1 and 0, for example -1 from an extra RPC after breaking, does
			// nothing.
			return;
		}
	}


	void DropUpgradeDestroyCrate()
	{
		// When dropUpgrade is set, potentialUpgrades must hold at least one prefab, because an
		// empty array gives index 0, which is out of range.
		if (dropUpgrade)
		{
			// Drop a random upgrade
			int randomUpgrade = UnityEngine.Random.Range(0, potentialUpgrades.Length);
			GameObject newRelic = Instantiate(potentialUpgrades[randomUpgrade], transform.position, Quaternion.identity);
			NetworkServer.Spawn(newRelic);
		}

		// Destroy the crate
		NetworkServer.Destroy(this.gameObject);
	}


	void MakeChainParticles(float angle)
	{
		if (chainParticles != null)
		{
			GameObject newChainParticles = Instantiate(chainParticles);
			// The angle is a rotation about z, so 0 and 290 give the two chain directions used
			// above.
			newChainParticles.transform.rotation = Quaternion.Euler(0f, 0f, angle);
			newChainParticles.transform.position = transform.position;
		}
	}



	void MakeCrateParticles()
	{
		if (crateParticles != null)
		{
			// The crate particles are placed slightly above the crate's position and are not
			// network-spawned, so each client makes its own.
			Instantiate(crateParticles, new Vector3(transform.position.x, transform.position.y + 0.407f, transform.position.z), Quaternion.identity);
		}
	}
}
