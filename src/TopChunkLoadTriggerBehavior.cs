/*
 * On the server only, raises the static TopLoadTriggerHit event once the submarine rises above
 * this object, then disarms itself. The event is skipped while a failsafe submarine reset is
 * running. ResetReadyToTrigger re-arms the trigger after one second, and only once no dinner scene
 * is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class TopChunkLoadTriggerBehavior : MonoBehaviour
{
    public delegate void TopChunkListener();
    public static event TopChunkListener TopLoadTriggerHit;

    private int triggerCount = 0;
    private bool scheduleLevelChunk = false;
    public bool readyToTrigger = true;

    private void LateUpdate()
    {
        if (GameControllerBehavior.submarine != null && NetworkManagerBehavior.myPlayerNetworking != null)
        {
            if (NetworkManagerBehavior.myPlayerNetworking.isServer)
            {
                if (GameControllerBehavior.submarine.transform.position.y > transform.position.y && readyToTrigger)
                {
                    if (TopLoadTriggerHit != null && !FailsafeResetSubmarinePosition.resettingSubPosition) {
                        TopLoadTriggerHit();
                        readyToTrigger = false;

                        StartCoroutine(ResetReadyToTrigger());
                    }
                }
            }
        } 
    }

    /// <summary>
    /// Waits at least one second, then one frame at a time until
    /// DinnerSetBehavior.runningDinnerScene is false.
    /// </summary>
    private IEnumerator ResetReadyToTrigger() {
        yield return new WaitForSeconds(1.0f);

        while (DinnerSetBehavior.runningDinnerScene) {
            yield return null;
        }
        readyToTrigger = true;
    }

    /// <summary>
    /// Drops every subscriber of the static event, which would otherwise persist beyond this
    /// instance.
    /// </summary>
    public static void ClearAllStatics(){
        TopLoadTriggerHit = null;
    }
}
