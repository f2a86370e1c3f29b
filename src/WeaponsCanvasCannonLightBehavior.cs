/*
 * Shows whether one cannon tube is loaded. Each frame it swaps this Image between the empty and
 * full sprite, reading the tube that myTubeNumber picks from the cannon's torpedo controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsCanvasCannonLightBehavior : MonoBehaviour 
{
	public Sprite emptySprite;
	public Sprite fullSprite;
	private Image myImage;
	private bool tubeIsFull = false;
	public int myTubeNumber = 1;

	private void Start()
	{
		myImage = GetComponent<Image>();
	}

	private void Update () 
	{
		if(GameControllerBehavior.cannon != null)
		{
			TorpedoTubeController tc = GameControllerBehavior.cannon.GetComponent<CannonBehaviour>().torpedoController;
			if(tc != null)
			{
				// Only 1, 2 and 3 map to tubes. Any other number logs an error every frame, and
				// the sprite then follows the previous tubeIsFull value.
				switch(myTubeNumber)
				{
					case 1:
						TorpedoTubeBehavior t1 = tc.Tube1.GetComponent<TorpedoTubeBehavior>();
						if(t1 != null)
						{
							// State 2 counts as loaded, and every other state shows the empty
							// sprite.
							tubeIsFull = t1.state == 2;
						}
						break;
					case 2:
						TorpedoTubeBehavior t2 = tc.Tube2.GetComponent<TorpedoTubeBehavior>();
						if(t2 != null)
						{
							tubeIsFull = t2.state == 2;
						}
						break;
					case 3:
						TorpedoTubeBehavior t3 = tc.Tube3.GetComponent<TorpedoTubeBehavior>();
						if(t3 != null)
						{
							tubeIsFull = t3.state == 2;
						}
						break;

					default:
						Debug.LogError("Torpedo tube number was not valid in WeaponsCanvasCannonLightBehavior");
						break;
				}
				if(tubeIsFull)
				{
					myImage.sprite = fullSprite;
				}
				else
				{
					myImage.sprite = emptySprite;
				}
			}
		}
	}
}
