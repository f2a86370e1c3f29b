/*
 * Sets the object's Z rotation from the server-synced zRotation once, at Start.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2, sendInterval = 0.1f)]

public class SyncRotationOnStart : NetworkBehaviour
{
    [SyncVar]
    public float zRotation;

    private void Start()
    {
        this.transform.rotation = Quaternion.Euler(0, 0, zRotation);
    }
}
