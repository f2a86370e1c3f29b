/*
 * Removes this object across the network when LeaveCave fires. Only the server subscribes, and the
 * server check is made once in Awake.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DeleteOnExitCave : NetworkBehaviour {

    private bool isServerOrig;
    // Use this for initialization
    void Awake() {
        isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
        if (isServerOrig) {
            NetworkManagerBehavior.LeaveCave += DestroySelf;
        }
    }

    void OnDisable() {
        if (isServerOrig) {
            NetworkManagerBehavior.LeaveCave -= DestroySelf;
        }
    }

    void DestroySelf() {
        // Objects without a NetworkIdentity cannot be removed with NetworkServer.Destroy, so this
        // logs an error and destroys the object locally instead.
        if (gameObject != null) {
            if (GetComponent<NetworkIdentity>() != null) {
                NetworkServer.Destroy(gameObject);
            } else {
                Debug.LogError("GameObject " + gameObject + "has a DeleteOnExitCave component but no network identity. Destroying manually.");
                Destroy(gameObject);
            }
        }
    }
}
