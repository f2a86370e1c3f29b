/*
 * A networked bubble hazard. On start it moves to the nearest exterior spawn point, then grows
 * from 0.4 until both scale axes pass minScale. After that it shrinks any axis above maxScale and
 * wobbles randomly. It drifts with a random starting velocity and gets a new random horizontal
 * speed whenever that speed falls below 0.05. Its collider is enabled only after a delay. On the
 * server it takes one damage from any contact not tagged Rock and one more when the auto-death
 * timer fires. It takes lethal damage on touching anything whose root name contains ESPADON, or on
 * rising above y = 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BubbleHazardBehavior : NetworkBehaviour
{

	[Header("Properties which MUST be rigged")]
	public Collider2D colliderToTurnOn;
	public ExteriorEnemyHealth healthScript;

	[Header("Self-rigging properties")]
	public Rigidbody2D rb;


	[Header("Adjustable settings")]
	public float minScale = 1.6f;
	public float maxScale = 1.75f;
	public float scaleSpeed = 1f;
	public float randomScaleSpeed = .5f;
	public float timeBeforeTurningOnCollider = .7f;
	public float timeBeforeAutoDeath = 20f;
	public float minStartYVelocity = .5f;
	public float maxStartYVelocity = 2f;
	public float minStartXVelocity = -2f;
	public float maxStartXVelocity = 2f;



	// Use this for initialization
	void Start()
	{
		// Find the nearest exterior spawning point
		FindNearestEnemySpawnPoint();

		// Initialize properties
		transform.localScale = new Vector3(.4f, .4f, 1f);
		// Both calls use method names as strings; CancelInvoke in OnDisable drops them if the
		// object is disabled first.
		Invoke("TurnOnCollider", timeBeforeTurningOnCollider);
		Invoke("AutoDeathFunction", timeBeforeAutoDeath);
		rb = GetComponent<Rigidbody2D>();
		float x = Random.Range(minStartXVelocity, maxStartXVelocity);
		float y = Random.Range(minStartYVelocity, maxStartYVelocity);
		rb.velocity = new Vector2(x, y);
	}


	private void OnDisable()
	{
		CancelInvoke();
	}



	// Update is called once per frame
	void Update()
    {
		// Example with scaleSpeed 1: growing from 0.4 takes about 1.2 s to pass 1.6. From then on,
		// an axis above 1.75 shrinks at deltaTime per second while Wobble adds up to
		// ±deltaTime*randomScaleSpeed. If a wobble drops either axis to minScale or below, Grow
		// takes over again.
		if (transform.localScale.x > minScale && transform.localScale.y > minScale)
		{
			if (transform.localScale.x > maxScale)
			{
				float deltaValue = Time.deltaTime * scaleSpeed;
				transform.localScale = new Vector2(transform.localScale.x - deltaValue, transform.localScale.y);
			}

			if (transform.localScale.y > maxScale)
			{
				float deltaValue = Time.deltaTime * scaleSpeed;
				transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y - deltaValue);
			}

			Wobble();
		} else
		{
			Grow();
		}


		// Add Horizontal Velocity if it stopped
		if (Mathf.Abs(rb.velocity.x) < .05f)
		{
			AddRandomXVel();
		}


		// Explode if too high
		if (transform.position.y > 0 && isServer)
		{
			healthScript.ApplyDamage(100000, isServer, transform.position, gameObject, true);
		}
    }



	private void Grow()
	{
		transform.localScale = new Vector2(transform.localScale.x + Time.deltaTime * scaleSpeed, transform.localScale.y + Time.deltaTime * scaleSpeed);
	}




	private void Wobble()
	{
		float xScale = Random.Range(Time.deltaTime * -randomScaleSpeed, Time.deltaTime * randomScaleSpeed);
		float yScale = Random.Range(Time.deltaTime * -randomScaleSpeed, Time.deltaTime * randomScaleSpeed);
		
		transform.localScale = new Vector2(transform.localScale.x + xScale, transform.localScale.y + yScale);
	}




	private void TurnOnCollider()
	{
		if (colliderToTurnOn != null)
		{
			colliderToTurnOn.enabled = true;
		}
	}




	private void TurnOffCollider()
	{
		if (colliderToTurnOn != null)
		{
			if (colliderToTurnOn.enabled)
			{
				colliderToTurnOn.enabled = false;
			}
		}
	}




	private void OnCollisionEnter2D(Collision2D col)
	{
		// Only the server applies contact damage, and objects tagged Rock never cause any.
		if (healthScript != null & isServer && col.gameObject.tag != "Rock")
		{
			healthScript.ApplyDamage(1, isServer, transform.position, gameObject, false);

			// Die instantly when hitting a submarine (avoid infinite bugs)
			if (col.transform.root.gameObject.name.ToUpper().Contains("ESPADON"))
			{
				// The collider is switched off before the lethal hit, so the same contact produces
				// no further collision damage.
				TurnOffCollider();
				healthScript.ApplyDamage(10000, isServer, transform.position, gameObject, true);
			}
		}
	}



	private void AutoDeathFunction()
	{
		if (healthScript != null && isServer)
		{
			healthScript.ApplyDamage(1, isServer, transform.position, gameObject, false);
		}
	}




	/// <summary>
	/// myDistance starts at 500, so a spawn point 500 or more away is never chosen; with no closer
	/// point, the bubble keeps its own position.
	/// </summary>
	private void FindNearestEnemySpawnPoint()
	{
		// Create a list of all exterior spawn points
		List<ExteriorSpawnPointBehavior> exteriorSpawnPoints = GameControllerBehavior.AIDM.ExteriorSpawnPoints;

		// Loop through and find the one closest to us
		float myDistance = 500;
		Vector2 spawnLoc = transform.position;
		foreach (ExteriorSpawnPointBehavior spawn in exteriorSpawnPoints)
		{
			float tempD = Vector2.Distance(gameObject.transform.position, spawn.gameObject.transform.position);
			if (tempD < myDistance)
			{
				myDistance = tempD;
				spawnLoc = spawn.transform.position;
			}
		}

		// Send the bubble hazard here
		transform.position = spawnLoc;
	}


	private void AddRandomXVel()
	{
		// Reuses the starting X range, so the new horizontal speed stays between minStartXVelocity
		// and maxStartXVelocity while the vertical speed is kept.
		float x = Random.Range(minStartXVelocity, maxStartXVelocity);
		rb.velocity = new Vector2(x, rb.velocity.y);
	}
}
