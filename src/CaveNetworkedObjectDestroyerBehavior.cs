/*
 * A network behaviour that does nothing: Start and Update are empty, OnSerialize writes no data
 * and reports no change, and OnDeserialize reads nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CaveNetworkedObjectDestroyerBehavior : NetworkBehaviour {

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
		
	public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
		bool wroteSomething = false;
		return wroteSomething;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState) {
		
	}
}
