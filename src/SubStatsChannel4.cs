/*
 * On the server, waits 3 seconds and then sends the SubStats boostJuice value to every client in a
 * loop. It sends every 0.5 seconds, or every 3 seconds while AIDMBehavior.inCave is true. Each
 * client overwrites its own boostJuice with the received value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 4, sendInterval = 0.1f)]

public class SubStatsChannel4 : NetworkBehaviour
{
    SubStats subStats;

    bool isServerOriginal;
    void Start()
    {
        subStats = GetComponent<SubStats>();
        if (isServer)
        {
            isServerOriginal = true;
            StartCoroutine(UpdateBoostJuice());

        }
    }




    IEnumerator UpdateBoostJuice()
    {
        yield return new WaitForSeconds(3);
        // The loop checks isServer again on each pass, so it stops once this object is no longer
        // running as server.
        while (isServer)
        {
            RpcUpdateBoostJuice(subStats.boostJuice);

            if (AIDMBehavior.inCave)
            {
                yield return new WaitForSeconds(3);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
        
    }

    [ClientRpc]
    void RpcUpdateBoostJuice(float newFuelValue)
    {
        if (subStats != null)
        {
            subStats.boostJuice = newFuelValue;
        }
        else
        {
            Debug.LogError("SubStats subStats was null when running SubStatsChannel4.RpcUpdateBoostJuice()");
        }
    }
}
