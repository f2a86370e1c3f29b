using UnityEngine;

public class InvaderSubscribeToAIDM : MonoBehaviour {

	void Start () {
        // Only the server tracks attackers; if networking is not ready at Start, this object is
        // never added.
        if (NetworkManagerBehavior.myPlayerNetworking != null ) //Sometimes the game doesn't set up their stuff before running this, which is dumb lul
        {
            if (NetworkManagerBehavior.myPlayerNetworking.isServer)
            {
                AIDMBehavior.enemiesAttacking.Add(gameObject);
            }
        }
    }
	
	void OnDisable () {
        if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            AIDMBehavior.enemiesAttacking.Remove(gameObject);
        }
	}
}
