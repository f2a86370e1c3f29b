/*
 * Moves a harpoon projectile along its local right axis until an overlap test finds a suitable
 * collider, then sticks it to that object by spawning a follower child on the hit object and
 * copying the follower's position and rotation every frame. FixedUpdate fills a shared collider
 * array, and Update hands it to HandleCollision for the one-time impact. For damageable targets
 * the server applies damage and knockback; for anything else the harpoon spawns rock particles. A
 * timed or triggered fade then lowers sprite alpha each frame and destroys the object once it is
 * transparent. Initialize should run before impact, or damage and pushback stay zero.
 */
using UnityEngine;

public partial class HarpoonBehavior : MonoBehaviour
{
    /// <summary>
    /// Instantiated once at impact and parented to the struck object; the harpoon tracks this
    /// instance instead of being parented itself.
    /// </summary>
    public GameObject myFollowerPrefab;
    private GameObject myFollower;
    private GameObject parentObj;
    [Header("Needs to be Rigged")]
    public SpriteRenderer mySpriteRenderer;
    public AudioSource impactSound;
    public Transform collisionCenter;

    /// <summary>
    /// Set once in HandleCollision and never cleared. It switches Update from flight to following
    /// and stops further overlap queries.
    /// </summary>
    public bool impailed;
    [Header("Control Options")]
    public float velocity = 1;
    /// <summary>
    /// Seconds after Start before the fade-out begins.
    /// </summary>
    public float lifetime = 10;
    public float forceRange;
    /// <summary>
    /// Alpha removed per frame, not per second: at 0.05 a fully opaque sprite needs about 20
    /// frames, plus one more, before it is destroyed.
    /// </summary>
    public float alphaChangeRate;
    public float collisionRadius;
    public LayerMask collisionLayers;

    //damage for the exterior enemies
    private float enemyPushback;
    private int damage;

    private bool beingDestroyed;

    /// <summary>
    /// Z rotation captured at Start; once stuck, the harpoon keeps this offset relative to the
    /// follower's world rotation.
    /// </summary>
    private float startingAngle;

    /// <summary>
    /// Product of the follower's x scale sign and the harpoon's x scale sign at impact, used as the
    /// reference for later mirror checks.
    /// </summary>
    private float originalScaleMultiplier;

    /// <summary>
    /// Written in FixedUpdate and read in Update, so each frame works on the latest physics step's
    /// results.
    /// </summary>
    private Collider2D[] collisions;

    // Start is called before the first frame update
    void Start()
    {

        // Calls the parameterless Destroy below by name, which starts the fade instead of removing
        // the object at once.
        Invoke("Destroy", lifetime);
        startingAngle = transform.eulerAngles.z;

    }

    public void Initialize(float enemyPushback, int damage /*<- those affect how hard it pushes enemies away and how much damage it does*/)
    {
        this.enemyPushback = enemyPushback;
        this.damage = damage;

    }

    void Destroy()
    {
        // Only sets the flag; Update does the fading and the actual removal.
        beingDestroyed = true;
        // Clears the pending lifetime Invoke when the fade is started early by the parent
        // disappearing.
        CancelInvoke();
    }

