/*
 * Object with integer health that is destroyed once damage brings health to zero or below.
 */
using UnityEngine;

public class MorlockDamageController : MonoBehaviour
{
    public int health = 1;

    public void ApplyDamage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
