/*
 * Gives two calls to the linked damage controller: one kills the enemy and one plays its pain
 * sound.
 */
using UnityEngine;

public class InteriorTouchExplodeBehavior : MonoBehaviour {

    public InteriorEnemyDamageController myDamageController;

    public void ExplodeSelf ()
    {
        myDamageController.Die();
    }

    public void PlayWarningSound()
    {
        myDamageController.pain.Play();
    }

}
