/*
 * Drives three torpedo tubes from the weapons power console and lets the local player load a
 * carried torpedo while standing inside a marked rectangle. On the server, RigToTorpedoTubes
 * retries until all three tube riggers have spawned their tube objects. The tube and console
 * GameObjects reach clients as synced references, and Update on every peer turns them back into
 * cached components through RigSyncedRefs. Each frame Update compares the console's power with the
 * last value seen and remaps tube states only when it changes. FixedUpdate refreshes the overlap
 * list that CheckPlayers reads for the Interact key.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class TorpedoTubeController : NetworkBehaviour
{
	public WeaponsPowerConsoleBehavior powerConsole;
	
	public TorpedoTubeBehavior TBehav1;
	
	public TorpedoTubeBehavior TBehav2;
	
	public TorpedoTubeBehavior TBehav3;
	
	private float topLeftX = 0.36f;
	
	private float topLeftY = -1.29f;
	
	private float bottomRightX = 0.4f;
	
	private float bottomRightY = -1.40f;
	
	private int weaponsPower;
	
	/// <summary>
	/// Colliders found inside the area by the last FixedUpdate; null until the first physics step,
	/// which CheckPlayers allows for.
	/// </summary>
	private Collider2D[] playersColliding;
	
	/// <summary>
	/// Recomputed by every CheckPlayers call and true only while the local player's collider is in
	/// the area; it gates the interaction highlight.
	/// </summary>
	private bool foundMyPlayer;
	
	public WeaponsConsoleBehavior myConsole;
	
	private bool changingAmmo;

	/// <summary>
	/// Each synced reference has a dirty bit in its Network property (1, 2, 4, 8, 16), the same bit
	/// that OnSerialize and OnDeserialize test.
	/// </summary>
	[SyncVar]
	public GameObject Tube1;

	[SyncVar]
	public GameObject Tube2;

	[SyncVar]
	public GameObject Tube3;

	[SyncVar]
	public GameObject syncPowerConsole;

	[SyncVar]
	public GameObject syncMyConsole;

	public GameObject ULPointObj;

	public GameObject BRPointObj;

	public GameObject interactionHighlight;

	private Vector2 topLeft;

	private Vector2 bottomRight;
	
	/// <summary>
	/// Net ids of the synced objects, filled by OnDeserialize on the initial state and resolved to
	/// local objects in PreStartClient.
	/// </summary>
	private NetworkInstanceId ___Tube1NetId;
	
	private NetworkInstanceId ___Tube2NetId;
	
	private NetworkInstanceId ___Tube3NetId;
	
	private NetworkInstanceId ___syncPowerConsoleNetId;
	
	private NetworkInstanceId ___syncMyConsoleNetId;

	
	// Use this for initialization
	void Start ()
	{
		// The marker objects' world positions fix the corners of the overlap area once; moving the
		// markers after Start has no effect.
		topLeft = ULPointObj.transform.position;
		
		bottomRight = BRPointObj.transform.position;
	
	}
	
	void OnDisable()
	{
		// Drops any RigToTorpedoTubes retry still pending from Invoke.
		CancelInvoke();
	}
	
	/// <summary>
	/// Fills each cached component from its synced GameObject only while the cache is null, so a
	/// reference already set elsewhere is kept; a missing GameObject leaves the cache null and is
	/// tried again next frame.
	/// </summary>
	void RigSyncedRefs()
	{
		if (powerConsole == null)
		{
			if (syncPowerConsole != null)
			{
				powerConsole = syncPowerConsole.GetComponent<WeaponsPowerConsoleBehavior>();
			}
						
		}
		
		
		if (myConsole == null)
		{
			if (syncMyConsole != null)
			{
				myConsole = syncMyConsole.GetComponent<WeaponsConsoleBehavior>();
			}	
			
		}
		
		
		if (TBehav1 == null)
		{
			if (Tube1 != null)
			{
				TBehav1 = Tube1.GetComponent<TorpedoTubeBehavior>();
			}			
		}
		
		if (TBehav2 == null)
		{
			if (Tube2 != null)
			{
				TBehav2 = Tube2.GetComponent<TorpedoTubeBehavior>();
			}			
		}
		
		if (TBehav3 == null)
		{
			if (Tube3 != null)
			{
				TBehav3 = Tube3.GetComponent<TorpedoTubeBehavior>();
			}			
		}
	}
	
	// CLIENT ONLY
	void SetPowerConsole(GameObject con)
	{
		if (con != null)
		{
			// Assigning through the property records the net id and marks dirty bit 8 so the
			// reference is sent; the component cache is set only if the object carries one.
			NetworksyncPowerConsole = con; 
			
			WeaponsPowerConsoleBehavior scr = con.GetComponent<WeaponsPowerConsoleBehavior>();
		
			if (scr != null)
			{
				powerConsole = scr;
			}
		
			else
			{
				Debug.LogError("Failed to rig WeaponsPowerConsoleBehavior to TorpedoTubeController in SetPowerConsole()");
			}
		
		}
		
		else
		{
			Debug.LogError("Failed to rig WeaponsPowerConsoleBehavior to TorpedoTubeController in SetPowerConsole()");
		}
	}
	
	// CLIENT ONLY
	void SetMyConsole(GameObject con)
	{
		if (con != null)
		{
			NetworksyncMyConsole = con;
			
			WeaponsConsoleBehavior scr = con.GetComponent<WeaponsConsoleBehavior>();
			
			if (scr != null)
			{
				myConsole = scr;
			}
			
			else
			{
				Debug.LogError("Failed to rig myConsole to TorpedoTubeController in SetMyConsole()");
			}
			
		}
		
		else
		{
			Debug.LogError("Failed to rig myConsole to TorpedoTubeController in SetMyConsole()");
		}
	}
	
	// SERVER ONLY
	public void RigToTorpedoTubes()
	{
		// Retries every 0.29 s, with no limit, until all three tubes and the objects their riggers
		// instantiate exist.
		if (Tube1 != null && Tube2 != null && Tube3 != null)
		{
			if (Tube1.GetComponent<TorpedoTubeRiggerBehavior>().myInstantiatedObject != null && Tube2.GetComponent<TorpedoTubeRiggerBehavior>().myInstantiatedObject != null && Tube3.GetComponent<TorpedoTubeRiggerBehavior>().myInstantiatedObject != null)
			{
				// The cached behaviours come from each rigger's instantiated object, not from the
				// Tube objects themselves.
				TBehav1 = Tube1.GetComponent<TorpedoTubeRiggerBehavior>().myInstantiatedObject.GetComponent<TorpedoTubeBehavior>();
				TBehav2 = Tube2.GetComponent<TorpedoTubeRiggerBehavior>().myInstantiatedObject.GetComponent<TorpedoTubeBehavior>();
				TBehav3 = Tube3.GetComponent<TorpedoTubeRiggerBehavior>().myInstantiatedObject.GetComponent<TorpedoTubeBehavior>();
				
				// ChangeState on the server, clients must listen for state changes
				TBehav1.ChangeState(0);
				TBehav2.ChangeState(0);
				TBehav3.ChangeState(0);
			}
			else
			{
				Invoke("RigToTorpedoTubes", 0.29f);
			}
		}
		
		else
		{
			Invoke("RigToTorpedoTubes", 0.29f);
		}		
		
	}
	
	void FixedUpdate()
	{
		// Queried on the physics step and read in Update, so the list can lag by up to one physics
		// step.
		playersColliding = Physics2D.OverlapAreaAll(topLeft, bottomRight);
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		// Runs every frame because the synced references can arrive after Start.
		RigSyncedRefs();
		
		
		// Nothing below runs until tube 1 is cached, and the checks below also read TBehav2 and
		// TBehav3.
		if (TBehav1 != null)
		{
			if (GameControllerBehavior.subStats != null)
			{
				int newWPower;
				
				// A missing power console counts as zero power.
				if (powerConsole != null)
				{
					newWPower = powerConsole.powerAmount;
				}
				
				else
				{
					newWPower = 0;
				}
				
				
				// For example, power going from 1 to 2 calls UpdateTorpedoTubes once and sets all
				// three tubes to state 1; later frames at 2 do nothing.
				if (weaponsPower != newWPower)
				{
					weaponsPower = newWPower;
					UpdateTorpedoTubes();
				}
			}
			
			CheckPlayers();
			
			if (foundMyPlayer)
			{
				if (TBehav1.state == 1 || TBehav2.state == 1 || TBehav3.state == 1)
				{
					interactionHighlight.SetActive(true);
				}
				else
				{
					interactionHighlight.SetActive(false);
				}
			}
			else
			{
				interactionHighlight.SetActive(false);
			}

		}

	
	}
	
	void CheckPlayers()
	{
		// Cleared first so a player who has left the area stops showing the highlight.
		foundMyPlayer = false;
		
		if (playersColliding != null)
		{
			foreach (Collider2D col in playersColliding)
			{
				if (col != null)
				{
				
					GameObject go = col.gameObject;
					
					if (col.gameObject == NetworkManagerBehavior.myLocalPlayer)
					{
						foundMyPlayer = true;
						
						if (TBehav1.state == 1 || TBehav2.state == 1 || TBehav3.state == 1)
						{
									
							if (hardInput.GetKeyDown("Interact"))
							{
										
								HandleWeapons handleScr = NetworkManagerBehavior.myLocalPlayer.GetComponent<HandleWeapons>();
												
								MoveCharacter moveScr = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();
										
								// A movement-locked player cannot load.
								if (!moveScr.moveLock)
								{
									PlayerNetworking pScr = go.GetComponent<PlayerNetworking>();
									
									HandleWeapons loadScr = go.GetComponent<HandleWeapons>();
									
									GameObject loadTorp = loadScr.torpedo;
									
									// With no carried torpedo nothing is sent; otherwise the load
									// request goes through the player's command and the torpedo
									// count in PlayerStats goes up.
									if (loadTorp != null)
									{
		
										pScr.CallCmdLoadTorpedo(go, gameObject, loadTorp);
										PlayerStats.IncrementTorpedoes(pScr.gameObject);
									}
									
									// Stops scanning after a handled press, so one key press loads
									// at most once.
									return;
								}
							}
									
						}
					}
				}
			}

		
		}
		
		else
		{
			return;
		}
	}
	
	
	void UpdateTorpedoTubes()
	{
		// Power 0 sets all tubes to state 0, power 1 sets only tube 1 to state 1, and power 2 sets
		// all three to state 1; any other value leaves the states as they are.
		switch (weaponsPower)
		{
		case 0:
			TBehav1.ChangeState(0);
			TBehav2.ChangeState(0);
			TBehav3.ChangeState(0);
			
			break;
		case 1:
			TBehav1.ChangeState(1);
			TBehav2.ChangeState(0);
			TBehav3.ChangeState(0);
				
			break;
		case 2:
			TBehav1.ChangeState(1);
			TBehav2.ChangeState(1);
			TBehav3.ChangeState(1);
			
		break;
		}
		
		

	}
	
	// SERVER ONLY
	public bool CanShoot()
	{
		if (TBehav1 != null)
		{
			// Only ammo types other than these four count as torpedo fire; the tubes are then
			// asked in order 1, 2, 3 and the first one able to shoot makes the result true.
			if (myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.BULLET && myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.SHOTGUN && myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.SNIPER && myConsole.currentAmmoType != WeaponsConsoleBehavior.AmmoType.HARPOON)
			{
			
				if (TBehav1.CanShootTorpedo())
				{
					return true;
				}
				else if (TBehav2.CanShootTorpedo())
				{
					return true;
				}
				else if (TBehav3.CanShootTorpedo())
				{
					return true;
				}
			
			}
		}
		
		return false;
		
	}
	
	// SERVER ONLY
	public bool Load()
	{
		if (TBehav1 != null)
		{
			// The else-if chain stops at the first tube whose LoadTorpedo returns true, so one
			// call loads at most one tube.
			if (TBehav1.LoadTorpedo())
			{
				return true;
			}
			else if (TBehav2.LoadTorpedo())
			{
				return true;
			}
			else if (TBehav3.LoadTorpedo())
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		else
		{
			return false;
		}
		
	}



	
	// ---------------------------------------------- UNET VERSION 2.0 -----------------------------


	void UNetVersion() {
	}


	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{

		// A full write sends all five references in field order with no mask, matching the
		// initialState branch of OnDeserialize.
		if (forceAll) {
			writer.Write(Tube1);
			writer.Write(Tube2);
			writer.Write(Tube3);
			writer.Write(syncPowerConsole);
			writer.Write(syncMyConsole);
			return true;
		}
		bool wroteSyncVar = false;
		// The mask is written once, just before the first dirty field, and the dirty fields then
		// follow in bit order; for mask 10 (bits 2 and 8) the stream is 10, Tube2,
		// syncPowerConsole.
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				wroteSyncVar = true;
			}
			writer.Write(Tube1);
		};
		if ((base.syncVarDirtyBits & 2u) != 0u)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				wroteSyncVar = true;
			}
			writer.Write(Tube2);
		};
		if ((base.syncVarDirtyBits & 4u) != 0u)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				wroteSyncVar = true;
			}
			writer.Write(Tube3);
		};
		if ((base.syncVarDirtyBits & 8u) != 0u)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				wroteSyncVar = true;
			}
			writer.Write(syncPowerConsole);
		};
		if ((base.syncVarDirtyBits & 16u) != 0u)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				wroteSyncVar = true;
			}
			writer.Write(syncMyConsole);
		};
		// With nothing dirty the mask is still written so the reader always finds one, and false
		// reports that nothing changed.
		if (!wroteSyncVar)
		{
			writer.WritePackedUInt32 (base.syncVarDirtyBits);
		}
		return wroteSyncVar;

	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{

		if (initialState) {
			___Tube1NetId = reader.ReadNetworkId();
			___Tube2NetId = reader.ReadNetworkId();
			___Tube3NetId = reader.ReadNetworkId();
			___syncPowerConsoleNetId = reader.ReadNetworkId();
			___syncMyConsoleNetId = reader.ReadNetworkId();
			return;
		}
		// Flagged fields are read in the same bit order OnSerialize writes them, so both sides
		// must keep that order.
		int num = (int)reader.ReadPackedUInt32 ();

		if ((num & 1) != 0)
		{
			Tube1 = reader.ReadGameObject();
		}
		if ((num & 2) != 0)
		{
			Tube2 = reader.ReadGameObject();
		}
		if ((num & 4) != 0)
		{
			Tube3 = reader.ReadGameObject();
		}
		if ((num & 8) != 0)
		{
			syncPowerConsole = reader.ReadGameObject();
		}
		if ((num & 16) != 0)
		{
			syncMyConsole = reader.ReadGameObject();
		}

	}

	public override void PreStartClient() {
		// An empty id means no object was referenced, so the field is left as it is.
		if (!___Tube1NetId.IsEmpty()) {
			NetworkTube1 = ClientScene.FindLocalObject(___Tube1NetId);
		}
		if (!___Tube2NetId.IsEmpty()) {
			NetworkTube2 = ClientScene.FindLocalObject(___Tube2NetId);
		}
		if (!___Tube3NetId.IsEmpty()) {
			NetworkTube3 = ClientScene.FindLocalObject(___Tube3NetId);
		}
		if (!___syncPowerConsoleNetId.IsEmpty()) {
			NetworksyncPowerConsole = ClientScene.FindLocalObject(___syncPowerConsoleNetId);
		}
		if (!___syncMyConsoleNetId.IsEmpty()) {
			NetworksyncMyConsole = ClientScene.FindLocalObject(___syncMyConsoleNetId);
		}

	}

	public GameObject NetworkTube1
	{
		get
		{
			return Tube1;
		}
		set
		{
			// Stores the object and its net id and flags bit 1 for the next OnSerialize; the
			// properties below do the same with bits 2, 4, 8 and 16.
			SetSyncVarGameObject(value, ref Tube1, 1u, ref ___Tube1NetId);
		}
	}

	public GameObject NetworkTube2
	{
		get
		{
			return Tube2;
		}
		set
		{
			SetSyncVarGameObject(value, ref Tube2, 2u, ref ___Tube2NetId);
		}
	}

	public GameObject NetworkTube3
	{
		get
		{
			return Tube3;
		}
		set
		{
			SetSyncVarGameObject(value, ref Tube3, 4u, ref ___Tube3NetId);
		}
	}

	public GameObject NetworksyncPowerConsole
	{
		get
		{
			return syncPowerConsole;
		}
		set
		{
			SetSyncVarGameObject(value, ref syncPowerConsole, 8u, ref ___syncPowerConsoleNetId);
		}
	}

	public GameObject NetworksyncMyConsole
	{
		get
		{
			return syncMyConsole;
		}
		set
		{
			SetSyncVarGameObject(value, ref syncMyConsole, 16u, ref ___syncMyConsoleNetId);
		}
	}
}
