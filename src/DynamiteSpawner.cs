/*
 * Spawns a single thrown dynamite when the spawner starts, pushed toward a point offset from the
 * spawner by fakeMouseX/fakeMouseY. On the server the spawner also starts a timer that removes it
 * from the network after five seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine;

public partial class DynamiteSpawnerBehavior : NetworkBehaviour
{
    public GameObject thrownDynamitePrefab;
    [Range(-1f, 1f)]
    public float fakeMouseX = -1;
    [Range(-1f, 1f)]
    public float fakeMouseY = +1;

    // Start is called before the first frame update
    void Start()
    {
        // Instantiate is local rather than a network spawn, so each instance running Start creates
        // its own dynamite.
        GameObject thrownDynamite = Instantiate(thrownDynamitePrefab, transform.position, Quaternion.identity);
        thrownDynamiteBehavior thrownDynamiteScript = thrownDynamite.GetComponent<thrownDynamiteBehavior>();
        if (thrownDynamiteScript != null)
        {
            // The target is the spawner position plus the offset; with the defaults (-1, +1) it is
            // one unit left and one unit up.
            thrownDynamiteScript.AddForce(new Vector2(transform.position.x + fakeMouseX, transform.position.y + fakeMouseY));
            // The dynamite counts as owned only on a machine whose local player networking exists
            // and is the server.
            thrownDynamiteScript.isMyPlayer = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
        }
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        StartCoroutine(ServerDestroySelf());
    }

    private IEnumerator ServerDestroySelf()
    {
        yield return new WaitForSeconds(5f);
        // The isServer check is made again after the wait, before the object is destroyed over the
        // network.
        if (isServer)
        {
            NetworkServer.Destroy(this.gameObject);
        }

    }
}
