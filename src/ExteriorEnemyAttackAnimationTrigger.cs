/*
 * Sets subInTrigger when a collider enters this trigger and clears it on any exit.
 */
using UnityEngine;

public class ExteriorEnemyAttackAnimationTrigger : MonoBehaviour
{
	public bool subInTrigger;

	// Use this for initialization
	void Start ()
	{

	}

	void OnTriggerEnter2D (Collider2D col)
	{
		subInTrigger = true;
	}

	void OnTriggerExit2D (Collider2D col)
	{
		subInTrigger = false;
	}
}
