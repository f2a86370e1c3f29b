/*
 * Sorts its object's height into cave or dimension zones each frame, and hands the local player's
 * instance to the game controller.
 */
using UnityEngine;

public class HandleCaves : MonoBehaviour
{
	private const float caveHeight = 50f;

	private const float dimensionHeight = 165f;

	public bool inCave;

	public bool inDimension;

	private void Start()
	{
		UpdateLocation();
	}

	private void Update()
	{
		UpdateLocation();
	}

	private void UpdateLocation()
	{
		if (NetworkManagerBehavior.myLocalPlayer == base.gameObject)
		{
			GameControllerBehavior.myPlayerHandleCaves = this;
		}
		float y = base.transform.position.y;
		inDimension = y >= dimensionHeight;
		// y of 50 or less is neither, above 50 and below 165 is cave, and 165 or more is dimension
		// only.
		inCave = y > caveHeight && !inDimension;
	}
}