    // Update is called once per frame
    void Update()
    {
        if (collisions != null && !impailed)
        {
            // HandleCollision re-checks impailed, so only the first qualifying collider in the
            // array is used.
            foreach (Collider2D col in collisions)
            {
                HandleCollision(col);
            }
        }

        // A destroyed Unity object compares equal to null, so this starts the fade once the struck
        // object is gone.
        if (impailed && parentObj == null)
        {
            Destroy();
        }

        if (beingDestroyed)
        {

            Color tempColor = mySpriteRenderer.color;
            mySpriteRenderer.color = new Color(tempColor.r, tempColor.g, tempColor.b, tempColor.a - alphaChangeRate);
            // The test uses the alpha read before subtracting, so removal happens on the frame
            // after alpha has reached zero or below.
            if (tempColor.a <= 0)
            {
                Destroy(gameObject);
            }
        }

        if (!impailed)
        {
            transform.position += Time.deltaTime * velocity * transform.right;
        }
        else if (myFollower != null)
        {
            // Sign of the struck parent's world y scale: -1 when it is mirrored, +1 otherwise.
            float parentSign = Mathf.Sign(myFollower.transform.parent.lossyScale.y);

            //checks to see if hte current sign is the same as the original sign
            if (parentSign * Mathf.Sign(transform.localScale.x) != originalScaleMultiplier)
            {
                // Multiplying by parentSign changes nothing when it is +1 and mirrors the
                // harpoon's x scale when it is -1.
                transform.localScale = new Vector2(parentSign * transform.localScale.x, transform.localScale.y);
            }

            transform.position = myFollower.transform.position;

            //sets it to match the rotation of its follower point
            transform.eulerAngles = new Vector3(0, 0, startingAngle + myFollower.transform.rotation.eulerAngles.z);
        }
        else
        {
            // Stuck but the follower no longer exists, so the harpoon is removed immediately
            // without fading.
            Destroy(gameObject);
        }
    }

    public void FixedUpdate()
    {
        if (!impailed)
        {
            //impailed is just a bool that determines if its been used and needs to be destroyed or if it still needs to run, same goes to lower section where it says if impailed & parentObj == null
            collisions = Physics2D.OverlapCircleAll(collisionCenter.position, collisionRadius, collisionLayers);
        }

    }

