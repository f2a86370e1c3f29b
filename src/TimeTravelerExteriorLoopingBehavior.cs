/*
 * When anything enters this 2D trigger while the local player object is on the server, it fires
 * the bottom load trigger's time-traveler loop once; later entries do nothing.
 */
using UnityEngine;

public class TimeTravelerExteriorLoopingBehavior : MonoBehaviour
{
    bool triggeredLoop;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!triggeredLoop && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            triggeredLoop = true;
            BottomChunkLoadTriggerBehavior loadTrigger = FindObjectOfType<BottomChunkLoadTriggerBehavior>();
            loadTrigger.RunBottomLoadTriggerHitForTimeTravelerLoop();
        }
    }
}
