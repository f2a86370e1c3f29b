/*
 * Runs an exterior enemy's bite attack and its timed slow effect. Each frame Update counts down an
 * attack cooldown and, once the rigged trigger script reports the sub inside it, fires an "Attack"
 * animator trigger. On the server, OnTriggerEnter2D turns contact with a "Submarine"-tagged
 * collider into damage to the shields or to the hull. ApplyMoveSpeedMultiplier starts a slow that
 * MoveSpeedFX shows by tinting sprites blue and scaling animator speed, then undoes once it runs
 * out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class ExteriorEnemyBitingBehavior : MonoBehaviour, IMoveSpeedEffects {

    [Header("Adjustable settings")]

    [Range(0,240)]
    public int minDamage = 60;
    [Range(0, 240)]
    public int maxDamage = 60;
    public bool ignoreShields;
    public float timeBetweenAttacks;
    public float resetCanHitTime = 0.2f;
    public float moveSpeedMultiplier = 1f;

    [Header("Properties to watch for debugging")]

    public float attackTimer;
    public bool hasHitRecently;
    public bool biting;
    public float moveSpeedEffectTimer;
    public bool bit;

    [Header("Properties That MUST be Rigged")]

    public ExteriorEnemyAttackAnimationTrigger attackAnimationTriggerScript;
    public GameObject rootEnemyObject;

    [Header("Self-Rigging Properties")]

    public Animator myAnimator;
    public SubStats subStats;
    public ExteriorEnemyNetworking enemyNetworkingScript;

    // Yay! Start! For certain rigging and stuff. Starty Starty Start. Right now, we just rigby that animatorby to see if there's an animatorby
	void Start () {

        // Searches this object and its children first, then its parents, so the animator may sit
        // anywhere along the enemy's hierarchy; it may stay null, which later code checks.
        if( myAnimator == null ) {
            myAnimator = this.GetComponentInChildren<Animator>();
        }
        if (myAnimator == null) {
            myAnimator = this.GetComponentInParent<Animator>();
        }

        enemyNetworkingScript = rootEnemyObject.GetComponent<ExteriorEnemyNetworking>();

        attackTimer = 0;
	}
	
	// Ooo! Update! Just checks for some attacky stuff.
	void Update () {
        CheckAttackTrigger();
        MoveSpeedFX();
	}

    void ResetHasHitRecently() {
        hasHitRecently = false;
    }

    void OnTriggerEnter2D( Collider2D col ) {
        // Damage is applied only on the server, and hasHitRecently keeps overlapping colliders or
        // quick re-entries from hitting twice within resetCanHitTime.
        if (enemyNetworkingScript.isServer && col.gameObject.tag == "Submarine" && !hasHitRecently ) {
            hasHitRecently = true;
            bit = true;

            Invoke( "ResetHasHitRecently", resetCanHitTime );

            // The int overload of Random.Range excludes its upper bound, hence the +1; the 60/60
            // defaults always give 60.
            int damageToDo = Random.Range(minDamage, maxDamage+1);
            if (GameControllerBehavior.xpHandler != null) {
                // Scales by completed loops: with numLoops 2, 60 becomes 60 + 120 = 180; at
                // numLoops 3 it would be 240, and anything above that is clamped to 240.
                damageToDo += damageToDo * GameControllerBehavior.xpHandler.numLoops;
                if (damageToDo > 240) {
                    damageToDo = 240;
                }
            }
            if (!ignoreShields) {
                GameControllerBehavior.shieldBehavior.HitShields(damageToDo);
            } else {
                GameControllerBehavior.subStats.MakeBreakOrDent(1, true, damageToDo);
            }
      
            
        }
    }

    void CheckAttackTrigger() {
        attackTimer -= Time.deltaTime;


        // Still cooling down; a timer of exactly zero also returns, so the attack logic runs only
        // after the timer goes negative.
        if (attackTimer >= 0 ) {
            return;
        } 

        // Here the timer is always negative, so the bite flag clears and the timer is pinned at
        // zero before the trigger check.
        if (attackTimer <= 0) {
            biting = false;
            attackTimer = 0;
        }


        if (attackAnimationTriggerScript != null && attackAnimationTriggerScript.subInTrigger) {
            biting = true;

            if( myAnimator != null ) {
                // With no animator registered on the networking script the trigger is set locally;
                // otherwise only the server requests it, and clients set nothing here.
                if (enemyNetworkingScript.myAnimator == null) {
                    myAnimator.SetTrigger("Attack");
                } else {
                    if (enemyNetworkingScript.isServer) {
                        enemyNetworkingScript.RequestAnimatorTriggerSet("Attack");
                    }
                }
            }
           



            attackTimer = timeBetweenAttacks;
        }

    }

    public void ApplyMoveSpeedMultiplier(float newMultiplier, float timer) {
        moveSpeedMultiplier = newMultiplier;
        moveSpeedEffectTimer = timer;
    }

    void MoveSpeedFX() {
        if (moveSpeedEffectTimer > 0) {
            moveSpeedEffectTimer -= Time.deltaTime;

            List<SpriteRenderer> viableChildSprites = this.GetViableChildSprites();
            foreach (SpriteRenderer viableChildSprite in viableChildSprites) {
                viableChildSprite.color = Color.blue;
            }

            if (myAnimator != null) {
                myAnimator.speed = moveSpeedMultiplier;
            }
            

        }
        else if (moveSpeedMultiplier != 1f) {
            moveSpeedMultiplier = 1f;

            List<SpriteRenderer> viableChildSprites = this.GetViableChildSprites();
            foreach (SpriteRenderer viableChildSprite in viableChildSprites) {
                viableChildSprite.color = Color.white;
            }

            if (myAnimator != null) {
                myAnimator.speed = 1f;
            }
            
        }

    }

    List<SpriteRenderer> GetViableChildSprites() {
        List<SpriteRenderer> viableChildSprites = new List<SpriteRenderer>();
        SpriteRenderer[] list = this.GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer s in list) {
            // Skips sprites on the "Lights" layer and any whose color is exactly red, so those
            // keep their color through both the tint and the restore.
            if (s.gameObject.layer != LayerMask.NameToLayer("Lights") && s.color != Color.red) {
                viableChildSprites.Add(s);
            }
        }

        return viableChildSprites;
    }

}
