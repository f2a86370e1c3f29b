/*
 * Deals repeated area damage and then removes itself. On the server, DamageAll hits every
 * IDamageable collider inside the radius and schedules itself again every timeBetweenDamage
 * seconds until died is set. DestroySelf runs after lifetime on every machine and stops particle
 * emission there. On the server, or locally when the object isn't networked, it destroys the
 * object at once when there is no particle system, or sets died and waits 10 more seconds while
 * live particles remain.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AOEDamageOverTime : MonoBehaviour
{
	[Header("Needs to be Rigged")]
	public int damage;
	[Range(0.1f, 20f)]
	public float lifetime;
	[Range(0.1f, 5f)]
	public float timeBetweenDamage;
	[Range(0.1f, 20f)]
	public float damageRadius;
	public LayerMask affectedLayers;

	public bool causeCameraShake;

	[Header("Optionally Rigged")]
	public ParticleSystem myParticleSystem;	// Use a particle system to implement

	bool died;
	public bool networkedObject = true;

	private void Start()
	{
		if(NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			Invoke("DamageAll", timeBetweenDamage);
		}
		Invoke("DestroySelf", lifetime);
		if (myParticleSystem != null)
		{
			var mainModule = myParticleSystem.main;
			mainModule.loop = false;
		}
		if (causeCameraShake)
		{
			GameControllerBehavior.interiorCameraFollower.ShakeGentle();
		}
	}

	private void OnDestroy()
	{
		CancelInvoke();
	}

	void DestroySelf()
	{
		// On clients of a networked object only the emission shutdown below runs; the server's
		// NetworkServer.Destroy removes their copy.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer || !networkedObject)
		{
			bool objectIsNotDynamic = died || myParticleSystem == null;
			if (objectIsNotDynamic)
			{
				if (networkedObject)
				{
					NetworkServer.Destroy(gameObject);
				}
				else
				{
					Destroy(gameObject);
				}
				CancelInvoke();
			}
			else
			{
				died = true;
				Invoke("DestroySelf", 10f);
			}
		}
		if (myParticleSystem != null)
		{
			ParticleSystem.EmissionModule emissionModule = myParticleSystem.emission;
			emissionModule.rateOverTime = new ParticleSystem.MinMaxCurve(0, 0);
			emissionModule.SetBursts(new ParticleSystem.Burst[] { });
		}
	}

	void DamageAll()
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer && !died)
		{
			Collider2D[] circleHit = Physics2D.OverlapCircleAll(transform.position, damageRadius, affectedLayers);
			foreach (Collider2D hit in circleHit)
			{
				if (hit != null && hit.enabled)
				{
					IDamageable hitObject = hit.GetComponent<IDamageable>();
					if (hitObject != null)
					{
						hitObject.ApplyDamage(damage, true, transform.position, gameObject, false);
					}
				}
			}
			// The next tick is scheduled only inside this branch, so the damage loop ends once
			// died is set.
			Invoke("DamageAll", timeBetweenDamage);
		}
	}
}
