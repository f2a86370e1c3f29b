/*
 * Makes a lantern glow while awakened-mode enemies are around, and destroys it whenever a game is
 * running without awakened mode. A coroutine scans for enemies every 0.85 s and sets the shared on
 * flag. Update reads that flag each frame to pick alpha targets and eases both sprites toward
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AwakenedLanternBehavior : MonoBehaviour 
{
	public SpriteRenderer lampLight;
	public SpriteRenderer lampLightExtraColor;

	[Range(0f, 1f)]
	public float lightOffAlpha;
	[Range(0f, 1f)]
	public float lightOnAlpha;

	[Range(0f, 1f)]
	public float colorOffAlpha;
	[Range(0f, 1f)]
	public float colorOnAlpha;

	bool on;
	float desiredLightAlpha;
	float desiredColorAlpha;

	public float onLerpSpeed = 5f;
	public float offLerpSpeed = 1f;

	public float exteriorDistToTrigger = 100f;

	float desiredLerpSpeed = 1f;
	
	void Start()
	{
		StartCoroutine(FindAwakenedEnemies());
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(MoveCharacter.PlayingGame && !GameSessionOptions.awakenedModeStatic)
		{
			Destroy(this.gameObject);
		}
		//Determine alpha values
		if(on)
		{
			// A random ±5% applied to each frame's target makes the light flicker, and turning on
			// uses the faster onLerpSpeed.
			desiredLightAlpha = lightOnAlpha * Random.Range(0.95f, 1.05f);
			desiredColorAlpha = colorOnAlpha * Random.Range(0.95f, 1.05f);
			desiredLerpSpeed = onLerpSpeed;
		}
		else
		{
			desiredLightAlpha = lightOffAlpha * Random.Range(0.95f, 1.05f);
			desiredColorAlpha = colorOffAlpha * Random.Range(0.95f, 1.05f);
			desiredLerpSpeed = offLerpSpeed;
		}

		//Set sprite colors
		lampLight.color = new Color(lampLight.color.r, lampLight.color.g, lampLight.color.b, Mathf.Lerp(lampLight.color.a, desiredLightAlpha , Time.deltaTime * desiredLerpSpeed));
		lampLightExtraColor.color = new Color(lampLightExtraColor.color.r, lampLightExtraColor.color.g, lampLightExtraColor.color.b, Mathf.Lerp(lampLightExtraColor.color.a, desiredColorAlpha , Time.deltaTime * desiredLerpSpeed));
	}

	IEnumerator FindAwakenedEnemies()
	{
		// The loop ends once PlayingGame is false, leaving on at its last value.
		while(MoveCharacter.PlayingGame)
		{
			if(GameControllerBehavior.submarine != null)
			{
				AwakenedModeEnemy[] currentEnemies = FindObjectsOfType<AwakenedModeEnemy>();
				on = false;
				foreach(AwakenedModeEnemy enemy in currentEnemies)
				{
					// Any interior enemy lights the lantern regardless of distance. Exterior
					// enemies must be within exteriorDistToTrigger, compared squared, so a setting
					// of 100 gives a threshold of 10000.
					if(enemy.enemyType == AwakenedModeEnemy.EnemyType.INTERIOR)
					{
						on = true;
						break;
					}
					else if(Vector2.SqrMagnitude(enemy.transform.position - transform.position) < exteriorDistToTrigger * exteriorDistToTrigger)
					{
						on = true;
						break;
					}
				}
			}
			yield return new WaitForSeconds(0.85f);
		}
	}
}
