/*
 * Hides the assigned leg sprites at start when the arachnophobia option is on.
 */
using UnityEngine;

public class ArachnophobiaHandler : MonoBehaviour
{

	public SpriteRenderer[] legSprites;

	private void Start()
	{
		if (OptionsData.arachnophobiaMode)
		{
			HideLegs();
		}
	}

	void HideLegs()
	{
		foreach (SpriteRenderer legSprite in legSprites)
		{
			legSprite.enabled = false;
		}
	}
}
