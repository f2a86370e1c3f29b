/*
 * Caches the object's NetworkIdentity at Start for other code to read.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SubmarineNetworking : NetworkBehaviour
{

    public NetworkIdentity myNetworkIdentity;

    // Use this for initialization
    void Start()
    {
        myNetworkIdentity = GetComponent<NetworkIdentity>();
    }
}
