/*
 * On the server, sends the transform position to clients every secondsBetweenUpdates over network
 * channel 2, and non-host clients jump straight to it. Sending ends once stopUpdatingTimer runs
 * out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

[NetworkSettings(channel = 2, sendInterval = 0.05f)]

public class Channel2TransformSync : NetworkBehaviour
{

    public bool stopUpdatingAfterTimer = false;
    [Range(0.05f, 10f)]

    public float secondsBetweenUpdates = 0.1f;

    [Range(0.05f, 60)]
    public float stopUpdatingTimer = 5;

    public override void OnStartServer()
    {
        base.OnStartServer();
        StartCoroutine(SendPositionUpdate());
    }

    private void Update()
    {
        if(stopUpdatingAfterTimer && stopUpdatingTimer > 0)
        {
            stopUpdatingTimer -= Time.deltaTime;
        }
    }

    IEnumerator SendPositionUpdate()
    {
        yield return null;
        yield return null;
        // The timer only falls when stopUpdatingAfterTimer is set, so otherwise this loop runs for
        // the object's lifetime.
        while (stopUpdatingTimer > 0)
        {
            RpcUpdatePosition(transform.position);
            yield return new WaitForSeconds(secondsBetweenUpdates);
        }
    }

    [ClientRpc]
    void RpcUpdatePosition(Vector3 pos)
    {
        // The position is applied immediately, with no smoothing.
        if (!isServer)
        { //If I'm a host I should not execute RPCs against myself.
            transform.position = pos;
        }
    }
}
