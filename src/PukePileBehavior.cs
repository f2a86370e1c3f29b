/*
 * When the local player's collider enters this trigger, rolls a value from 0 to 1 and makes that
 * player seasick if the roll is at or below infectChance.
 */
using UnityEngine;

public class PukePileBehavior : MonoBehaviour
{
	public DrownBehavior drownBehavior;

	public float infectChance = 0.8f;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player" && other.gameObject == NetworkManagerBehavior.myLocalPlayer)
		{
			drownBehavior = other.GetComponentInChildren<DrownBehavior>();
			float num = Random.Range(0f, 1f);
			if (num <= infectChance)
			{
				drownBehavior.SeaSick(false);
			}
		}
	}
}
