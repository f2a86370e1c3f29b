/*
 * Contract for objects that take damage from a hit at a given location and source.
 */
using UnityEngine;

public interface IDamageable
{
    void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false);
}
