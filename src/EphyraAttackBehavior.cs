/*
 * Runs a boss enemy's ranged attacks on the server. Awake records the starting health and, on the
 * server, starts a loop that waits a health-scaled delay and then picks one of three attack
 * coroutines at random. Each attack triggers the animation on clients, waits for it, then fires
 * projectiles outward through the spawn points. The loop sets isAttacking and each attack clears
 * it, which gates the next choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class EphyraAttackBehavior : NetworkBehaviour
{
    [Header("Needs to be Rigged")]
    public Transform[] electricitySpawnPoints;
    public ExteriorEnemyHealth healthScript;
    public Animator animator;
    public AudioSource growlSound;
    public Rigidbody2D myRB;
    public LooseFollowBehavior myFollowBehavior;
    public GameObject projectileDamage;
    public GameObject projectileShortout;

    [Header("Debugging")]
    public bool radialAttack;
    public bool allSpawnAttack;
    public bool spinAttack;
    public float angularVelocity;

    /// <summary>
    /// Read once in Awake from the local player's networking object; Update and ChooseAttack act
    /// only when it is true.
    /// </summary>
    private bool playerIsServer;
    /// <summary>
    /// Health at Awake, used as the denominator of the ratio that shortens the delay between
    /// attacks.
    /// </summary>
    private float startingHealth;
    private bool isAttacking;

    [Header("Control Options")]

    public float rotationTimeBetweenEnergySpawns = 1.0f;
    public float spinAcceleration = 1.0f;
    public float maxAngularVelocity = 1.0f;
    public float baseTimeRadialAttack = 2.0f;
    public float baseTimeQuadrantAttack = 2.0f;
    public float baseProjectileSpeed = 20.0f;
    public float baseTimeBetweenAttacks = 4.0f;
    public float minTimeBetweenAttacks = 0.5f;
    public float radialAttackChance = 0.33f;
    public float spinAttackChance = 0.33f;
    public float allSpawnAttackChance = 0.33f;
    public float projectileDamageChance = 0.25f;
    public float waitTimeForAnimation = 0.6f;

    void Awake()
    {
        playerIsServer = NetworkManagerBehavior.myPlayerNetworking.isServer;
        startingHealth = healthScript.health;
        if (playerIsServer)
        {
            StartCoroutine(ChooseAttack());
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        CancelInvoke();
    }

    void Update()
    {
        if (playerIsServer)
        {
            if (radialAttack)
            {
                StartCoroutine(RadialAttack());
                radialAttack = false;
            }
            else if (allSpawnAttack)
            {
                StartCoroutine(AllSpawnAttack());
                allSpawnAttack = false;
            }
            else if (spinAttack)
            {
                StartCoroutine(SpinAttack());
                spinAttack = false;
            }
        }
    }

    private IEnumerator ChooseAttack()
    {
        if (playerIsServer)
        {
            while (true)
            {
                if (!isAttacking)
                {
                    // The delay runs linearly from baseTimeBetweenAttacks at full health down to
                    // minTimeBetweenAttacks at zero health: with the defaults, full health waits
                    // 0.5 + 3.5 * 1 = 4 s and half health waits 0.5 + 3.5 * 0.5 = 2.25 s.
                    float healthRatio = healthScript.health / startingHealth;
                    float timeDif = baseTimeBetweenAttacks - minTimeBetweenAttacks;
                    // Set before the wait so the per-frame loop does not start a second countdown
                    // in the meantime.
                    isAttacking = true;
                    yield return new WaitForSeconds(minTimeBetweenAttacks + (timeDif * healthRatio));
                    // Cumulative ranges pick the attack: with the defaults, a roll below 0.33 is
                    // radial, below 0.66 is all-spawn, and the remaining 0.34 is spin.
                    float rand = Random.value;
                    if (rand < radialAttackChance)
                    {
                        StartCoroutine(RadialAttack());
                    }
                    else if (rand < radialAttackChance + allSpawnAttackChance)
                    {
                        StartCoroutine(AllSpawnAttack());
                    }
                    else
                    {
                        StartCoroutine(SpinAttack());
                    }
                }
                yield return null;
            }
        }
    }

    IEnumerator RadialAttack()
    {
        RpcStartAttackAnimation();
        yield return new WaitForSeconds(waitTimeForAnimation);
        Transform[] allSp = electricitySpawnPoints;
        foreach (Transform sp in allSp)
        {
            GameObject projectile = CreateProjectile(sp);
            NetworkServer.Spawn(projectile);
        }
        // Cleared before the trailing wait, so baseTimeRadialAttack does not delay the next
        // choice.
        isAttacking = false;
        yield return new WaitForSeconds(baseTimeRadialAttack);
    }

    IEnumerator AllSpawnAttack()
    {
        List<GameObject> allProjectiles = new List<GameObject>();
        RpcStartAttackAnimation();
        yield return new WaitForSeconds(waitTimeForAnimation);
        Transform[] allSp = electricitySpawnPoints;
        foreach (Transform sp in allSp)
        {
            GameObject projectile = CreateProjectile(sp);
            allProjectiles.Add(projectile);
        }
        foreach (GameObject ob in allProjectiles)
        {
            NetworkServer.Spawn(ob);
        }
        isAttacking = false;
        yield return null;
    }

    IEnumerator SpinAttack()
    {
        RpcStartAttackAnimation();
        yield return new WaitForSeconds(waitTimeForAnimation);
        // Following oscillation is off for the spin and is restored after the last round.
        myFollowBehavior.oscillate = false;
        // Twenty volleys spaced by rotationTimeBetweenEnergySpawns; at the default of 1 s, the
        // spin lasts about 20 s.
        for (int count = 0; count < 20; count++)
        {
            angularVelocity = myRB.angularVelocity;
            // Torque is added only below the cap, so the spin builds over the rounds and stops
            // growing near maxAngularVelocity.
            if (angularVelocity < maxAngularVelocity)
            {
                myRB.AddTorque(spinAcceleration);
            }
            Transform[] allSp = electricitySpawnPoints;
            foreach (Transform sp in allSp)
            {
                GameObject projectile = CreateProjectile(sp);
                NetworkServer.Spawn(projectile);
            }
            yield return new WaitForSeconds(rotationTimeBetweenEnergySpawns);
        }
        isAttacking = false;
        myFollowBehavior.oscillate = true;
        yield return null;
    }
    
    private GameObject CreateProjectile(Transform sp)
    {
        GameObject projectile;
        // Each projectile rolls its type on its own: at the default of 0.25, about one in four is
        // the damage kind and the rest are shortout.
        if (Random.value < projectileDamageChance)
        {
            projectile = Instantiate(projectileDamage);
        }
        else
        {
            projectile = Instantiate(projectileShortout);
        }
        projectile.transform.position = sp.transform.position;
        Rigidbody2D projRB = projectile.GetComponent<Rigidbody2D>();
        // Velocity points from this object's center out through the spawn point: a center at (0,0)
        // and a point at (3,4) give direction (0.6,0.8), and at speed 20 the velocity is (12,16).
        Vector3 dirVect = (sp.transform.position - transform.position).normalized;
        Vector3 velVect = dirVect * baseProjectileSpeed;
        projRB.velocity = velVect;
        return projectile;
    }

    [ClientRpc]
    public void RpcStartAttackAnimation()
    {
        if (animator != null)
        {
            animator.SetTrigger("Attack");
            if (growlSound != null)
            {
                growlSound.Play();
            }
            else
            {
                Debug.LogError("AudioSource growlSound was null when running EphyraAttackBehavior.RpcStartAttackAnimation()");
            }
        }
        else
        {
            Debug.LogError("Animator animator was null when running EphyraAttackBehavior.RpcStartAttackAnimation()");
        }
    }
}
