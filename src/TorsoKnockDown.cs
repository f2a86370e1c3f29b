/*
 * Gives its 2D body one spin of torque and one push along forceDir when it starts, then leaves it
 * to physics.
 */
using UnityEngine;

public partial class TorsoKnockDown : MonoBehaviour
{
	
	private Rigidbody2D myRigidBody;

	public int torque = 180;
	public Vector2 forceDir;
	
	// Use this for initialization
	void Awake ()
	{
		myRigidBody = GetComponent<Rigidbody2D>();
	
	}
	
	void Start ()
	{
		if (myRigidBody != null)
		{
			myRigidBody.AddTorque(torque);
			
			myRigidBody.AddForce(forceDir);
		}
	
	}
}
