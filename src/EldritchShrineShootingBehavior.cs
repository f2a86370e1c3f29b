/*
 * Server-side turret that, whenever the submarine is within targetRange, creates a projectile
 * aimed at it, spawns it on the network, and then waits shootRate seconds before it may fire
 * again. canShoot is the only state, and the Invoke call is what clears it.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class EldritchShrineShootingBehavior : NetworkBehaviour
{
    public Transform spawnPoint;
    public GameObject projectile;

    // Control Options

    [Header("Control Options")]
    public float shootRate = 3;

    public float targetRange = 7;

    private bool canShoot = true;
    

    public void Update()
    {
        if (isServer && canShoot)
        {
            GameObject targetSubmarine = GameControllerBehavior.submarine;
            Vector3 targetDir = targetSubmarine.transform.position - transform.position;
            // Comparing squared lengths avoids a square root: with the default range of 7, the
            // offset's squared length must be under 49, meaning within 7 units.
            if (targetDir.sqrMagnitude < (targetRange * targetRange))
            {
                // The lockout is set before firing, so there is at most one shot per shootRate
                // seconds.
                canShoot = false;
                Invoke("ResetCanShoot", shootRate);
                GameObject newProjectile = (GameObject)Instantiate(projectile, spawnPoint.position, Quaternion.identity);
                EldritchShrineProjectileBehavior projectileBehavior = newProjectile.GetComponent<EldritchShrineProjectileBehavior>();
                // The raw, unnormalized offset to the submarine is passed as the aim direction.
                projectileBehavior.Initialize(targetDir);
                NetworkServer.Spawn(newProjectile);
            }

        }
    }

    private void ResetCanShoot()
    {
        canShoot = true;
    }
    #region Networking

    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteSyncVars = false;
        return wroteSyncVars;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {

    }
    #endregion
}
