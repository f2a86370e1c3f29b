using UnityEngine;
using UnityEngine.Networking;

public class ChemistryKitItemPickup : ItemPickupBehavior {


	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}


	void UNetVersion () {

	}


	// Overrode due to additional behaviour: https://docs.unity3d.com/ScriptReference/Networking.NetworkBehaviour.OnSerialize.html
	public override bool OnSerialize (NetworkWriter writer, bool forceAll){
		bool wroteSyncVar = false;
		// All synced state lives in the base. OnDeserialize must read in the same order these
		// writes happen.
		bool wroteEachWeaponParent = base.OnSerialize(writer, forceAll);
		return wroteSyncVar || wroteEachWeaponParent;
	}

	// https://docs.unity3d.com/ScriptReference/Networking.NetworkBehaviour.OnDeserialize.html
	public override void OnDeserialize (NetworkReader reader, bool initialState){
		base.OnDeserialize(reader, initialState);
	}

}
