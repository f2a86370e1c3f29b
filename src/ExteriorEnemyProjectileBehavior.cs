/*
 * Runs server-side hit logic for an enemy projectile. Each frame, once subChecker reports the
 * submarine inside its trigger, it applies one hit, may short out a random console, and removes
 * itself through ExteriorEnemyNetworking.DeleteEnemy. Otherwise a five-second timer or a rock
 * collision removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ExteriorEnemyProjectileBehavior : NetworkBehaviour
{
    [Header("Adjustable settings")]
    public bool ignoreShields;
    public bool destroyOnRockCollision;
    public bool shortsOutConsoles;
    [Header("Properties which MUST be rigged")]
    public ExteriorEnemyNetworking myEnemyNetworking;
    public ExteriorEnemyTriggerChecker subChecker;
    [Header("Properties to watch for debugging")]
    public bool hitSub;

    [Range(0f, 1f)]
    public float probabilityForBreak = 0.5f;
    [Range(0, 240)]
    public int minDamage = 20;
    [Range(0, 240)]
    public int maxDamage = 100;
    public bool damagesSub = true;
    [Range(0, 30)]
    public float shortOutTime = 3f;

    /// <summary>
    /// Only the server schedules the five-second lifetime, and OnDisable cancels it so a disabled
    /// projectile is not deleted later by the timer.
    /// </summary>
    void Start()
    {
        if (myEnemyNetworking.isServer)
        {
            Invoke("DestroyProjectile", 5f);
        }
    }
    void OnDisable()
    {
        CancelInvoke();
    }

    void Update()
    {
        // hitSub is set before anything else, so the hit is applied once even if the object lasts
        // into later frames.
        if(myEnemyNetworking.isServer && !hitSub)
        {
            if (subChecker.subInTrigger)
            {
                hitSub = true;
                // The integer Random.Range excludes its upper bound, hence maxDamage + 1; with the
                // defaults the roll runs from 20 to 100.
                int randomInteger = Random.Range(minDamage, maxDamage + 1);
                if (damagesSub)
                {
                    if (!ignoreShields)
                    {
                        GameControllerBehavior.shieldBehavior.HitShields(randomInteger);
                    }
                    else
                    {
                        // With ignoreShields set, the shields are bypassed and the roll goes
                        // straight to MakeBreakOrDent.
                        GameControllerBehavior.subStats.MakeBreakOrDent(1, true, randomInteger);
                    }
                }
                else
                {
                    // When damagesSub is off, the hit is capped at the remaining shield. With 30
                    // shield left, a roll of 80 passes 30.
                    float shieldChange = Mathf.Min((float)randomInteger, GameControllerBehavior.shieldBehavior.shieldRemaining);
                    GameControllerBehavior.shieldBehavior.HitShields(shieldChange);
                }
                
                // Consoles short out only when the shields are at or below zero after this hit, or
                // when the shields were ignored.
                if(GameControllerBehavior.shieldBehavior.shieldRemaining <= 0 || ignoreShields)
                {
                    if(shortsOutConsoles)
                    {
                        List<Console> consolesToShortOut = new List<Console>();
                        Console[] allConsoles = FindObjectsOfType<Console>();
                        foreach(Console aConsole in allConsoles)
                        {
                            if(aConsole.canBeShortedOut && !aConsole.isShortingOut)
                            {
                                consolesToShortOut.Add(aConsole);
                            }
                        }
                        if(consolesToShortOut.Count > 0)
                        {
                            // Picks uniformly among the consoles that can be shorted and aren't
                            // already shorting. If there are none, nothing happens.
                            int randomIndex = Random.Range(0, consolesToShortOut.Count);
                            consolesToShortOut[randomIndex].CallRpcShortOut(shortOutTime);
                        }
                    }
                }

                DestroyProjectile();
            }
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (destroyOnRockCollision && isServer)
        {
            // Destroys the projectile directly with NetworkServer.Destroy, so removal from the
            // AIDM lists falls to ExteriorEnemyNetworking.OnDestroy.
            if(collision.gameObject.layer == LayerMask.NameToLayer("ExteriorColliders"))
            {
                NetworkServer.Destroy(gameObject);
            }
        }
    }

    void DestroyProjectile()
    {
        myEnemyNetworking.DeleteEnemy(gameObject);
    }

    void UNetVersion()
    {
    }

    /// <summary>
    /// No synced state, so this serializes nothing and reports nothing dirty.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool flag = default(bool);
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
