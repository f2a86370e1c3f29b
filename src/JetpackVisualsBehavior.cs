/*
 * Chooses the jetpack sprite from the character's jetpack type every frame.
 */
using UnityEngine;

public class JetpackVisualsBehavior : MonoBehaviour {
    public Sprite standardSprite;
    public Sprite trashSprite;

    public SpriteRenderer myRenderer;
    public MoveCharacter myMoveChar;

	// Update is called once per frame
	void Update () {
        // Any type other than STANDARD shows the trash sprite.
        if (myMoveChar.myJetpackType == MoveCharacter.JetPackType.STANDARD) {
            myRenderer.sprite = standardSprite;
        }
        else {
            myRenderer.sprite = trashSprite;
        }
	}
}
