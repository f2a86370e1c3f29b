/*
 * Applies boss fist damage during a window opened and closed by AnimationDealDamage and
 * AnimationStopDealingDamage. While the window is open, FixedUpdate overlaps a circle at
 * handCenter against playerLayer and damages each object at most once per window. The circle
 * collider is read in Awake only for its radius and is then destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PunchPlayerBehavior : MonoBehaviour
{
	[Header("Rig these up!")]
	public CircleCollider2D circleCollider;

	public LairGuardianBossBehavior bossBehavior;

	public Transform handCenter;

	public LayerMask playerLayer;

	[Header("Watch for debugging")]
	[SerializeField]
	private bool dealDamage;

	private float colliderRadius = 12f;

	/// <summary>
	/// Objects already hit in the current window. The set is emptied when the window closes, so the
	/// next swing can hit them again.
	/// </summary>
	private HashSet<GameObject> playersHit = new HashSet<GameObject>();

	private void Awake()
	{
		circleCollider = GetComponent<CircleCollider2D>();
		colliderRadius = circleCollider.radius;
		Object.Destroy(circleCollider);
	}

	public void AnimationDealDamage()
	{
		dealDamage = true;
	}

	public void AnimationStopDealingDamage()
	{
		dealDamage = false;
		playersHit.Clear();
	}

	private void FixedUpdate()
	{
		if (dealDamage)
		{
			Collider2D[] array = Physics2D.OverlapCircleAll(handCenter.position, colliderRadius, playerLayer);
			if (array == null || array.Length <= 0)
			{
				return;
			}
			foreach (Collider2D collider2D in array)
			{
				GameObject gameObject = collider2D.gameObject;
				if (playersHit.Contains(gameObject))
				{
					continue;
				}
				PlayerNetworking component = gameObject.GetComponent<PlayerNetworking>();
				NPC_Module_Health component2 = gameObject.GetComponent<NPC_Module_Health>();
				if (component != null)
				{
					// Players pass isLocalPlayer as the second damage argument and NPCs pass
					// isServer. An object with neither component takes no damage but is still
					// recorded as hit.
					collider2D.gameObject.GetComponent<IDamageable>().ApplyDamage(bossBehavior.fistDamage, component.isLocalPlayer, collider2D.transform.position, base.gameObject, false);
				}
				else if (component2 != null)
				{
					collider2D.gameObject.GetComponent<IDamageable>().ApplyDamage(bossBehavior.fistDamage, component2.isServer, collider2D.transform.position, base.gameObject, false);
				}
				playersHit.Add(gameObject);
			}
		}
		else
		{
			playersHit = new HashSet<GameObject>();
		}
	}
}
