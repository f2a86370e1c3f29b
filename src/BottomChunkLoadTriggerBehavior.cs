/*
 * On the server, raises the static BottomLoadTriggerHit event when the submarine drops below this
 * object's height, then locks itself. A coroutine lifts the lock after one second and after any
 * running dinner scene has ended, so each descent fires the event once.
 * RunBottomLoadTriggerHitForTimeTravelerLoop raises the same event and lock without checking the
 * height. ClearAllStatics removes every subscriber.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

// Basically, if the players descended, this sets off an event that both calls for new level generation and deletion of the previous generations of level
public class BottomChunkLoadTriggerBehavior : MonoBehaviour {
	public delegate void BottomChunkListener();
	public static event BottomChunkListener BottomLoadTriggerHit;
	private int triggerCount = 0;
    private bool scheduleLevelChunk;

    public bool readyToTrigger = true;

    private void LateUpdate()
    {
        // Only the peer that is the server runs this check, so clients never raise the event
        // themselves.
        if(GameControllerBehavior.submarine != null && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            if(GameControllerBehavior.submarine.transform.position.y < transform.position.y && readyToTrigger)
            {
                // While the failsafe is resetting the submarine's position, nothing fires and
                // readyToTrigger stays true. If the submarine is still below afterwards, the event
                // fires on the next frame.
                if(BottomLoadTriggerHit != null && !FailsafeResetSubmarinePosition.resettingSubPosition)
                {
                    BottomLoadTriggerHit();
                    readyToTrigger = false;
                    StartCoroutine(ResetReadyToTrigger());
                }
            }
        }
    }

    IEnumerator ResetReadyToTrigger()
    {
        // The lock stays for at least one second, and then for as long as the dinner scene is
        // running.
        yield return new WaitForSeconds(1.0f);

        while(DinnerSetBehavior.runningDinnerScene)
        {
            yield return null;
        }

        readyToTrigger = true;
    }

    public static void ClearAllStatics()
    {
        BottomLoadTriggerHit = null;
    }

    public void RunBottomLoadTriggerHitForTimeTravelerLoop()
    {
        BottomLoadTriggerHit();
        readyToTrigger = false;
        StartCoroutine(ResetReadyToTrigger());
    }

}
