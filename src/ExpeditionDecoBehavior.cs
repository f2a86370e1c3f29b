using UnityEngine;
using UnityEngine.Networking;

public class ExpeditionDecoBehavior : NetworkBehaviour {

	public float minScale;
	public float maxScale;
	[SyncVar(hook = "SetCeilingDeco")]
	public bool ceilingDeco;
	//randomly assign ceilingDeco at game start
	public bool randomCeilingDeco;

	float randomScale;

	Rigidbody2D myRigidBody;

	[SyncVar(hook = "SetFinalScale")]
	Vector2 finalScale = Vector2.zero;

	float randomPos;
	public float minRandomPos;
	public float maxRandomPos;

	void Awake ()
	{
		myRigidBody = GetComponent<Rigidbody2D> ();

		// After four seconds the body turns kinematic, so the decoration settles under physics and
		// then stays where it landed.
		Invoke ("PhysicsSwitchOff", 4.0f);
	}

	public override void OnStartClient ()
	{
		// A zero scale means nothing was synced yet; applying it would shrink the object to
		// nothing.
		if (finalScale != Vector2.zero) {
			SetFinalScale (finalScale);
		}

		SetCeilingDeco (ceilingDeco);
	}

	public override void OnStartServer ()
	{
		randomPos = Random.Range (minRandomPos, maxRandomPos);
		randomScale = Random.Range (minScale, maxScale);

		// Y takes the absolute value, so a negative random scale mirrors only horizontally, e.g.
		// -1.2 gives (-1.2, 1.2).
		transform.localScale = new Vector3 (randomScale, Mathf.Abs (randomScale), 0);
		transform.localPosition = new Vector3 (transform.localPosition.x + randomPos, transform.localPosition.y, 0);

		if (randomCeilingDeco) {
			ceilingDeco = Random.value > 0.5f;
		}

		//by default this object is on the floor, if setting a ceilingdeco
		if (ceilingDeco) {

			//gets rigidbody from THIS gameobject
			myRigidBody = GetComponent<Rigidbody2D> ();

			//flips rigidbody of gameobject to float upward instead of falling downward
			myRigidBody.gravityScale = -myRigidBody.gravityScale;

			//flips the gameobject vertically
			transform.localScale = new Vector3 (transform.localScale.x, -transform.localScale.y, 0);
		}

		// Synced to clients after any ceiling flip, so they get the final orientation.
		finalScale = transform.localScale;
	}


	void PhysicsSwitchOff ()
	{
		myRigidBody.isKinematic = true;
	}

	void SetFinalScale (Vector2 newScale)
	{
		finalScale = newScale;
		transform.localScale = newScale;
	}

	void SetCeilingDeco (bool ceiling)
	{
		if (ceiling) {

			//gets rigid body on this game object
			myRigidBody = GetComponent<Rigidbody2D> ();

			//if gravity is starting off positively, set it to the negative
			if (myRigidBody.gravityScale > 0) {
				// Negating only positive gravity keeps repeated calls from flipping it back down.
				myRigidBody.gravityScale = -myRigidBody.gravityScale;
			}
		}
	}
}
