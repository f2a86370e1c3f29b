/*
 * Lets the local player return from the cave to the submarine. While in the cave, FixedUpdate
 * records colliders inside the ULPoint–BRPoint area, and Update shows the highlight when the local
 * player is among them. On Interact with movement unlocked, it fades the camera out and moves the
 * player to the hatch spawn point half a second later.
 */
using UnityEngine;

public partial class CavePlayerSpawnPoint : MonoBehaviour {

	private Collider2D[] colliders;
	[SerializeField]
	private LayerMask checkCollisionsWith;

	private bool foundMyPlayer=false;

	public GameObject interactionHighlight;
	public GameObject ULPoint;
	public GameObject BRPoint;

	void Start(){
		GameControllerBehavior.cavePlayerSpawnPoint = gameObject;
	}

	void OnDisable(){
		// Cancels a pending MoveLocalPlayerToSub if the object is disabled during the delay.
		CancelInvoke();
	}

	void Update () {

		// Reset every frame so the highlight turns off as soon as the player leaves the area.
		foundMyPlayer = false;
		if (AIDMBehavior.inCave && colliders != null) {
			foreach (Collider2D col in colliders) {

				if (col.gameObject == NetworkManagerBehavior.myLocalPlayer) {
					foundMyPlayer = true;

					if (hardInput.GetKeyDown("Interact")) {

						MoveCharacter _movement = NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter>();

						if (_movement != null && !_movement.moveLock) {
							try {

								InteriorCameraBehavior.FadeOut();
								Debug.Log("MOVING LOCAL PLAYER TO SUB");
								// The half-second delay lets the fade-out play; break stops the
								// scan once the move is scheduled.
								Invoke("MoveLocalPlayerToSub", 0.5f);
								break;
							} catch (System.Exception) {
								InteriorCameraBehavior.FadeIn();
							}
						}
					}
				}
			}
		}

		if (foundMyPlayer) {
			interactionHighlight.SetActive(true);
		} else {
			interactionHighlight.SetActive(false);
		}
	}

	void FixedUpdate() {
		if (AIDMBehavior.inCave) {
			colliders = Physics2D.OverlapAreaAll(ULPoint.transform.position, BRPoint.transform.position, checkCollisionsWith);
		}
	}

	void MoveLocalPlayerToSub() {

		NetworkManagerBehavior.myLocalPlayer.transform.position = GameControllerBehavior.hatchBehavior.hatchSpawnPoint.transform.position;
		GameControllerBehavior.interiorCameraFollower.transform.position = NetworkManagerBehavior.myLocalPlayer.transform.position;
		InteriorCameraBehavior.FadeIn();
	}
}