    /// <summary>
    /// Performs the impact for one collider; the work happens at most once per harpoon because
    /// impailed is set before anything else.
    /// </summary>
    void HandleCollision(Collider2D col)
    {
        MoveSubmarine otherSub = col.gameObject.transform.root.gameObject.GetComponent<MoveSubmarine>();

        // Skips colliders whose root is tagged TorpedoExterior or carries MoveSubmarine, and
        // colliders whose name contains "Current"; the harpoon does not stick to them.
        if (!impailed && !col.transform.root.gameObject.tag.Equals("TorpedoExterior") && otherSub == null && !col.gameObject.name.Contains("Current"))
        {
            impailed = true;

            parentObj = col.gameObject;

            // If the hit object has a child named Renderers, the follower is attached there
            // instead, so it tracks that child's transform.
            Transform check = col.gameObject.transform.Find("Renderers");
            if (check != null)
            {
                parentObj = check.gameObject;
            }


           
            myFollower = Instantiate(myFollowerPrefab); //Spawns the follower object

            myFollower.transform.position = transform.position; //Sets its position to the harpoons starting position
            myFollower.transform.parent = parentObj.transform; 
            //Sets it parent to the object it hit. Thats what makes it follow the asteroid/enemy because the follower is locked on it.
            originalScaleMultiplier = Mathf.Sign(myFollower.transform.lossyScale.x) * Mathf.Sign(transform.localScale.x);



            // The root's IDamageable decides the branch: none means a rock burst, otherwise damage
            // handling.
            IDamageable damageable = col.transform.root.gameObject.GetComponent<IDamageable>(); ;

            if (damageable == null)
            {
                CreateRocks(); //Makes a bunch of rocks when it hits an asteroid
            }
            else
            {
                if (!col.transform.root.gameObject.tag.Equals("TorpedoExterior") &&
                    !col.transform.root.gameObject.tag.Equals("BlastRadius") &&
                    damageable != null)
                {
                    // The sound plays on every peer running this, while damage below is applied
                    // only on the server.
                    if (impactSound != null)
                    {
                        impactSound.pitch = Random.Range(.9f, 1.15f);
                        impactSound.Play();
                    }
                    // Damage, the impact rock and pushback are computed only where the local
                    // PlayerNetworking is the server.
                    if (NetworkManagerBehavior.myPlayerNetworking.isServer)
                    {
                        damageable.ApplyDamage(damage, true, transform.position, gameObject, true);

                        // Searched from the root upward, so a Rigidbody2D on the root or any of
                        // its ancestors counts.
                        Rigidbody2D hitRigid = col.gameObject.transform.root.gameObject.transform.GetComponentInParent<Rigidbody2D>();

                        if (hitRigid != null)
                        {
                            float dist = Vector2.Distance(transform.position, col.gameObject.transform.position);

                            float xDist = 0f, yDist = 0f;


                            xDist = (col.gameObject.transform.position.x - transform.position.x) / dist;
                            yDist = (col.gameObject.transform.position.y - transform.position.y) / dist;

                            float forceX = enemyPushback * xDist;
                            float forceY = enemyPushback * yDist;

                            Vector3 targetPos;
                            targetPos.x = transform.position.x;
                            targetPos.y = transform.position.y;
                            targetPos.z = transform.position.z;

                            // Each rock force component is drawn from [-forceRange, forceRange]
                            // and then moved one unit further away by the sign of forceX. For
                            // example, forceRange 2 and a roll of -0.5 make forceX -1.5.
                            forceX = Random.Range(-forceRange, forceRange);
                            forceX += Mathf.Sign(forceX);
                            forceY = Random.Range(-forceRange, forceRange);
                            forceY += Mathf.Sign(forceX);

                            Vector2 targetForce = new Vector2(forceX, forceY);
                            Vector2 targetSize = new Vector2(Random.Range(.15f, .4f), Random.Range(.15f, .4f));

                            BlastRockBehaviour rock = ParticleFactory.GetParticle(targetPos, ParticleType.ROCK) as BlastRockBehaviour;

                            if (rock != null)
                            {
                                rock.SetScaleAndForce(targetSize, targetForce);
                            }
                        }

                        if (hitRigid != null)
                        {
                            float dist = Vector2.Distance(transform.position, col.gameObject.transform.position);

                            float xDist = 0f, yDist = 0f;


                            // Unit vector from the harpoon to the hit object: harpoon at (0,0) and
                            // target at (3,4) give dist 5 and (0.6, 0.8), so pushback 10 yields a
                            // force of (6, 8).
                            xDist = (col.gameObject.transform.position.x - transform.position.x) / dist;
                            yDist = (col.gameObject.transform.position.y - transform.position.y) / dist;

                            float forceX = enemyPushback * xDist;
                            float forceY = enemyPushback * yDist;

                            // Bosses receive a third of the push, (2, 2.67) in the example above.
                            if (hitRigid.gameObject.GetComponent<ExteriorEnemyHealth>().isBoss)
                            {
                                forceX = forceX / 3;
                                forceY = forceY / 3;
                            }

                            Vector2 forceAmount = new Vector2(forceX, forceY);

                            ExteriorEnemySwimmingBehavior swimBe = hitRigid.GetComponent<ExteriorEnemySwimmingBehavior>();

                            if (swimBe != null)
                            {
                                // The force goes through the swimming behavior's client RPC
                                // instead of being added to the Rigidbody2D here.
                                swimBe.CallRpcAddQuickForce(forceAmount);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns a short burst of rock particles at the harpoon's position for impacts on
    /// non-damageable objects.
    /// </summary>
    void CreateRocks()
    {
        // With integer arguments the upper bound is exclusive, so this returns 2.
        int randRocks = Random.Range(2, 3);

        for (int i = 0; i < randRocks; i++)
        {

            float forceX = 0f, forceY = 0f;
            Vector3 targetPos;
            targetPos.x = transform.position.x;
            targetPos.y = transform.position.y;
            targetPos.z = transform.position.z;

            forceX = Random.Range(-forceRange, forceRange);
            forceX += Mathf.Sign(forceX);
            forceY = Random.Range(-forceRange, forceRange);
            forceY += Mathf.Sign(forceX);

            Vector2 targetForce = new Vector2(forceX, forceY);
            Vector2 targetSize = new Vector2(Random.Range(.15f, .4f), Random.Range(.15f, .4f));

            BlastRockBehaviour rock = ParticleFactory.GetParticle(targetPos, ParticleType.ROCK) as BlastRockBehaviour;

            if (rock != null)
            {
                rock.SetScaleAndForce(targetSize, targetForce);
            }
            else
            {
                // Stops the loop as soon as the factory returns nothing usable as a
                // BlastRockBehaviour.
                break;
            }
        }
    }
}
