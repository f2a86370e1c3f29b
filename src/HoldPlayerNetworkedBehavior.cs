/*
 * Keeps a network-synced object pinned to this spinning transform: each physics step and late
 * update it snaps the object to this position and rotation, zeroes its velocity and switches off
 * its gravity. When the held object is the local player or their skeleton, the interior camera
 * follows and a one-time fade-out plays, with a fade-in half a second later. Disabling restores
 * gravity, and destruction drops the object below the hatch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class HoldPlayerNetworkedBehavior : NetworkBehaviour {
    private bool isServerOrig;
    [SyncVar]
    public GameObject objToHold;
    private NetworkInstanceId ___objToHoldNetId;

    public GameObject NetworkobjToHold {
        get { return objToHold; }
        // Assigning through this property stores the object's network id alongside it and marks
        // dirty bit 1 for syncing.
        set { SetSyncVarGameObject(value, ref objToHold, 1u, ref ___objToHoldNetId); }
    }

    public bool holdThis = true;
    /// <summary>
    /// Guards the camera fade so it plays once per instance.
    /// </summary>
    private bool fadedOut = false;

    public float rotateSpeed = 0.3f;

	private void Start () {
        // Turns the inspector value into a random spin per instance: 0.3 gives a value between
        // -0.3 and 0.3 degrees added each physics step, the sign picking the direction.
        rotateSpeed = Random.Range(-1f * rotateSpeed, rotateSpeed);
    }
	
    private void OnDestroy() {
        MoveObjToHatch();
    }

    private void OnDisable() {
        StopAllCoroutines();
        if (objToHold != null) {
            Rigidbody2D objToHoldRb = objToHold.GetComponent<Rigidbody2D>();
            if (objToHoldRb != null) {
                // Holding sets gravity to 0, so this puts the object back under normal gravity;
                // stopping coroutines above also cancels a pending FadeIn.
                objToHoldRb.gravityScale = 1f;
            }
        }
    }

    public override void OnStartServer() {
        base.OnStartServer();
        isServerOrig = true;
    }

    private void MoveObjToHatch() {
        // Cleared first so the per-frame hold stops overwriting the new position.
        holdThis = false;

        if (objToHold != null && GameControllerBehavior.hatchBehavior != null) {
            objToHold.transform.position = new Vector2(GameControllerBehavior.hatchBehavior.transform.position.x, GameControllerBehavior.hatchBehavior.transform.position.y - 1.5f);
            objToHold.transform.rotation = Quaternion.identity;
        }
    }

    void LateUpdate() {
        // Runs after Update as well as each physics step, so the object and camera stay pinned
        // however other scripts moved them that frame.
        HoldPlayerAndRetainCameraPos();
    }

    void FixedUpdate() {
        HoldPlayerAndRetainCameraPos();
        transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + rotateSpeed);
    }

    private GameObject ObjRepresentationOfMe() {
        GameObject objRepresentationOfMe = null;
        if (NetworkManagerBehavior.myLocalPlayer != null) {
            objRepresentationOfMe = NetworkManagerBehavior.myLocalPlayer;

            // A skeleton owned by the local player replaces the player object, and the last match
            // wins; without a local player the result is null.
            foreach (SkeletonBehavior skell in NetworkManagerBehavior.deadBodies) {
                if (skell.myPlayer == NetworkManagerBehavior.myLocalPlayer) {
                    objRepresentationOfMe = skell.gameObject;
                }
            }
        }

        return objRepresentationOfMe;
    }

    private void HoldPlayerAndRetainCameraPos() {
        if (objToHold != null && holdThis) {
            //move the player with us
            objToHold.transform.position = (Vector2)transform.position;
            objToHold.transform.rotation = transform.rotation;
            Rigidbody2D objToHoldRb = objToHold.GetComponent<Rigidbody2D>();
            if (objToHoldRb != null) {
                objToHoldRb.velocity = Vector2.zero;
                objToHoldRb.gravityScale = 0f;
            }
            // Only the client whose own player or skeleton is held moves its camera and fades.
            if (objToHold == ObjRepresentationOfMe() && GameControllerBehavior.interiorCameraFollower != null) {
                //move the camera with us
                GameControllerBehavior.interiorCameraFollower.transform.position = (Vector2)transform.position;

                //fade out
                if (!fadedOut) {
                    fadedOut = true;

                    InteriorCameraBehavior.ZoomIn(false);
                    InteriorCameraBehavior.FadeOut();
                    StartCoroutine(FadeIn());
                }
            }
        }
    }

    private IEnumerator FadeIn() {
        yield return new WaitForSeconds(0.5f);
        InteriorCameraBehavior.FadeIn();
    }
}
