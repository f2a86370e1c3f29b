/*
 * Sets up the eel boss head, which is a rigged worm. At start it gives the head's Animator to the
 * biting behavior and hides the head's EyeLights child. UseHead2 swaps in the alternative head
 * sprite and turns the eye lights back on.
 */
using UnityEngine;

public class EelBossAnimationBehavior : WormAnimationBehavior
{
    [Header("Needs To Be Rigged")]
    public Sprite alternativeHead;
    public ExteriorEnemyBitingBehavior myBitingBehavior;

    private void Start()
    {
        if (wHead != null)
        {
            Animator bitingAnimator = wHead.GetComponent<Animator>();
            if (myBitingBehavior != null)
            {
                // The biting behavior drives the head's Animator, so bite animations play on the
                // head object.
                myBitingBehavior.myAnimator = bitingAnimator;
            } else
            {
                Debug.LogError("myBitingBehavior is not rigged in the eel boss");
            }

            Transform eyes = wHead.transform.Find("EyeLights");
            eyes.gameObject.SetActive(false);
        }
    }

    public void UseHead2()
    {
        SpriteRenderer headSprite = wHead.GetComponent<SpriteRenderer>();
        if (headSprite != null && alternativeHead != null)
        {
            headSprite.sprite = alternativeHead;
        } else
        {
            Debug.LogError("Tried swapping eel boss head but the sprite renderer, sprite, or eye light are not rigged");
        }

        // The eye lights are turned on even when the sprite swap fails and logs an error.
        Transform eyes = wHead.transform.Find("EyeLights");
        eyes.gameObject.SetActive(true);
    }
}
