/*
 * On any collision, pushes the submarine at most once per frame. The force is the submarine's
 * velocity minus the tentacle's smoothed motion, times hitForce and mass, clamped to maxForce.
 */
using UnityEngine;

public partial class QuadkenTentaclePuncher : MonoBehaviour
{
	public bool hitThisFrame;

	public float hitForce = 1000f;

	public float maxForce = 80000f;

	public GameObject posProxy;

	private Vector2 lastPos;

	private Vector2 vel;

	private Vector2 velPrev;

	private void Start()
	{
		lastPos = posProxy.transform.position;
	}

	private void Update()
	{
		hitThisFrame = false;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (!hitThisFrame)
		{
			Rigidbody2D component = GameControllerBehavior.submarine.GetComponent<Rigidbody2D>();
			Vector2 vector = component.velocity - vel;
			Vector2 a = vector * hitForce * component.mass;
			a = Vector2.ClampMagnitude(a, maxForce);
			component.AddForce(a);
			hitThisFrame = true;
		}
	}

	private void FixedUpdate()
	{
		// Averages this step's displacement with the previous average. For example, 0.2 and 0.1
		// give 0.15.
		vel = (Vector2)posProxy.transform.position - lastPos;
		vel += velPrev;
		vel /= 2f;
		lastPos = posProxy.transform.position;
		velPrev = vel;
	}
}
