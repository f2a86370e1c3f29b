/*
 * Spawns and steers a colony of parallax fish. After a random delay it spawns the fish, links each
 * one to the group and gives them all one destination near the submarine. It then picks new
 * destinations when a fish arrives or when the colony drifts too far above the submarine. Sprite
 * changes wait for a coroutine that marks the water type as known.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ParallaxFishControllerBehavior : MonoBehaviour
{
	public float x_range = 150f;
	public float y_range = 150f;

	public int min_fish = 1;
	public int max_fish = 15;

	public float reset_distance = 80;

	public GameObject fish;

	private List<GameObject> colony;
	private GameObject submarine;


	private int numFish = 1;

	private bool readyToChangeSprites = false;

	// Use this for initialization
	void Start ()
	{
		// The integer overload excludes the upper bound, so the defaults give 1 to 14 fish.
		numFish = Random.Range(min_fish, max_fish);
		Invoke("MakeColony", 3.0f + Random.Range(0.0f, 2.0f));
		// The submarine is still null here, so this first call only caches the submarine
		// reference.
		UpdateDestination();
		StartCoroutine(SetReadyToChangeSprites());
	}

	private void OnDisable() {
		// Stops pending MakeColony or UpdateColonySprite retries and the readiness coroutine.
		CancelInvoke();
		StopAllCoroutines();
	}


	// Update is called once per frame
	void Update ()
	{
		if (colony != null && colony.Count > 0 && submarine != null)
		{
			float colonyPosY = 0;

			foreach(GameObject fish in colony)
			{
				colonyPosY += (fish.transform.position.y - submarine.transform.position.y);
			}

			colonyPosY /= colony.Count;

			// If the colony's average height is at least reset_distance above the submarine, every
			// fish is moved to reset_distance below it. For example, an average of 85 above moves
			// the fish to the submarine's y minus 80.
			if (colonyPosY >= reset_distance)
			{
				foreach(GameObject fish in colony)
				{
					fish.transform.position = new Vector2(fish.transform.position.x, submarine.transform.position.y - reset_distance);
				}

				UpdateDestination();
			}

		}
	}

	void MakeColony()
	{
		colony = new List<GameObject>();

		int count = numFish;

		for (int i = 0; i < count; i++)
		{
			float xPos, yPos, zPos;
			// The integer Range gives offsets from -10 to 9 around the controller.
			xPos = transform.position.x + UnityEngine.Random.Range(-10, 10);
			yPos = transform.position.y + UnityEngine.Random.Range(-10, 10);
			zPos = transform.position.z + UnityEngine.Random.Range(-10, 10);

			Vector3 pos = new Vector3 (xPos, yPos, zPos);
			GameObject o = Instantiate(fish, pos, transform.rotation);
			o.transform.parent = transform;
			colony.Add(o);
		}

		Vector2 dest = new Vector2 (transform.position.x, transform.position.y);

		foreach (GameObject o in colony) {
			ParallaxFishBehavior fishBehavior = o.GetComponent<ParallaxFishBehavior>();
			// Every fish gets the same list, and SetGroup removes that fish itself.
			fishBehavior.SetGroup(colony, this);
			fishBehavior.SetDestination(dest);
		}

		UpdateColonySprite();
	}

	public void UpdateColonySprite()
	{
		if (readyToChangeSprites) {
			Sprite newSprite = null;

			if (colony.Count > 0) {
				ParallaxFishBehavior o = colony [0].GetComponent<ParallaxFishBehavior> ();
				// One sprite is chosen from the first fish and applied to all, so the colony looks
				// the same.
				newSprite = o.FishSpriteSwitch ();
			}

			foreach (GameObject o in colony) {
				ParallaxFishBehavior behavior = o.GetComponent<ParallaxFishBehavior> ();
				behavior.SetSprite (newSprite);
			}
		} else {
			// Polls every 0.1 s until the water type is known.
			Invoke ("UpdateColonySprite", 0.1f);
		}
	}

	public void UpdateDestination()
	{
		float dx = Random.Range(-x_range/2f, x_range/2f);
		float dy = Random.Range(-y_range/2f, y_range/2f);

		if (submarine != null)
		{
			// The y target is capped at -30, so destinations never rise above that height.
			Vector2 dest = new Vector2 (submarine.transform.position.x + dx, Mathf.Min(-30, submarine.transform.position.y + dy));

			foreach(GameObject o in colony)
			{
				ParallaxFishBehavior fishBehavior = o.GetComponent<ParallaxFishBehavior>();
				fishBehavior.SetDestination(dest);
			}
		}
		else
			submarine = GameControllerBehavior.submarine;
	}

	private System.Collections.IEnumerator SetReadyToChangeSprites() {
		while (GameControllerBehavior.AIDM == null) {
			yield return null;
		}

		// Waits frame by frame until the AIDM exists and its water type has left PostInit.
		while ((GlobalStats.WaterType)GameControllerBehavior.AIDM.currentWaterType == GlobalStats.WaterType.PostInit) {
			yield return null;
		}

		readyToChangeSprites = true;
	}
}//End of ParallaxFishControllerBehavior Class
