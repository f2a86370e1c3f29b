/*
 * Fires projectiles from the server whenever the submarine is in range with no rock between it and
 * this enemy. A server coroutine refreshes hasClearShot at short random intervals, and Update then
 * calls Shoot, which clears canShoot and asks clients to play the shoot animation.
 * ShootProjectiles fires one projectile per shoot point toward its paired object and starts the
 * cooldown that sets canShoot again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class EphyraEnemyBehavior : NetworkBehaviour
{
    [Header("Adjustable Settings")]
    public float timeBetweenShots = 5f;

    public float shotSpeed = 2.5f;

    [Range(0.0f, 200.0f)]
    public float distToShoot = 20f;

    [Range(0.0f, 1.0f)]
    public float damageProjectileChance = 0.5f;

    [Header("MUST be rigged")]
    public Animator myAnimator;
    public GameObject damageProjectile;
    public GameObject shortOutProjectile;

    [Header("Properties to watch for debugging")]
    public bool canShoot = true;

    /// <summary>
    /// Each pair fires from shootPoint toward shootAtObj's position at the moment of firing.
    /// </summary>
    public List<ShootPointPair> shootPoints;

    [System.Serializable]
    public partial class ShootPointPair
    {
        public Transform shootPoint;
        public GameObject shootAtObj;
    }

    public LayerMask rockLayer;

    [SerializeField]
    private bool hasClearShot;

    

    void Start()
    {
        if (isServer)
        {
            StartCoroutine(CheckForClearShot());
        }
    }

    private void Update()
    {
        if (canShoot == true)
        {
            if (hasClearShot == true)
            {
                if (isServer)
                {
                    Shoot();
                }
            }
        }
    }

    private IEnumerator ResetCanShoot()
    {
        // The cooldown counts from when the projectiles fire, not from when Shoot was called, so
        // canShoot also stays false through the animation.
        yield return new WaitForSeconds(timeBetweenShots);

        canShoot = true;
    }


    void Shoot()
    {
        if (isServer)
        {
            if (canShoot)
            {
                canShoot = false;
                RpcTriggerShootAnimation(); //Animator calls Shootprojectiles through animator event
            }
        }
    }

    public void ShootProjectiles()
    {
        if (isServer)
        {
            StartCoroutine(ResetCanShoot());

            foreach (ShootPointPair set in shootPoints)
            {
                // The direction is normalized before scaling, so every projectile moves at
                // shotSpeed however far its target is.
                Vector2 projVelocity = set.shootAtObj.transform.position - set.shootPoint.transform.position;

                projVelocity.Normalize();

                projVelocity = projVelocity * shotSpeed;

                GameObject projectile;

                // Each projectile rolls its type on its own: at the default of 0.5, damage and
                // shortout are equally likely.
                if (Random.Range(0f, 1f) < damageProjectileChance)
                {
                    projectile = Instantiate(damageProjectile, set.shootPoint.transform.position, Quaternion.identity) as GameObject;
                }
                else
                {
                    projectile = Instantiate(shortOutProjectile, set.shootPoint.transform.position, Quaternion.identity) as GameObject;
                }

                Rigidbody2D projRB = projectile.GetComponent<Rigidbody2D>();

                projRB.velocity = projVelocity;

                NetworkServer.Spawn(projectile);
            }
        }
    }

    IEnumerator CheckForClearShot()
    {
        while (isServer)
        {
            // With no submarine, the flag keeps its last value.
            if (GameControllerBehavior.submarine != null)
            {
                // Out of range always clears the flag; in range, any collider on rockLayer along
                // the straight line between the two positions blocks the shot.
                if (Vector2.Distance(transform.position, GameControllerBehavior.submarine.transform.position) <= distToShoot)
                {
                    RaycastHit2D[] rocksHit = Physics2D.LinecastAll(transform.position, GameControllerBehavior.submarine.transform.position, rockLayer);
                    if (rocksHit.Length > 0)
                    {
                        hasClearShot = false;
                    }
                    else
                    {
                        hasClearShot = true;
                    }
                }
                else
                {
                    hasClearShot = false;
                }
            }
            // Checks are spaced a random 0.1 to 0.5 s apart.
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        }
    }

    [ClientRpc]
    private void RpcTriggerShootAnimation()
    {
        if (myAnimator != null)
        {
            myAnimator.SetTrigger("Shoot");
        }
        else
        {
            Debug.LogError("Animator myAnimator was null when running EphyraEnemyBehavior.RpcTriggerShootAnimation()");
        }
    }
}
