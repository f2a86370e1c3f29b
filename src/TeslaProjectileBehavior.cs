using System.Collections.Generic;
using UnityEngine;

public partial class TeslaProjectileBehavior : MonoBehaviour
{
    private Vector3 velDir;
    private GameObject myPlayer;
    public int damage = 10;
    public float sizeIncrementAmount = 0.01f;

    public float maxSize = 2.2f;
    public float velocity = 0.1f;

    public float lifetime = 5f; //lifetime of the teslanormal before it destroys itself

    public float damageRadius = 0.15f;

    public AudioSource chargeSound;
    public AudioSource fireSound;

    private bool fired = false;
    private HashSet<string> interactableSet = new HashSet<string> { "InteriorEnemy", "InteractableWall", "InteractableGround", "Ground", "Wall", "GroundAngle" };

    void Awake()
    {
        // The countdown starts at spawn, so time spent charging counts against the lifetime.
        Invoke("DestroySelf", lifetime);
    }

    private void DestroySelf()
    {
        GameObject.Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Drops the pending DestroySelf call.
        CancelInvoke();
    }

    //Timed from TeslaGunBehavior.cs IncrementProjectileSize()
    public void IncrementSize()
    {
        float xSign = Mathf.Sign(transform.localScale.x);
        float newSize = 1;
        // Mathf.Sign gives 1 for zero and positive values, so this branch is only for a negative x
        // scale; either way the size grows toward maxSize.
        if (xSign < 1)
        {
            newSize = Mathf.Max(-maxSize, transform.localScale.x - sizeIncrementAmount);
        }
        else
        {
            newSize = Mathf.Min(maxSize, transform.localScale.x + sizeIncrementAmount);
        }
        transform.localScale = new Vector2(newSize, newSize);
    }

    void FixedUpdate()
    {
        if (fired)
        {
            //Checks if the bullet has been fired/is inflight
            transform.position += velDir;
            // Hit radius grows with size: 0.15 at scale 2.2 gives 0.33.
            Collider2D[] hitObjs = Physics2D.OverlapCircleAll(transform.position, damageRadius * transform.localScale.x);

            //Handles what happens to the bullet is something gets hit
            foreach (Collider2D hit in hitObjs)
            {
                if (interactableSet.Contains(hit.tag))
                {
                    IDamageable damageable = hit.gameObject.GetComponent<IDamageable>();
                    if (damageable == null && hit.gameObject.tag == "InteriorEnemy")
                    {
                        // Enemy parts without their own IDamageable fall back to the one on the
                        // root.
                        damageable = hit.transform.root.GetComponent<IDamageable>();
                    }
                    //This check is a hacky way to not allow the player to hit the doors on the sub, need somethins more robust and condense to our setup
                    if (damageable != null && !hit.name.Contains("door"))
                    {
                        // Damage scales with size and rounds up: 10 at scale 2.2 gives 22.
                        damageable.ApplyDamage((int)Mathf.Ceil(damage * Mathf.Abs(transform.localScale.x)), myPlayer != null, transform.position, gameObject, false);
                    }
                    // Any interactable tag stops the projectile, even if nothing took damage.
                    // Destroy takes effect later, so other hits in this same step are still
                    // processed.
                    Destroy(gameObject);
                }
            }
        }
    }

    //Called and timed from TeslaGunBehavior.cs
    public void Fire(Vector2 direction, GameObject myPlayer)
    {
        fired = true;
        // Velocity is distance per physics step, not per second.
        velDir = new Vector3(direction.x * velocity, direction.y * velocity, 0f);
        this.myPlayer = myPlayer;
        chargeSound.Stop();
        fireSound.Play();
    }


}
