/*
 * A pooled water drop grows to a target size, merges with other drops on contact, and hands itself
 * back to ParticleFactory. That happens when it shrinks away, hits a wall contact with normal y of
 * -1, moves out of range of the interior camera follower, or finds the active scene is not
 * "StableMainScene". Initialize resets state and schedules growth and a delayed Shrink. Start
 * calls it, and it is public so a reused drop can be reset. Shrink ends in Die, which only sets
 * killMe; LateUpdate turns that into AddToFactory.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class WaterDropBehavior : MonoBehaviour, IParticle {

    private SpriteRenderer myRenderer;
    private CircleCollider2D myCollider;
    public Rigidbody2D RB;

    [Range(0, 1)]
    public float scaleSpeed;

    public float surfaceTime;
    public float timeToDie;
    public bool hasGrown;
    public bool touchingTrigger;
    public bool active;

    public int volumeValue = 1;
    public WaterParticleControllerBehavior myParticleController;

    private bool killMe;
    public float velocityChange;
    /// <summary>
    /// Compared with a squared distance, so 100 means a radius of 10 units.
    /// </summary>
    public float activeRadiusSquared = 100;
    private float previousVelocity;
    private int numTimesDieCalled;

    public PuddleBehavior myPuddle;
    public Vector3 minScale;
    public Vector3 maxScale;

    /// <summary>
    /// True only while fully grown with volumeValue below 3, and cleared after a merge.
    /// </summary>
    public bool canMerge { get; set; }


    public void Initialize()
    {
        // Components are looked up once and kept, so repeated Initialize calls on a reused drop
        // skip the lookups.
        if (myRenderer == null)
        {
            myRenderer = GetComponent<SpriteRenderer>();
        }
        if (myCollider == null)
        {
            myCollider = GetComponent<CircleCollider2D>();
        }

        if (RB == null)
        {
            RB = GetComponent<Rigidbody2D>();
        }

        RB.WakeUp();

        volumeValue = 1;
        numTimesDieCalled = 0;
        surfaceTime = 0;

        // Shrink starts 30 to 60 seconds after Initialize. After that it re-invokes itself each
        // frame until the drop reaches minScale.
        Invoke("Shrink", Random.Range(30f, 60f));
        RB.mass = 0.5f;

        surfaceTime = 0;
        // Resetting the target size means a drop that grew through merging starts small again when
        // reused.
        maxScale = new Vector3(0.6f, 0.6f, 1.0f);
        transform.localScale = minScale;
        Invoke("Grow", Time.deltaTime);
        active = true;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public void AddToFactory()
    {
        // Cancelling pending Grow and Shrink calls keeps a pooled drop from shrinking or dying
        // later.
        CancelInvoke();
        velocityChange = 0.0f;
        RB.velocity = new Vector2(0, 0);
        RB.Sleep();
        active = false;

        ParticleFactory.AddParticle(this, ParticleType.WATER);
    }

	// Use this for initialization
	void Start () {
        Initialize();
	}
	
	// Update is called once per frame
	void Update () {
        // While below the target width the drop keeps growing and cannot merge.
        if (transform.localScale.x < maxScale.x) {
            Grow();
            canMerge = false;
        }
        else {
            hasGrown = true;
            // Drops at volume 3 or more stop merging even when fully grown.
            if (volumeValue < 3)
            {
                canMerge = true;
            }
        }

        // Shrink begins once surfaceTime reaches timeToDie, and only after the drop has finished
        // growing.
        if (surfaceTime >= timeToDie && hasGrown) {
            Shrink();
        }

        // Mass eases toward 0.1 by scaleSpeed per second, starting from 0.5 set in Initialize or
        // 0.3 after a wall hit.
        RB.mass = Mathf.MoveTowards(RB.mass, 0.1f, Time.deltaTime * scaleSpeed);

        if (SceneManager.GetActiveScene().name != "StableMainScene") {

            AddToFactory();
        }
	}

    void LateUpdate() {

        if (active)
        {
            touchingTrigger = false;
            // Pooling requested by Die is deferred to here, after the frame's other updates.
            if (killMe)
            {
                AddToFactory();
                killMe = false;
            }
            if (GameControllerBehavior.interiorCameraFollower != null)
            {
                float windowTopRightCorner_x = GameControllerBehavior.interiorCameraFollower.transform.position.x;
                float windowTopRightCorner_y = GameControllerBehavior.interiorCameraFollower.transform.position.y;
                
                // Squared distance to the camera follower's position avoids a square root. With
                // activeRadiusSquared 100, a drop more than 10 units away is pooled.
                float distanceSquared = Mathf.Pow(windowTopRightCorner_x - transform.position.x, 2) + Mathf.Pow(windowTopRightCorner_y - transform.position.y, 2);

                if (distanceSquared > activeRadiusSquared)
                {
                    AddToFactory();
                }
            }
        }
    }

    void OnCollisionStay2D(Collision2D col) {

        string tag = col.gameObject.tag;
        
        if (tag == "Water Drop") {

            WaterDropBehavior drop = col.gameObject.GetComponent<WaterDropBehavior>();
            // Both drops must be mergeable and the other active. Clearing both flags stops the
            // other drop's own collision callback from merging the pair a second time.
            if (canMerge && drop.canMerge && drop.active) {
                canMerge = false;
                volumeValue += drop.volumeValue;
                // Target size is 0.6 × volume / 1.5. Two single drops give volume 2 and a target
                // of 0.8; volume 3 gives 1.2. Update then grows the drop toward it.
                maxScale = new Vector3(0.6f * (volumeValue / 1.5f), 0.6f * (volumeValue / 1.5f), 1.0f);
                drop.canMerge = false;
                drop.AddToFactory();
            }
        }
        else if (tag == "Wall") {
            ContactPoint2D contact = col.contacts[0];
            // Velocity is pushed along the contact normal, at full strength horizontally and half
            // strength vertically.
            RB.velocity = new Vector2(RB.velocity.x + contact.normal.x, RB.velocity.y + (contact.normal.y / 2));

            RB.mass = 0.3f;

            // Only a contact normal with y exactly -1 pools the drop at once.
            if (contact.normal.y == -1) {
                AddToFactory();
            }
        }
    }

    void Grow() {
        // Each growth step is scaleSpeed × deltaTime / 0.75. For example, scaleSpeed 0.5 at 0.02 s
        // gives about 0.0133 per frame.
        float sizeChange = (scaleSpeed * Time.deltaTime) / 0.75f;
        Vector3 newScale = new Vector3(transform.localScale.x + sizeChange,
            transform.localScale.y + sizeChange,
            transform.localScale.z);

        transform.localScale = newScale;
    }

    void Shrink() {
        // An inactive (pooled) drop ends the self-rescheduling chain.
        if (active) {
            if (transform.localScale.x > minScale.x)
            {
                float change = scaleSpeed * Time.deltaTime;
                Vector3 output = new Vector3(transform.localScale.x - change,
                    transform.localScale.y - change,
                    transform.localScale.z);

                transform.localScale = output;

                Invoke("Shrink", Time.deltaTime);
            }
            else
            {

                Die();
            }
        }
    }

    public void Die() {

        // Only the first call is counted; setting killMe leaves the actual pooling to LateUpdate.
        if (numTimesDieCalled == 0) {

            numTimesDieCalled++;
        }

        killMe = true;
    }

    void AddRandomVelocity() {
        // Each axis gets a random nudge of up to ±0.25.
        float randX = RB.velocity.x + Random.Range(-0.25f, 0.25f);
        float randY = RB.velocity.y + Random.Range(-0.25f, 0.25f);

        RB.velocity = new Vector2(randX, randY);
    }
}
