/*
 * Fires a homing projectile from the staff tip toward the mouse cursor, or, when the random roll
 * hits, asks the server to spawn an eldritch horror instead. WeaponAwake caches the renderers and
 * builds the random source once. ItemUpdate fades the tip in while shootReady holds and hides it
 * otherwise. Action uses up the ready state through ResetShoot and then fires. Each shot gets a
 * fresh GUID, which is passed to the server command and also stored on the local projectile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class eldritchStaffBehavior : WeaponParent
{
    public GameObject projectile;

    public Transform staffEnd;
    public int damage = 1;
    // how long it takes the projectile tip alpha to fade
    public float alphaChangeFactor = 20;

    [Range(0, 1)]
    public float chanceToSpawnHorror = 0.02f;

    private SpriteRenderer staffEndSpriteRenderer;
    private SpriteRenderer mySpriteRenderer;
    private FRandom_Boolean myRand;

    private HashSet<string> staffInteractableObjects = new HashSet<string>();


    public AudioSource shootSound;

    private System.DateTime lastFireTime = new System.DateTime();

    protected override void WeaponAwake()
    {
        staffEndSpriteRenderer = staffEnd.GetComponent<SpriteRenderer>();
        mySpriteRenderer = GetComponent<SpriteRenderer>();
        float maxRand = chanceToSpawnHorror;
        // The random source is built only from chanceToSpawnHorror, and its GetRand result picks
        // between a normal shot and a horror in Action.
        myRand = new FRandom_Boolean(maxRand, 1, 100, 1 - (maxRand / 2), 2 * maxRand, 50);
    }

    protected override void ItemUpdate()
    {
        if (staffEndSpriteRenderer != null && shootReady)
        {
            // Copying the staff's sorting layer keeps the tip drawn on the same layer as the
            // staff.
            staffEndSpriteRenderer.sortingLayerID = mySpriteRenderer.sortingLayerID;
            float alpha = staffEndSpriteRenderer.color.a;
            // Each frame closes 1/alphaChangeFactor of the remaining gap to full opacity. With the
            // default 20, alpha goes 0, 0.05, 0.0975 and approaches 1 without reaching it. The
            // rate is per frame, not per second.
            alpha += (1f - alpha) / alphaChangeFactor;
            staffEndSpriteRenderer.color = new Color(
                staffEndSpriteRenderer.color.r,
                staffEndSpriteRenderer.color.g,
                staffEndSpriteRenderer.color.b,
                alpha);
        }
        else
        {
            // While the staff is not ready to shoot, the tip is hidden at once rather than faded.
            staffEndSpriteRenderer.color = new Color(
                staffEndSpriteRenderer.color.r,
                staffEndSpriteRenderer.color.g,
                staffEndSpriteRenderer.color.b,
                0f);
        }
    }

    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.aim;
    }

    protected override HashSet<string> SetInteractableObjects()
    {
        return cbs;
    }

    public override void Action()
    {
        if (shootReady)
        {
            ResetShoot();
            lastFireTime = System.DateTime.Now;

            if (projectile != null)
            {
                // The direction runs from the staff tip to the cursor's world point and is left
                // unnormalized, because the projectile rescales it when moving.
                Vector3 direction = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - staffEnd.position);
                System.Guid projectileId = System.Guid.NewGuid();
                // check if random value is not hit
                if (!myRand.GetRand())
                {
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateStaffProjectile(staffEnd.position, direction, damage, NetworkManagerBehavior.myPlayerID, projectileId.ToString());

                    // create projectile on every client and tell server to do the same
                    GameObject newProjectile = (GameObject)Instantiate(projectile, staffEnd.position, Quaternion.identity);
                    eldritchStaffProjectileBehavior projectileBehavior = newProjectile.GetComponent<eldritchStaffProjectileBehavior>();
                    projectileBehavior.Initialize(direction, damage, NetworkManagerBehavior.myPlayerID, projectileId.ToString());
                }
                // trigger the hit condition, which spawns an eldritch horor
                else
                {
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdSpawnEldritchHorror(transform.position);
                }
                
            }
        }

    }

}
