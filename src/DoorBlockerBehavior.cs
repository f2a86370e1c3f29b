/*
 * Blocks a door while this object exists and swaps its sprite to show damage. BlockDoor must run
 * before the object is disabled. It marks the door unopenable over the network and registers
 * itself with the door. OnDisable reverses both, but only on an instance that was the server at
 * Start.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DoorBlockerBehavior : NetworkBehaviour {

	DoorBehaviorScript myDoorBehavior;
	bool isServerOriginal;

	public Sprite health1Sprite;
	public Sprite health2Sprite;
	public Sprite health3Sprite;
	public InteriorEnemyDamageController myDamageController;
	SpriteRenderer myRenderer;

	void Start () {
		transform.position = new Vector3(transform.position.x + 0.005f,transform.position.y,transform.position.z);
		myRenderer = GetComponent<SpriteRenderer>();
		// Caches isServer at Start, and OnDisable relies on this copy.
		isServerOriginal = isServer;
	}

	public void BlockDoor (DoorBehaviorScript newDoorScript){
        myDoorBehavior = newDoorScript;
		myDoorBehavior.RpcMakeDoorUnopenable();
		myDoorBehavior.currentDoorBlocker = this;
	}

    private void OnDisable()
    {
        if (isServerOriginal)
        {
            myDoorBehavior.RpcMakeDoorOpenable();
            myDoorBehavior.currentDoorBlocker = null;
        }
    }

    void LateUpdate()
	{
		if (myDamageController != null) {
			// Health outside 1–3 leaves the current sprite unchanged.
			switch (myDamageController.health) {
			case 1:
				myRenderer.sprite = health1Sprite;
				break;
			case 2:
				myRenderer.sprite = health2Sprite;
				break;
			case 3:
				myRenderer.sprite = health3Sprite;
				break;
			default:
				break;
			}
		}
	}
}
