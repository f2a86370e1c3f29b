/*
 * A pickup that sends ApplyDamage with its heal amount to the first Player-tagged object that
 * touches it. Start picks the nearest player, and TargetUpdate re-picks it every second by
 * scheduling itself with Invoke. After one hit, canHit blocks any further hits, and the animator
 * flag, stopped particles and rescue count record the event.
 */
using UnityEngine;

public partial class WeenaBehavior : MonoBehaviour
{
	public bool canHit;

	public HealthController healthController;

	public int heal;

	public ParticleSystem myParticles;

	private SpriteRenderer mySprite;

	private Animator myAnimator;

	private GameObject myTarget;

	private void Awake()
	{
	}

	private void Start()
	{
		canHit = true;
		TargetUpdate();
		// healthController comes from the nearest player found in Start; later target changes do
		// not update it.
		healthController = myTarget.GetComponent<HealthController>();
		myParticles = GetComponent<ParticleSystem>();
		mySprite = GetComponent<SpriteRenderer>();
		myAnimator = GetComponentInChildren<Animator>();
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Player" && canHit)
		{
			col.gameObject.SendMessage("ApplyDamage", heal);
			myAnimator.SetBool("hasHealed", value: true);
			if (myParticles != null)
			{
				myParticles.Stop();
			}
			canHit = false;
			Morlock_StatsController.rescues++;
		}
	}

	private GameObject FindClosestPlayer()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("Player");
		GameObject result = null;
		// Compares squared distances, which rank the same as real distances without taking a
		// square root. With no Player objects, it returns null.
		float num = float.PositiveInfinity;
		Vector3 position = base.transform.position;
		foreach (GameObject gameObject in array)
		{
			Vector3 vector = gameObject.transform.position - position;
			float sqrMagnitude = vector.sqrMagnitude;
			if (sqrMagnitude < num)
			{
				result = gameObject;
				num = sqrMagnitude;
			}
		}
		return result;
	}

	private void TargetUpdate()
	{
		myTarget = FindClosestPlayer();
		Invoke("TargetUpdate", 1f);
	}
}
