/*
 * Polls a circle matching its trigger every checkRate seconds and exposes the first crew member
 * found, with a flag saying one is present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class InteriorEnemyPlayerChecker : MonoBehaviour {
    [Header("Requires circle collider trigger on this GameObject (rescales, enables/disables, etc.)")]
    public CircleCollider2D myTrigger;
    public LayerMask checkPhysicsLayers;

    [Header("Watch for debugging - DO NOT CHANGE IN INSPECTOR")]
    public bool playerInTrigger;
    public GameObject collidingCrewMember;

    [Range(0.01f, 1f)]
    public float checkRate = 0.15f;
    public int arraySize = 20; //Arbitrary. This is the maximum amount of colliders we are allowing.   
    /// <summary>
    /// Sized from arraySize when enabled, so a change takes effect on the next enable; colliders
    /// past its length are not reported.
    /// </summary>
    private Collider2D[] nonAllocArray;

    void OnEnable() {
        nonAllocArray = new Collider2D[arraySize];
        StartCoroutine(CheckForPlayers());
    }

    void OnDisable() {
        StopAllCoroutines();
        playerInTrigger = false;
        collidingCrewMember = null;
    }

    void Update() {
        // Clears the flag at once when the trigger is switched off instead of waiting for the next
        // poll.
        if (!myTrigger.enabled) {
            playerInTrigger = false;
        }
    }

    private IEnumerator CheckForPlayers() {
        // Waits a frame after enabling before the first check.
        yield return null;

        while (gameObject.activeSelf) {
            // Reset each pass, so results hold only until the next poll finds nothing.
            collidingCrewMember = null;
            playerInTrigger = false;

            if (myTrigger.enabled) {
                // Uses the collider's radius value and bounds center, on the given layers only.
                int size = Physics2D.OverlapCircleNonAlloc(myTrigger.bounds.center, myTrigger.radius,
                	nonAllocArray, checkPhysicsLayers);
                if (size > 0) {
                    for (int i = 0; i < size; i++) {
                        if (nonAllocArray[i] != null) {
                            //Check for crew member part of this
                            CrewMember cm = nonAllocArray[i].GetComponent<CrewMember>();
                            if (cm != null) {
                                collidingCrewMember = nonAllocArray[i].gameObject;
                                playerInTrigger = true;
                                break;
                            }
                        }
                    }
                }
            }

            yield return new WaitForSeconds(checkRate);
        }
    }
}
