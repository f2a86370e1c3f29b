/*
 * Relays ShootEvent calls to the linked parent enemy's ShootProjectiles, and does nothing when no
 * parent is set.
 */
using UnityEngine;

public class EphyraAnimatorBehavior : MonoBehaviour
{

    public EphyraEnemyBehavior ephyraParentBehavior;

    public void ShootEvent()
    {
        if (ephyraParentBehavior != null)
        {
            ephyraParentBehavior.ShootProjectiles();
        }
    }
}
