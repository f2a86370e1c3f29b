/*
 * A hold-to-charge projectile weapon. Action spawns a projectile at weaponEnd, parents it there,
 * and starts a coroutine that grows it every frame. ActionUp detaches the projectile, fires it
 * from weaponEnd toward weaponEndDirection, and clears the reference, which ends the growth loop;
 * it then kicks the arm back. For the local player, both steps are also sent as network commands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeslaGunBehavior : WeaponParent
{
    public GameObject teslaProjectile;
    public Transform weaponEnd;
    public Transform weaponEndDirection;
    [Range(-360f, 360f)]
    public float kickBackAmount = 30f; // in Unity's rotation value, straight down is 90f

    private TeslaProjectileBehavior currProjectile;
    private HashSet<string> emptySet = new HashSet<string>();

    //From BasicWeaponBehavior
    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.aim;
    }

    protected override HashSet<string> SetInteractableObjects()
    {
        // An empty set, so the weapon itself interacts with no tagged objects.
        return emptySet;
    }

    public override void Action()
    {
        if (teslaProjectile != null && shootReady == true)
        {
            ResetShoot();

            if (isMyPlayer)
            {
                NetworkManagerBehavior.myPlayerNetworking.CallCmdActionTeslaAndRay(NetworkManagerBehavior.myLocalPlayer);
            }

            GameObject newProjectile = Instantiate(teslaProjectile, weaponEnd.position, Quaternion.identity);
            SpriteRenderer newProjectileRenderer = newProjectile.GetComponent<SpriteRenderer>();
            SpriteRenderer thisSpriteRenderer = GetComponent<SpriteRenderer>();
            newProjectileRenderer.sortingLayerID = thisSpriteRenderer.sortingLayerID;
            // One sorting order above the gun, so the charging projectile draws in front of it.
            newProjectileRenderer.sortingOrder = thisSpriteRenderer.sortingOrder + 1;
            // Parented so the projectile follows the gun while it charges.
            newProjectile.transform.parent = weaponEnd.transform;
            currProjectile = newProjectile.GetComponent<TeslaProjectileBehavior>();
            StartCoroutine(IncrementProjectileSize());
        }
    }

    private void ArmKickBack()
    {
        // kick the arm back
        Vector3 originalRot = arm.transform.localRotation.eulerAngles;
        Vector3 newRot = new Vector3(originalRot.x, originalRot.y, originalRot.z + (kickBackAmount));
        arm.transform.localEulerAngles = newRot;
    }

    public override void ActionUp()
    {
        // A release without a charging projectile does nothing: no network call and no kickback.
        if (currProjectile != null)
        {
            if (isMyPlayer)
            {
                NetworkManagerBehavior.myPlayerNetworking.CallCmdActionUpTeslaAndRay(NetworkManagerBehavior.myLocalPlayer);
            }

            currProjectile.transform.parent = null;
            Vector3 direction = (weaponEndDirection.position - weaponEnd.position).normalized;
            // Only the owner passes its player, and the projectile uses a non-null player to flag
            // the damage as its own.
            currProjectile.Fire(direction, isMyPlayer ? NetworkManagerBehavior.myLocalPlayer : null);
            // Clearing this ends the IncrementProjectileSize loop on its next frame.
            currProjectile = null;
            ArmKickBack();
        }
    }

    private IEnumerator IncrementProjectileSize()
    {
        // Also ends if the projectile is destroyed, for example when its lifetime runs out,
        // because destroyed Unity objects compare equal to null.
        while (currProjectile != null)
        {
            currProjectile.IncrementSize();
            yield return null;
        }
    }
}
