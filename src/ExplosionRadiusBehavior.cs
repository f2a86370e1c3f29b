/*
 * Each physics step collects every 2D collider within explosionRadius of this object into
 * collisions, and Update reads that array. Once the linked torpedo reports exploded and the array
 * is non-empty, Update damages each enemy-layer target and, on the server only, pushes swimming
 * enemies away from the blast centre. It then disables the component, so the blast resolves in a
 * single frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosionRadiusBehavior : MonoBehaviour
{
	[SerializeField]
	ExternalTorpedoBehavior myTorpedoBehavior;

	public int damage;
	float enemyPushForce = 1500f;
	public float explosionRadius;

	public bool debugRadius;

	Collider2D[] collisions;
	/// <summary>
	/// Holds targets already damaged, so a target with several colliders in the circle is still hit
	/// only once.
	/// </summary>
	HashSet<IDamageable> dealtDamageTo = new HashSet<IDamageable>();

	private void Start ()
	{

	}

	private void Update ()
	{
		// If the circle is empty, the component stays enabled and checks again next frame.
		if (myTorpedoBehavior.exploded && collisions.Length > 0) {

			foreach (Collider2D col in collisions) {

				//Damage condition
				if (col.gameObject.layer == myTorpedoBehavior.enemyLayer) {
					
					var iDamageable = col.gameObject.GetComponent<IDamageable>();
					if (iDamageable != null && !dealtDamageTo.Contains(iDamageable)) {
						iDamageable.ApplyDamage(damage, myTorpedoBehavior.isServer, col.transform.position, gameObject, true);
						dealtDamageTo.Add(iDamageable);
					}

					//Explosion swim condition

					//if has a swimmng behaviour it explodes
					ExteriorEnemySwimmingBehavior swimBehavior = col.gameObject.GetComponent<ExteriorEnemySwimmingBehavior> ();
					if (myTorpedoBehavior.isServer && swimBehavior != null) {

						//get the rigidbody
						Rigidbody2D rbEnemy = col.gameObject.GetComponent<Rigidbody2D> ();


						if (rbEnemy != null) {

							//calculate direction and magnitude, then add explosion force
							float dist = Vector2.Distance (transform.position, col.gameObject.transform.position);
							// Unit direction from blast to enemy, scaled by mass; for example, an
							// offset of (3,4) gives dist 5 and direction (0.6,0.8), so mass 2
							// yields (1800,2400), and a boss gets a third of that, (600,800).
							float normalizeDirVecX = (col.gameObject.transform.position.x - transform.position.x) / dist;
							float normalizeDirVecY = (col.gameObject.transform.position.y - transform.position.y) / dist;

							float pushForceX = enemyPushForce * normalizeDirVecX * rbEnemy.mass;
							float pushForceY = enemyPushForce * normalizeDirVecY * rbEnemy.mass;

							if (rbEnemy.gameObject.GetComponent<ExteriorEnemyHealth> ().isBoss) {

								pushForceX /= 3;
								pushForceY /= 3;

							}

							Vector2 force = new Vector2 (pushForceX, pushForceY);

							ExteriorEnemySwimmingBehavior swim = rbEnemy.GetComponent<ExteriorEnemySwimmingBehavior> ();

							//ignores force multiplier, otherwise applies too much force after explosion
							swim.CallRpcAddQuickForce (force);

						}
					}
				}
			}

			// Disabling stops both Update and FixedUpdate, so damage and force are never
			// reapplied.
			enabled = false;
		}
	}

	void FixedUpdate ()
	{
		collisions = Physics2D.OverlapCircleAll (transform.position, explosionRadius);

		if (debugRadius) {
			Debug.DrawLine (transform.position, new Vector3 (transform.position.x + explosionRadius, transform.position.y, transform.position.z));
			Debug.DrawLine (transform.position, new Vector3 (transform.position.x - explosionRadius, transform.position.y, transform.position.z));
			Debug.DrawLine (transform.position, new Vector3 (transform.position.x, transform.position.y + explosionRadius, transform.position.z));
			Debug.DrawLine (transform.position, new Vector3 (transform.position.x, transform.position.y - explosionRadius, transform.position.z));
		}
	}
}
