/*
 * Lets a player aim and fire an exterior cannon from a networked console. Each frame, Update
 * resolves the synced cannon reference and then reads rotate, fire and ammo-switch input, but only
 * for the local player on the console. Engage and Disengage pass cannon control to and from that
 * player through server commands and camera changes. Ammo switching toggles between two synced
 * ammo types through a server command, and the synced current type plays a switch sound through
 * its hook. On the server, a destroyed cannon with a matching net id is replaced by a freshly
 * spawned prefab, and all clients are forced off the console.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public partial class WeaponsConsoleBehavior : Console
{
	public enum AmmoType
	{
		TORPEDO,
		BULLET,
		MINE,
		HARPOON,
		SHOTGUN,
		SNIPER
	}

	/// <summary>
	/// On clients this is resolved lazily from myCannon by RigSyncedRefs; on the server it is set
	/// directly when a replacement cannon is spawned.
	/// </summary>
	public IExteriorWeapon exteriorWeapon;

	public KeyCode upPress;

	public KeyCode downPress;

	public KeyCode actionPress;

	/// <summary>
	/// This is the second of the two types ChangeAmmoType toggles between; it is synced under dirty
	/// bit 16.
	/// </summary>
	[SyncVar]
	public AmmoType ammoType2;

	public AudioSource gunAmmoChange;

	public AudioSource torpAmmoChange;

	/// <summary>
	/// Holds the net id of the current cannon, compared against the id passed with
	/// CannonBehaviour.OnCannonDestroyed. Zero means unknown, and RigSyncedRefs fills it in.
	/// </summary>
	private uint cannonNetId;

	public int weaponPointIndexForReacreateCannon;

	public GameObject powerConsoleForRecreateCannon;

	public GameObject torpedoControllerForRecreateCannon;

	public GameObject cannonPrefab;

	/// <summary>
	/// This is synced as a network id, which clients resolve to a local object in PreStartClient
	/// and in OnDeserialize.
	/// </summary>
	[SyncVar]
	public GameObject myCannon;

	public GameObject playerOnConsole;

	private GameObject cannonPrevious;

	public bool changingAmmo;

	/// <summary>
	/// Blocks ammo switching for 0.1 s after the local player engages.
	/// </summary>
	private bool dontListenForInputs;

	/// <summary>
	/// isServer is captured at Start, so OnDisable unsubscribes only when Start subscribed.
	/// </summary>
	private bool isServerOrig;

	private SpriteRenderer myRenderer;

	public Sprite normalSprite;

	public Sprite atomiqueSprite;

	/// <summary>
	/// Holds the cannon id read from the initial state until PreStartClient can look up the object.
	/// </summary>
	private NetworkInstanceId ___myCannonNetId;

	private static int kRpcRpcForceAnyoneOffThisCannon;

	/// <summary>
	/// Setting this through NetworkcurrentAmmoType runs ChangeAmmoPlaySound on a host; remote
	/// clients reach the same hook through OnDeserialize.
	/// </summary>
	[SyncVar(hook = "ChangeAmmoPlaySound")]
	public AmmoType currentAmmoType = AmmoType.BULLET;

	[SyncVar]
	public AmmoType ammoType1 = AmmoType.BULLET;

	// Start is called before the first frame update
	private void Start()
	{
		InitializeConsole();
		isServerOrig = isServer;
		if (isServer)
		{
			// Only the server rebuilds cannons, so only the server listens for their destruction.
			CannonBehaviour.OnCannonDestroyed += CannonWasDestroyed;
		}
		myRenderer = GetComponent<SpriteRenderer>();
		StartCoroutine(SetSpritesWhenShieldIsAvailable());
	}

	public override void OnDisable()
	{
		base.OnDisable();
		CancelInvoke();
		if (isServerOrig)
		{
			try
			{
				CannonBehaviour.OnCannonDestroyed -= CannonWasDestroyed;
			}
			catch (System.Exception)
			{
			}
		}
	}

	// Update is called once per frame
	private void Update()
	{
		// References are rigged first, so a cannon that just arrived by sync can already be used
		// by the input handling in the same frame.
		RigSyncedRefs();
		ListenForEngageDisengage();
		ListenForDeathOrDisconnect();
		ListenForNewCannonCreation();
		ListenForInputs();
	}

	private void RigSyncedRefs()
	{
		if (exteriorWeapon == null && myCannon != null)
		{
			exteriorWeapon = myCannon.GetComponent<CannonBehaviour>();
		}
		if (cannonNetId <= 0 && myCannon != null)
		{
			cannonNetId = myCannon.GetComponent<NetworkIdentity>().netId.Value;
		}
	}

	/// <summary>
	/// Logs an error when the cannon is null or has no IExteriorWeapon. In the second case myCannon
	/// has still been set.
	/// </summary>
	private void SetExteriorWeapon(GameObject newCannon)
	{
		if (newCannon != null)
		{
			NetworkmyCannon = newCannon;
			IExteriorWeapon component = newCannon.GetComponent<IExteriorWeapon>();
			if (component != null)
			{
				exteriorWeapon = component;
				return;
			}
		}
		Debug.LogError("Failed to rig exteriorWeapon in WeaponsConsoleBehavior.SetExteriorWeapon()");
	}

	private void ListenForInputs()
	{
		// Input is read only while a cannon exists, this client has authority over it, the local
		// player is the one on the console, and chat is closed.
		if (exteriorWeapon != null && exteriorWeapon.GetGameObject() != null && exteriorWeapon.HasAuthority() && playerOnConsole == NetworkManagerBehavior.myLocalPlayer && !ChatBoxSwitch.isChatting)
		{
			if (hardInput.GetKey("CannonRotateUp"))
			{
				RotateUp();
			}
			if (hardInput.GetKey("CannonRotateDown"))
			{
				RotateDown();
			}
			// An ammo-switch press wins over firing in that frame. While changingAmmo is set (for
			// 0.5 s after a switch), neither switching nor firing happens.
			if (!dontListenForInputs && !changingAmmo && (hardInput.GetKeyDown("SwitchCannonAmmoLeft") || hardInput.GetKeyDown("SwitchCannonAmmoRight")))
			{
				ChangeAmmoType();
			}
			else if (!changingAmmo)
			{
				// Shoot fires once, on the press frame. HoldShoot runs on every frame the key is
				// held, including that first one.
				if (hardInput.GetKeyDown("Fire"))
				{
					Shoot();
				}
				if (hardInput.GetKey("Fire"))
				{
					HoldShoot();
				}
			}
		}
	}

	public void ChangeAmmoType()
	{
		changingAmmo = true;
		Invoke("ResetChangingAmmo", 0.5f);
		// Toggles the type: on ammoType1 it requests ammoType2, and otherwise ammoType1. For
		// example, with BULLET and TORPEDO, a console showing SNIPER goes to BULLET. The new value
		// comes back through the currentAmmoType sync var.
		if (currentAmmoType == ammoType1)
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdChangeCannonAmmo(base.gameObject, ammoType2);
		}
		else
		{
			NetworkManagerBehavior.myPlayerNetworking.CallCmdChangeCannonAmmo(base.gameObject, ammoType1);
		}
	}

	public void RotateUp(bool npc = false)
	{
		exteriorWeapon.ApplyUp(npc);
	}

	public void RotateDown(bool npc = false)
	{
		exteriorWeapon.ApplyDown(npc);
	}

	public void Shoot()
	{
		exteriorWeapon.Shoot();
	}

	public void HoldShoot()
	{
		exteriorWeapon.HoldShoot();
	}

	private void ResetDontListenForInputs()
	{
		dontListenForInputs = false;
	}

	private void ResetChangingAmmo()
	{
		changingAmmo = false;
	}

	private void FixedUpdate()
	{
		ListenForPlayerOverlap();
	}

	private void ListenForNewCannonCreation()
	{
		cannonPrevious = GameControllerBehavior.cannon;
	}

	public override void Engage(GameObject newPlayerUsing)
	{
		// When the local player is already on the console, engaging again does nothing.
		if (newPlayerUsing == myPlayer && playerOnConsole == myPlayer)
		{
			return;
		}
		MoveCharacter component = newPlayerUsing.GetComponent<MoveCharacter>();
		playerOnConsole = newPlayerUsing;
		base.Engage(newPlayerUsing);
		GameControllerBehavior.playerInWeapons = newPlayerUsing;
		if (newPlayerUsing == myPlayer)
		{
			if (exteriorWeapon != null)
			{
				GameControllerBehavior.cannon = exteriorWeapon.GetGameObject();
				NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestWeaponsControl(NetworkManagerBehavior.myLocalPlayer, exteriorWeapon.GetGameObject(), true);
				MoveCharacter.viewingSub = false;
				InteriorCameraBehavior.ZoomOut();
				component.WeaponsTip();
				dontListenForInputs = true;
				Invoke("ResetDontListenForInputs", 0.1f);
			}
			else
			{
				// When no cannon has been rigged yet, the local player is put straight back off
				// the console.
				Disengage();
			}
		}
	}

	public override void Disengage()
	{
		playerOnConsole = null;
		// Only the player using the console releases control and zooms the camera back in.
		if (playerUsing == myPlayer)
		{
			GameControllerBehavior.cannon = null;
			if (exteriorWeapon != null)
			{
				NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestWeaponsControl(NetworkManagerBehavior.myLocalPlayer, exteriorWeapon.GetGameObject(), false);
			}
			MoveCharacter.viewingSub = false;
			ExteriorCameraVariables.ZoomIn();
		}
		base.Disengage();
		GameControllerBehavior.playerInWeapons = null;
	}

	private void ChangeAmmoPlaySound(AmmoType type)
	{
		// On a host, the property setter calls this hook, and this hook sets the property again.
		// The second pass runs under syncVarHookGuard, so it skips the hook, stores the value and
		// returns; the sound then plays once. An unchanged value is stored without any sound.
		if (type != currentAmmoType)
		{
			NetworkcurrentAmmoType = type;
			PlaySoundForAmmoChange();
		}
		else
		{
			NetworkcurrentAmmoType = type;
		}
	}

	public void PlaySoundForAmmoChange()
	{
		// BULLET, SNIPER, SHOTGUN and HARPOON use the gun sound, while TORPEDO and MINE use the
		// torpedo sound; each picks a random pitch between 0.95 and 1.05.
		if (currentAmmoType == AmmoType.BULLET || currentAmmoType == AmmoType.SNIPER || currentAmmoType == AmmoType.SHOTGUN || currentAmmoType == AmmoType.HARPOON)
		{
			if (gunAmmoChange != null)
			{
				gunAmmoChange.pitch = Random.Range(0.95f, 1.05f);
				gunAmmoChange.Play();
			}
		}
		else if (torpAmmoChange != null)
		{
			torpAmmoChange.pitch = Random.Range(0.95f, 1.05f);
			torpAmmoChange.Play();
		}
	}

	private void CannonWasDestroyed(uint netIdOfCannon)
	{
		// The handler stays detached for two frames, so this console ignores any other destruction
		// events in that window.
		CannonBehaviour.OnCannonDestroyed -= CannonWasDestroyed;
		StartCoroutine(ResubscribeToCannonEvent());
		// Every subscribed console receives each destruction event, but only the one whose cached
		// id matches rebuilds.
		if (netIdOfCannon == cannonNetId)
		{
			// The new cannon is wired to this console and to the stored power console, torpedo
			// controller and weapon point index before NetworkServer.Spawn, so clients receive
			// these values in the spawn state.
			GameObject gameObject = Object.Instantiate(cannonPrefab);
			CannonBehaviour component = gameObject.GetComponent<CannonBehaviour>();
			NetworkmyCannon = gameObject;
			if (component != null)
			{
				component.myConsole = this;
				component.NetworksyncMyConsole = base.gameObject;
				component.NetworksyncPowerConsole = powerConsoleForRecreateCannon;
				component.NetworkindexOfWeaponPoint = weaponPointIndexForReacreateCannon;
				component.NetworksyncTorpedoController = torpedoControllerForRecreateCannon;
				exteriorWeapon = component;
			}
			NetworkServer.Spawn(gameObject);
			// The net id exists only after spawning, so it is cached here for the next destruction
			// check.
			cannonNetId = gameObject.GetComponent<NetworkIdentity>().netId.Value;
			if (!AIDMBehavior.inCave)
			{
				CallRpcForceAnyoneOffThisCannon();
			}
		}
	}

	private IEnumerator ResubscribeToCannonEvent()
	{
		yield return null;
		yield return null;
		CannonBehaviour.OnCannonDestroyed += CannonWasDestroyed;
	}

	[ClientRpc]
	private void RpcForceAnyoneOffThisCannon()
	{
		Disengage();
	}

	private IEnumerator SetSpritesWhenShieldIsAvailable()
	{
		yield return null;
		// Waits at least one frame, then checks each frame until the shield exists. If its
		// syncVesselIndex is 5, the console shows atomiqueSprite; otherwise its sprite stays as it
		// is.
		while (GameControllerBehavior.shieldBehavior == null)
		{
			yield return null;
		}
		if (GameControllerBehavior.shieldBehavior.syncVesselIndex == 5)
		{
			myRenderer.sprite = atomiqueSprite;
		}
	}

	private void UNetVersion()
	{
	}

	public AmmoType NetworkcurrentAmmoType
	{
		get
		{
			return currentAmmoType;
		}
		[param: In]
		set
		{
			AmmoType reference = value;
			ref AmmoType reference2 = ref currentAmmoType;
			uint dirtyBit = 4u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				ChangeAmmoPlaySound(value);
				base.syncVarHookGuard = false;
			}
			SetSyncVar(reference, ref reference2, dirtyBit);
		}
	}

	/// <summary>
	/// Dirty bits: 4 is the current ammo, 8 is ammoType1, 16 is ammoType2 and 32 is the cannon.
	/// OnSerialize and OnDeserialize test the same bits.
	/// </summary>
	public AmmoType NetworkammoType1
	{
		get
		{
			return ammoType1;
		}
		[param: In]
		set
		{
			SetSyncVar(value, ref ammoType1, 8u);
		}
	}

	public AmmoType NetworkammoType2
	{
		get
		{
			return ammoType2;
		}
		[param: In]
		set
		{
			SetSyncVar(value, ref ammoType2, 16u);
		}
	}

	/// <summary>
	/// Stores the cannon object together with its network id under dirty bit 32.
	/// </summary>
	public GameObject NetworkmyCannon
	{
		get
		{
			return myCannon;
		}
		set
		{
			SetSyncVarGameObject(value, ref myCannon, 32u, ref ___myCannonNetId);
		}
	}

	/// <summary>
	/// Runs the RPC body when the RPC arrives; a process with no active client only logs an error.
	/// </summary>
	protected static void InvokeRpcRpcForceAnyoneOffThisCannon(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcForceAnyoneOffThisCannon called on server.");
		}
		else
		{
			((WeaponsConsoleBehavior)obj).RpcForceAnyoneOffThisCannon();
		}
	}

	/// <summary>
	/// Only the server sends this. The message carries the key registered in the static
	/// constructor, followed by this console's netId.
	/// </summary>
	public void CallRpcForceAnyoneOffThisCannon()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcForceAnyoneOffThisCannon called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcForceAnyoneOffThisCannon);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcForceAnyoneOffThisCannon");
	}

	/// <summary>
	/// Registers InvokeRpcRpcForceAnyoneOffThisCannon under the same key that
	/// CallRpcForceAnyoneOffThisCannon writes, so incoming RPCs are routed to this class.
	/// </summary>
	static WeaponsConsoleBehavior()
	{
		kRpcRpcForceAnyoneOffThisCannon = -1035511411;
		NetworkBehaviour.RegisterRpcDelegate(typeof(WeaponsConsoleBehavior), kRpcRpcForceAnyoneOffThisCannon, InvokeRpcRpcForceAnyoneOffThisCannon);
		NetworkCRC.RegisterBehaviour("WeaponsConsoleBehavior", 0);
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool result = base.OnSerialize(writer, forceAll);
		// A full update writes all four values in a fixed order, which the initial branch of
		// OnDeserialize reads back in the same order.
		if (forceAll)
		{
			writer.Write((int)currentAmmoType);
			writer.Write((int)ammoType1);
			writer.Write((int)ammoType2);
			writer.Write(myCannon);
			return true;
		}
		// In a delta update, the dirty mask goes out once, ahead of the first changed value,
		// followed by each dirty value in bit order; with nothing dirty, only the mask is written.
		// For example, mask 0x18 writes the mask, then ammoType1, then ammoType2.
		bool flag = false;
		if ((syncVarDirtyBits & 4u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write((int)currentAmmoType);
		}
		if ((syncVarDirtyBits & 8u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write((int)ammoType1);
		}
		if ((syncVarDirtyBits & 0x10u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write((int)ammoType2);
		}
		if ((syncVarDirtyBits & 0x20u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(myCannon);
		}
		if (!flag)
		{
			writer.WritePackedUInt32(syncVarDirtyBits);
		}
		return flag || result;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
		if (initialState)
		{
			currentAmmoType = (AmmoType)reader.ReadInt32();
			ammoType1 = (AmmoType)reader.ReadInt32();
			ammoType2 = (AmmoType)reader.ReadInt32();
			// The initial state keeps only the cannon's id; PreStartClient resolves it once the
			// object can be looked up.
			___myCannonNetId = reader.ReadNetworkId();
			return;
		}
		// Reads the mask, then the values in the order OnSerialize wrote them. The current ammo
		// goes through ChangeAmmoPlaySound, so clients hear the switch.
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 4) != 0)
		{
			ChangeAmmoPlaySound((AmmoType)reader.ReadInt32());
		}
		if ((num & 8) != 0)
		{
			ammoType1 = (AmmoType)reader.ReadInt32();
		}
		if ((num & 0x10) != 0)
		{
			ammoType2 = (AmmoType)reader.ReadInt32();
		}
		if ((num & 0x20) != 0)
		{
			myCannon = reader.ReadGameObject();
		}
	}

	public override void PreStartClient()
	{
		if (!___myCannonNetId.IsEmpty())
		{
			NetworkmyCannon = ClientScene.FindLocalObject(___myCannonNetId);
		}
	}
}
