using UnityEngine;
using UnityEngine.Networking;


/**
 * Generic base class for all chemical cloud types, which destroy themselves after a set time.
 **/
public class ChemCloudBehavior : NetworkBehaviour {


	// Time in seconds for the particles inside the cloud to stop releasing, and the cloud to dissapate. Let this be less 
	// than the unity particle lifetime
	public float dismantleTime;

	// Use this for initialization
	void Start () {
		// Start runs only once. If the cloud is disabled before dismantleTime, OnDisable cancels
		// this, and re-enabling does not schedule it again.
		Invoke("DestroySelf", dismantleTime);
	}

	void OnDisable(){
		CancelInvoke();
	}
	
	// Update is called once per frame
	void Update () {

	}

	/**
	 * Async method called to destroy this game object 
	 **/
	void DestroySelf () {
		// Only the server can network-destroy. Every copy still deactivates, so clients stop
		// emitting without waiting for the destroy.
		if(isServer){
			NetworkServer.Destroy(gameObject);
		}
		// This is what actually stops the particle system from emitting
		gameObject.SetActive(false);
	}

  void UNetVersion () {

  }


	// Overrode due to additional behaviour: https://docs.unity3d.com/ScriptReference/Networking.NetworkBehaviour.OnSerialize.html
	public override bool OnSerialize (NetworkWriter writer, bool forceAll){
		// This class syncs no state. OnDeserialize must stay empty to match.
		bool wroteSyncVar = default(bool);
		return wroteSyncVar;
	}

	// https://docs.unity3d.com/ScriptReference/Networking.NetworkBehaviour.OnDeserialize.html
	public override void OnDeserialize (NetworkReader reader, bool initialState){

	}

}
