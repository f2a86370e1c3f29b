/*
 * Makes a networked torpedo barrel damageable through IDamageable, with health starting at one.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TorpedoBarrellBehavior : NetworkBehaviour, IDamageable
{
    public int health = 1;

    void IDamageable.ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit)
    {
        if (damage > 0)
        {

        }
    }
}
