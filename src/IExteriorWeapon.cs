/*
 * Contract for weapons that can be aimed up or down, fired, and asked for their object and user.
 */
using UnityEngine;

public interface IExteriorWeapon
{
    void ApplyUp(bool npc = false);
    void ApplyDown(bool npc = false);
    void Shoot();
    void HoldShoot();
    GameObject GetGameObject();
    bool HasAuthority();
    GameObject GetPlayerUsing();
}
