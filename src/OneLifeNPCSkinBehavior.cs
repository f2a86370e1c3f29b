/*
 * Applies a skin to an NPC's six body-part renderers in one call.
 */
using UnityEngine;

public class OneLifeNPCSkinBehavior : MonoBehaviour {
	public SpriteRenderer headSR;
	public SpriteRenderer torsoSR;
	public SpriteRenderer leftArmSR;
	public SpriteRenderer rightArmSR;
	public SpriteRenderer leftLegSR;
	public SpriteRenderer rightLegSR;

	public void SetSkin(Sprite head, Sprite torso, Sprite leftArm, Sprite rightArm, Sprite leg) {
		// The head is always replaced, even with null, while other null sprites keep the current
		// one; one leg sprite fills both legs.
		headSR.sprite = head;
		if (torso != null) {
			torsoSR.sprite = torso;
		}
		if (leftArm != null) {
			leftArmSR.sprite = leftArm;
		}
		if (rightArm != null) {
			rightArmSR.sprite = rightArm;
		}
		if (leg != null) {
			leftLegSR.sprite = leg;
			rightLegSR.sprite = leg;
		}
	}
}
