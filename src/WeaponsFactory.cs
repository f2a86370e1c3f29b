/*
 * Builds networked cannon sets from prefabs assigned in the inspector. Awake stores those prefabs
 * once as a static template together with this object's ReferenceAssociator. GetWeapon clones
 * every template object, the caller positions the clones, and SpawnOverNetwork spawns them and
 * sends their network ids through the associator. LinkCannon takes an id array in that same order
 * and wires the cannon, console, tube controller, tubes and power console to one another.
 * ClearAllStatics drops the template, so GetWeapon needs Awake to run again.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using System.Collections.Generic;

public partial class WeaponsFactory : MonoBehaviour 
{

	private static ReferenceAssociator refAssociator;
	private static WeaponData cannon = null;

	public GameObject cannonExternalCannon;
	public GameObject cannonNetworkInstanceInternalConsole;
	public GameObject cannonNetworkInstanceInternalDispenser;
	public GameObject cannonNetworkInstanceInternalController;
	public GameObject cannonNetworkInstanceInternalTube1;
	public GameObject cannonNetworkInstanceInternalTube2;
	public GameObject cannonNetworkInstanceInternalTube3;

	/// <summary>
	/// Returns a fresh, not yet spawned clone set. Only CANNON is handled, and any value outside
	/// the switch returns null.
	/// </summary>
	public static WeaponData GetWeapon(WEAPON_TYPE type)
	{
		switch (type)
		{
		case WEAPON_TYPE.CANNON:
			return CreateWeapon(cannon);
		}
		return null;
	}
		
	/// <summary>
	/// Both fields are static and shared, so after this call GetWeapon has no template until
	/// another WeaponsFactory runs Awake.
	/// </summary>
	public static void ClearAllStatics()
	{
		refAssociator = null;
		cannon = null;
	}

	public partial class WeaponData
	{

		public GameObject exterior;
		public GameObject console;
		public GameObject dispenser;
		public GameObject controller;
		/// <summary>
		/// For the cannon this holds the three tube objects in tube order, and LinkCannon relies on
		/// that order.
		/// </summary>
		public GameObject[] extras;
		private ReferenceAssociator refAssociator;

		public WeaponData(GameObject exterior, GameObject console, GameObject dispenser, GameObject controller, GameObject[] extras, ReferenceAssociator refAssociator)
		{
			this.exterior = exterior;
			this.console = console;
			this.dispenser = dispenser;
			this.controller = controller;
			this.extras = extras;
			this.refAssociator = refAssociator;
		}

		/// <summary>
		/// Server only. The ids are gathered after all spawns, because the networking layer assigns
		/// each netId when the object is spawned.
		/// </summary>
		public void SpawnOverNetwork(GameObject powerConsole)
		{
			NetworkServer.Spawn(exterior);
			NetworkServer.Spawn(console);
			NetworkServer.Spawn(dispenser);
			NetworkServer.Spawn(controller);
			foreach(GameObject extra in extras)
			{
				NetworkServer.Spawn(extra);
			}
			UpdateReferenceAssociator(powerConsole);
		}

		private void UpdateReferenceAssociator(GameObject powerConsole)
		{
			// The order is fixed: exterior, console, dispenser, controller, each extra, then the
			// power console. With three extras this fills indexes 0 to 7 exactly as LinkCannon
			// reads them.
			List<NetworkInstanceId> ids = new List<NetworkInstanceId>();

			//cannon
			ids.Add(exterior.GetComponent<NetworkIdentity>().netId);
			//console
			ids.Add(console.GetComponent<NetworkIdentity>().netId);
			//dispenser
			ids.Add(dispenser.GetComponent<NetworkIdentity>().netId);
			//controller
			ids.Add(controller.GetComponent<NetworkIdentity>().netId);
			//extras
			foreach(GameObject gO in extras)
			{
				ids.Add(gO.GetComponent<NetworkIdentity>().netId);
			}
			//powerConsole
			ids.Add(powerConsole.GetComponent<NetworkIdentity>().netId);

			// ids[1] is the console's id, sent together with the full ordered array.
			refAssociator.CallCmdSetReference(ids[1], ids.ToArray());
		}
	}

	public enum WEAPON_TYPE
	{
		CANNON
	};

	//####### Initialize Weapons #######
	private void Awake()
	{
		// Awake fills the statics, so a second WeaponsFactory instance would replace the template
		// and associator.
		refAssociator = GetComponent<ReferenceAssociator>();

		//cannon
		cannon = new WeaponData(cannonExternalCannon, cannonNetworkInstanceInternalConsole, cannonNetworkInstanceInternalDispenser, cannonNetworkInstanceInternalController, new GameObject[]{cannonNetworkInstanceInternalTube1, cannonNetworkInstanceInternalTube2, cannonNetworkInstanceInternalTube3}, refAssociator);
	}

	/// <summary>
	/// Instantiates one copy of every template object and wraps the copies in a new WeaponData that
	/// shares the static associator. The extras keep the template's count and order.
	/// </summary>
	private static WeaponData CreateWeapon(WeaponData dat)
	{
		GameObject ext = (GameObject) GameObject.Instantiate(dat.exterior);
		GameObject con = (GameObject) GameObject.Instantiate(dat.console);
		GameObject disp = (GameObject) GameObject.Instantiate(dat.dispenser);
		GameObject cont = (GameObject) GameObject.Instantiate(dat.controller);
		GameObject[] ext2 = new GameObject[dat.extras.Length];
		for(int i = 0; i < dat.extras.Length; i++)
		{
			ext2[i] = (GameObject) GameObject.Instantiate(dat.extras[i]);
		}
		return new WeaponData(ext, con, disp, cont, ext2, refAssociator);
	}

	/// <summary>
	/// Acts only on the server. ids needs at least eight entries in the UpdateReferenceAssociator
	/// order, and each id must resolve to a local object carrying the component read from it.
	/// </summary>
	public static void LinkCannon(NetworkInstanceId[] ids)
	{
		if(NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			CannonBehaviour cannon = ClientScene.FindLocalObject(ids[0]).GetComponent<CannonBehaviour>();
			WeaponsConsoleBehavior console = ClientScene.FindLocalObject(ids[1]).GetComponent<WeaponsConsoleBehavior>();
			TorpedoDispenserBehavior dispenser = ClientScene.FindLocalObject(ids[2]).GetComponent<TorpedoDispenserBehavior>();
			TorpedoTubeController controller = ClientScene.FindLocalObject(ids[3]).GetComponent<TorpedoTubeController>();
			TorpedoTubeBehavior tube1 = ClientScene.FindLocalObject(ids[4]).GetComponent<TorpedoTubeBehavior>();
			TorpedoTubeBehavior tube2 = ClientScene.FindLocalObject(ids[5]).GetComponent<TorpedoTubeBehavior>();
			TorpedoTubeBehavior tube3 = ClientScene.FindLocalObject(ids[6]).GetComponent<TorpedoTubeBehavior>();
			WeaponsPowerConsoleBehavior powerConsole = ClientScene.FindLocalObject(ids[7]).GetComponent<WeaponsPowerConsoleBehavior>();

			//Tubes setup
			controller.TBehav1 = tube1;
			// Each link is written twice: once to the component field, and once as a GameObject to
			// the matching Network-prefixed property.
			controller.NetworkTube1 = tube1.gameObject;
			controller.TBehav2 = tube2;
			controller.NetworkTube2 = tube2.gameObject;
			controller.TBehav3 = tube3;
			controller.NetworkTube3 = tube3.gameObject;
			// All three tubes start in state 0, and the canvas tube lights treat only state 2 as
			// loaded.
			tube1.ChangeState(0);
			tube2.ChangeState(0);
			tube3.ChangeState(0);
			controller.powerConsole = powerConsole;
			controller.NetworksyncPowerConsole = powerConsole.gameObject;
			controller.myConsole = console;
			controller.NetworksyncMyConsole = console.gameObject;


			//Cannon
			cannon.powerConsole = powerConsole;
			cannon.NetworksyncPowerConsole = powerConsole.gameObject;
			cannon.torpedoController = controller;
			cannon.NetworksyncTorpedoController = controller.gameObject;
			cannon.myConsole = console;
			cannon.NetworksyncMyConsole = console.gameObject;

			//Console
			console.exteriorWeapon = cannon;
			console.NetworkmyCannon = cannon.gameObject;
			// The console also keeps the power console, weapon point index and torpedo controller
			// in its recreate-cannon fields.
			console.powerConsoleForRecreateCannon = powerConsole.gameObject;
			console.weaponPointIndexForReacreateCannon = cannon.indexOfWeaponPoint;
			console.torpedoControllerForRecreateCannon = controller.gameObject;
		}
	}
}
