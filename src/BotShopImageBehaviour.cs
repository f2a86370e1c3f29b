/*
 * Sets the head sprite at start from botHeadImages, using the exterior level's water type minus
 * one as the index.
 */
using UnityEngine;

public class BotShopImageBehavior : MonoBehaviour
{
	public SpriteRenderer headSR;
	public Sprite[] botHeadImages;


	void Start()
	{
		SetSprite(botHeadImages[GameControllerBehavior.exteriorLevelGenerator.waterType - 1]);
	}


	public void SetSprite(Sprite s)
	{
		headSR.sprite = s;
	}
}
