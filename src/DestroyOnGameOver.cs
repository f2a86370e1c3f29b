/*
 * Subscribes to two events at Start. OnGameOver removes the object over the network, on the server
 * only, while OnGameEnd destroys it locally on every instance. OnDisable unsubscribes both.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DestroyOnGameOver : NetworkBehaviour {
    // Use this for initialization
    void Start() {
        NetworkManagerBehavior.OnGameOver += DestroyOverNetwork;
        NetworkManagerBehavior.OnGameEnd += DestroyHard;
    }

    void OnDisable() {
        NetworkManagerBehavior.OnGameOver -= DestroyOverNetwork;
        NetworkManagerBehavior.OnGameEnd -= DestroyHard;
    }

    void DestroyOverNetwork() {
        if (isServer) {
            NetworkServer.Destroy(gameObject);
        }
    }

    void DestroyHard() {
        Destroy(gameObject);
    }
}
