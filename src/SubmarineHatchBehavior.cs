/*
 * Lets the local player leave the submarine through a hatch into a cave. While AIDMBehavior.inCave
 * is set, FixedUpdate gathers colliders in the rectangle between ULPoint and BRPoint. Update shows
 * the highlight when the local player is among them. If caveIsReady is also set and Interact is
 * pressed, the hatch fades out and plays its sound, then after 0.5 s moves the player and the
 * camera to the cave spawn point. If the player is above y 50 and the camera follower is not in
 * the cave, only the camera is moved to the player.
 */
using System;
using UnityEngine;

public partial class SubmarineHatchBehavior : MonoBehaviour {

	public AudioSource hatchSound;
	public GameObject hatchSpawnPoint;
	public GameObject interactionHighlight;
	public GameObject ULPoint;
	public GameObject BRPoint;

	/// <summary>
	/// Filled only by FixedUpdate while inCave is set, and replaced on every physics step.
	/// </summary>
	Collider2D[] colliders;
	[SerializeField] LayerMask checkCollisionsWith;

	public static bool caveIsReady = false;

	bool foundMyPlayer;

	void Start () {

		GameControllerBehavior.hatchBehavior = this;

		if(NetworkManagerBehavior.myLocalPlayer != null) {

			// Start places the local player at the hatch.
			NetworkManagerBehavior.myLocalPlayer.transform.position = this.transform.position;
		}
	}

	void OnDisable () {
		// Drops pending delayed moves, so a disabled hatch cannot teleport the player or fade the
		// camera later.
		CancelInvoke();
	}

	public static void ClearAllStatics () {

		caveIsReady = false;
	}

	void Update () {

		// Reset every frame so the highlight hides as soon as the player leaves the area.
		foundMyPlayer = false;

        if (AIDMBehavior.inCave && caveIsReady) {
            foreach (Collider2D col in colliders) {
                if (col.gameObject == NetworkManagerBehavior.myLocalPlayer) {
                    foundMyPlayer = true;
                    MoveCharacter myMove = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();
                    if (myMove != null) {
                        if (!myMove.moveLock && hardInput.GetKeyDown("Interact")) {
                            // The break stops the scan after a successful move; if MoveToCave
                            // throws, the screen is faded back in rather than left dark.
                            try {
                                MoveToCave();
                                break;
                            }
                            catch (Exception) {
                                InteriorCameraBehavior.FadeIn();
                            }
                        }
                    }
                }
            }
        }

        if (foundMyPlayer) {

            interactionHighlight.SetActive(true);
        }
        else {

            interactionHighlight.SetActive(false);
        }

        if (NetworkManagerBehavior.myLocalPlayer != null) {

            // The player must be alive, not in a dimension, and higher than the interior, while
            // the camera follower is not yet in the cave.
            if (NetworkManagerBehavior.myLocalPlayer.transform.position.y > 50f && !GameControllerBehavior.interiorCameraFollower.inCave && !GameControllerBehavior.myPlayerHandleCaves.inDimension && AIDMBehavior.inCave && !NetworkManagerBehavior.myLocalPlayer.GetComponent<HealthController>().dead) {
                MoveToCaveWithoutPosition();
            }
        }
	}

	void FixedUpdate () {

        if (AIDMBehavior.inCave) {
            colliders = Physics2D.OverlapAreaAll(ULPoint.transform.position, BRPoint.transform.position, checkCollisionsWith);

            Debug.DrawLine(ULPoint.transform.position, BRPoint.transform.position);
        }
	}

	public void MoveToCave () {

		InteriorCameraBehavior.FadeOut();

		Debug.Log("MOVED PLAYER TO CAVE");

		hatchSound.Play();

		// The 0.5 s delay lets the fade-out run before the player is teleported.
		Invoke("MoveLocalPlayerToCave", 0.5f);
	}

	public void MoveToCaveWithoutPosition () {

		InteriorCameraBehavior.FadeOut();

		Debug.Log("MOVED PLAYER TO CAVE");

		Invoke("MoveLocalPlayerToCaveWithoutPosition", 0.5f);
	}

	void MoveLocalPlayerToCaveWithoutPosition () {

		// The player keeps their position here; only the camera follower is snapped to them before
		// the fade-in.
		GameControllerBehavior.interiorCameraFollower.transform.position = NetworkManagerBehavior.myLocalPlayer.transform.position;

		InteriorCameraBehavior.FadeIn();
	}

	void MoveLocalPlayerToCave () {

		NetworkManagerBehavior.myLocalPlayer.transform.position = GameControllerBehavior.cavePlayerSpawnPoint.transform.position;

		GameControllerBehavior.interiorCameraFollower.transform.position = NetworkManagerBehavior.myLocalPlayer.transform.position;

		InteriorCameraBehavior.FadeIn();
	}
}
