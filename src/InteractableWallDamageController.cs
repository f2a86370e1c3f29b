/*
 * Damageable wall that subtracts damage from health and deactivates itself at zero or below;
 * subclasses can override the full ApplyDamage.
 */
using UnityEngine;

public class InteractableWallDamageController : MonoBehaviour, IDamageable
{
    public int health = 1;
    public GameObject debris1;
    protected Vector3 upperLeft;
    protected Vector3 lowerRight;

    public void ApplyDamage(int damage)
    {
        // The short form counts as the local player's hit at the wall's own position with no
        // source.
        ApplyDamage(damage, true, transform.position, null);
    }

    public virtual void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false)
    {
        health -= damage;
        if (health <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
