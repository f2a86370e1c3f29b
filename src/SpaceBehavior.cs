/*
 * Forces the attached Rigidbody2D's gravity scale to zero on every physics step.
 */
using UnityEngine;

public class SpaceBehavior : MonoBehaviour
{
	private Rigidbody2D myRigidbody;

	private void Start()
	{
		myRigidbody = GetComponent<Rigidbody2D>();
	}

	private void FixedUpdate()
	{
		if (myRigidbody != null)
		{
			myRigidbody.gravityScale = 0f;
		}
	}
}
