/*
 * Destroys the object whenever ResetExteriorLevel fires, and is subscribed only while enabled.
 * With a NetworkIdentity the server removes it over the network; without one, each instance
 * destroys it locally and logs a warning.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DestroyOnLevelReset : NetworkBehaviour {
	
	// Use this for initialization
	void OnEnable() {
        ExteriorLevelGeneratorBehavior.ResetExteriorLevel += DestroyThisObject;
	}

    void OnDisable() {
        ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= DestroyThisObject;
    }

    void DestroyThisObject() {
        if (GetComponent<NetworkIdentity>() != null) {
            if (isServer) {
                NetworkServer.Destroy(gameObject);
            }
        } else {
            Debug.LogWarning("DestroyOnLevelReset was used on an object which contained no NetworkIdentityComponent");
            Destroy(gameObject);
        }
    }
}
