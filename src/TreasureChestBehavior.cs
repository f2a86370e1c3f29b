/*
 * A networked chest that the local player opens with the Interact key while inside its trigger. In
 * Start, slot 3 of myLoot is replaced by an enemyLoot entry chosen by the cave water type, and
 * then one slot is drawn at random. The open flag is a synced variable whose hook, SetOpen,
 * disables the collider, hides the highlight and plays the animation on every peer, and
 * OnStartClient applies it for clients that join late. RpcOpenChest spawns the chosen loot, but
 * only where isServer holds.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class TreasureChestBehavior : NetworkBehaviour 
{
	public int randomLoot;
	int waterType;

	private NetworkInstanceId myNetID;
	
	private SpriteRenderer mySprite;
	
	private Animator myAnimator;
	
	public BoxCollider2D myCollider;
	
	[SyncVar(hook="SetOpen")]
	public bool open;
	
	public AudioSource openSound;

	public GameObject interactionHighlight;

	public GameObject[] myLoot;

	public GameObject[] enemyLoot;

	private GameObject chosenLoot;

	bool foundMyPlayer;

	/// <summary>
	/// Hash that the RPC is registered and sent under; set in the static constructor.
	/// </summary>
	private static int kRpcRpcOpenChest;


	public override void OnStartClient ()
	{
		base.OnStartClient ();
		
		// Applies the state already received, so a chest opened before this client joined shows as
		// open.
		SetOpen (open);
	}
	
	// Use this for initialization
	void Start ()
	{
		mySprite = GetComponent<SpriteRenderer>();
		
		myAnimator = GetComponentInChildren<Animator>();
		
		myNetID = GetComponent<NetworkIdentity>().netId;
		
		waterType = CaveGenerationAdvisorBehavior.waterType;
		
		// Water types 1 to 10 map to enemyLoot[0] through enemyLoot[9]; for example, water type 4
		// puts enemyLoot[3] into myLoot[3]. Any other value keeps the prefab's own slot 3. myLoot
		// needs at least four entries.
		switch (waterType)
		{
		case 1:
			myLoot[3] = enemyLoot[0];
		break;
		case 2:			
			myLoot[3] = enemyLoot[1];
		break;
		case 3:			
			myLoot[3] = enemyLoot[2];
		break;
		case 4:			
			myLoot[3] = enemyLoot[3];
		break;
		case 5:					
			myLoot[3] = enemyLoot[4];
		break;
		case 6:			
			myLoot[3] = enemyLoot[5];
		break;
		case 7:			
			myLoot[3] = enemyLoot[6];
		break;
		case 8:			
			myLoot[3] = enemyLoot[7];
		break;
		case 9:			
			myLoot[3] = enemyLoot[8];
		break;
		case 10:			
			myLoot[3] = enemyLoot[9];
		break;
		}
		
		// The int overload excludes the upper bound, so each index from 0 to Length-1 is equally
		// likely.
		randomLoot = Random.Range (0, myLoot.Length); 
		
		chosenLoot = myLoot[randomLoot];

	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if (!open)
		{
			if (foundMyPlayer)
			{
				interactionHighlight.SetActive(true);
			}
			else
			{
				interactionHighlight.SetActive(false);
			}
		}
	}
	
	void OnTriggerStay2D(Collider2D col)
	{
		if (col.gameObject.tag == "Player" && !open)
		{
			// Cleared on every stay callback from any player and set again only when the collider
			// belongs to the local player.
			foundMyPlayer = false;
			
			if (col.gameObject == NetworkManagerBehavior.myLocalPlayer)
			{
				foundMyPlayer = true;
				
				if (hardInput.GetKeyDown("Interact"))
				{
					// The key press is ignored while chat input is active.
					if (!ChatBoxSwitch.isChatting)
					{
						
						// The flag is set locally at once so the chest reacts straight away, and
						// the chest is then sent to the server through the player's command.
						Networkopen = true;
						
						NetworkManagerBehavior.myPlayerNetworking.CallCmdOpenTreasureChest (gameObject);
						
						interactionHighlight.SetActive(false);
					}
				}
			}
		}
	}
	
	void OnTriggerExit2D (Collider2D col)
	{
		if (!open)
		{
			foundMyPlayer = false;
			
			interactionHighlight.SetActive(false);
		}
	}
	

	[ClientRpc]
	public void RpcOpenChest()
	{
		Networkopen = true;
		
		// Only the server instance spawns loot, 0.1 units above the chest, so a host spawns one
		// copy and remote clients spawn none.
		if (isServer)
		{
			if (chosenLoot != null)
			{
				GameObject lootGo = Instantiate (chosenLoot, new Vector3(transform.position.x, transform.position.y + 0.1f, 0), Quaternion.identity) as GameObject;
						
				NetworkServer.Spawn (lootGo);
			}
			else
			{
				Debug.LogError ("Prefab chosenLoot was null when running TreasureChestBehavior.RpcOpenChest()" );
			}
			
		}
		
		if (openSound != null)
		{
			openSound.Play();
		}
		
		else
		{
			Debug.LogError ("AudioSource openSound was null when running TreasureChestBehavior.RpcOpenChest()");
		}
		
	}
	
	void SetOpen (bool openBool)
	{
		// The value is stored first; a false value triggers nothing else.
		Networkopen = openBool;
		if (openBool)
		{
			RespondToOpenChest();
		}
	}
	
	void RespondToOpenChest() 
	{
		if (myCollider != null)
		{
			myCollider.enabled = false;
		}
		
		else
		{
			Debug.LogError("Collider2D myCollider was null when running TreasureChestBehavior.RpcOpenChest()");
		}
		
		if (interactionHighlight != null)
		{
			// Doubles the highlight's height before hiding it.
			interactionHighlight.transform.localScale = new Vector3(interactionHighlight.transform.localScale.x, interactionHighlight.transform.localScale.y * 2, interactionHighlight.transform.localScale.z);

			interactionHighlight.SetActive(false);

		}
		
		else
		{
			Debug.LogError ("GameObject interactionHighlight was null when running TreasureChestBehavor.RpcOpenChest()");
		}
		
		
		try
		{
			// The hook can run before Start has cached the animator, so it is looked up here if
			// needed.
			if (myAnimator == null)
			{
				myAnimator = GetComponentInChildren<Animator>();
			}

			
			myAnimator.SetBool ("Open", true);
		}
		
		catch (System.Exception ex)
		{
			Debug.LogError ("Threw error running Animator.SetBool() in TreaureChestBehavior.RpcOpenChest(): " + ex.Message);
		}
		
	}


	// ---------------------------------------------- UNET VERSION 2.0 -----------------------------


	void UNetVersion() {
	}


	public bool Networkopen
	{
		get {
			return open;
		}
		set {
			// On a host the hook runs before the value is stored; the guard stops SetOpen, which
			// assigns this property again, from recursing without end.
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SetOpen(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar(value, ref open, 1u);
		}
	}

	protected static void InvokeRpcRpcOpenChest(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcOpenChest called on server.");
			return;
		}
		((TreasureChestBehavior)obj).RpcOpenChest();
	}

	public void CallRpcOpenChest()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcOpenChest called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		// Writes two header shorts, the RPC hash and this object's net id, then sends on channel
		// 0.
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcOpenChest);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcOpenChest");
	}

	static TreasureChestBehavior()
	{
		kRpcRpcOpenChest = 868920573;
		RegisterRpcDelegate(typeof(TreasureChestBehavior), kRpcRpcOpenChest, InvokeRpcRpcOpenChest);
		NetworkCRC.RegisterBehaviour("TreasureChestBehavior", 0);
	}

	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{

		// A full write sends only the flag; a delta write sends the mask and then the flag if bit
		// 1 is set, matching OnDeserialize.
		if (forceAll)
		{
			writer.Write(open);
			return true;
		}
		bool flag = false;
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!flag)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				flag = true;
			}
			writer.Write(open);
		};
		if (!flag)
		{
			writer.WritePackedUInt32 (base.syncVarDirtyBits);
		}
		return flag;

	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{

		if (initialState)
		{
			open = reader.ReadBoolean();
			return;
		}
		int num = (int)reader.ReadPackedUInt32 ();
		if ((num & 1) != 0)
		{
			// Delta updates go through the hook so the opening effects run, while the initial
			// state only stores the value and leaves it to OnStartClient to apply.
			SetOpen(reader.ReadBoolean());
		};

	}
}
