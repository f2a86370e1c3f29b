/*
 * Removes the object after the set number of seconds. A local object is destroyed directly, while
 * a networked one is removed through a server command, and only on the server.
 */
using UnityEngine;

public class DeleteAfterSeconds : MonoBehaviour {
    public float seconds;
    public bool networked;
    // Use this for initialization
    void Start () {
        Invoke("Destroy", seconds);
	}

    void Destroy () {
        if (!networked) {
            Destroy(gameObject);
        } else {
            if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
                NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(gameObject);
            }
        }
    }
}
