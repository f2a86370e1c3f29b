/*
 * Shows purchase progress as a sprite frame chosen from the paid fraction of originalPrice. For
 * example, a price of 100 with 40 left and five sprites gives 0.6 × 4 = 2.4, which truncates to
 * frame 2.
 */
using UnityEngine;

public class PurchaseWheelBehavior : MonoBehaviour
{
	[Header("To Be Rigged")]
	public Sprite[] purchaseWheelSprites;

	public ShopCaseBehavior myShopCase;

	public SpriteRenderer mySpriteRenderer;

	private void Update()
	{
		if (myShopCase.originalPrice > 0)
		{
			int num = (int)((float)(myShopCase.originalPrice - myShopCase.currentPrice) / (float)myShopCase.originalPrice * (float)(purchaseWheelSprites.Length - 1));
			if (num >= purchaseWheelSprites.Length)
			{
				num = purchaseWheelSprites.Length - 1;
			}
			mySpriteRenderer.sprite = purchaseWheelSprites[num];
		}
		if (myShopCase.inUse)
		{
			mySpriteRenderer.enabled = true;
		}
		else
		{
			mySpriteRenderer.enabled = false;
		}
	}
}
