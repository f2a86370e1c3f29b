/*
 * Cave object with integer health that is deactivated, not destroyed, once damage brings health to
 * zero or below.
 */
using UnityEngine;

public class InteractableCaveDamageController : MonoBehaviour
{
    public int health = 1;

    public void ApplyDamage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
