using UnityEngine;
using UnityEngine.Networking;

public partial class EMPExteriorBehavior : NetworkBehaviour
{

    public int damagePerHit = 5;
    public float growSpeed = 1;
    public float fadeSpeed = 1;
    public float timeBetweenDamage = 0.3f;

    /// <summary>
    /// One timer for all targets: every target hit in the same frame is damaged, then nothing is
    /// until timeBetweenDamage passes.
    /// </summary>
    private float damageTimer;

    // towards the end the damage radius should be 0 so we don't damage anymore after this limbo state
    private bool reachedMaxSize = false;

    private bool disabledSubElectronics = false;

    // allows the emp behavior to chase after the submarine
    public bool followSubmarine = true;
    // does this wave disable the submarines electronics?
    public bool targetSubmarine = false;

    private Collider2D[] collisions;
    private SpriteRenderer[] allChildRenderers;
    public Vector3 minScale;
    public Vector3 maxScale;
    public GameObject radiusObj;

   
    
    // Use this for initialization
    void Start()
    {
        transform.localScale = minScale;

        allChildRenderers = GetComponentsInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameControllerBehavior.submarine != null && followSubmarine)
        {
            transform.position = GameControllerBehavior.submarine.transform.position;
        }

        // drop damage timer if needed
        if (damageTimer > 0)
        {
            damageTimer -= Time.deltaTime;
        }

        // if we haven't reached our max wave size yet
        if (!reachedMaxSize)
        {
            // if we're not big enough, grow more
            if (transform.localScale.x < maxScale.x * 0.93f)
            {
                // Lerp only gets close to maxScale and never reaches it, so growth stops at 93% of
                // maxScale.x. The rate depends on frame time.
                transform.localScale = Vector3.Lerp(transform.localScale, maxScale, Time.deltaTime * growSpeed);
            }
            // otherwise fade
            else
            {
                reachedMaxSize = true;
            }

            // for all collisions in FixedUpdate, once the damage timer has run out
            if (isServer && collisions != null && collisions.Length > 0 && damageTimer <= 0)
            {

                foreach (Collider2D c in collisions)
                {
                    // can we hurt what we're colliding with?
                    ExteriorEnemyHealth health = c.transform.root.GetComponent<ExteriorEnemyHealth>();
                    if (c != null && health != null && !health.ignoreEMP)
                    {
                        // do the damage
                        int finalDamage = damagePerHit + GameControllerBehavior.subStats.numEMPDamageUpgrades;
                        // reduce damage against bosses
                        if (health.isBoss)
                        {
                            finalDamage = Mathf.RoundToInt(finalDamage * 0.5f);
                        }
                        // apply damage
                        health.ApplyDamage(finalDamage, isServer, c.transform.position, gameObject, false);
                        // set timer
                        damageTimer = timeBetweenDamage;
                    }
                    // disable submarine electronics
                    // for now only disable lighting, as going off power was causing issues
                    else if (targetSubmarine && c != null && c.gameObject.tag == "Submarine" && !disabledSubElectronics)
                    {
                        // Each wave affects the submarine's lighting only once.
                        disabledSubElectronics = true;
                        // turn off lighting
                        MainPowerConsoleSwitchBehavior powerControl = FindObjectOfType<MainPowerConsoleSwitchBehavior>();
                        if (powerControl != null)
                        {
                            powerControl.CallRpcEMP(false);
                        }
                    }
                }
            }
        }
        // now we fade
        else
        {
            foreach (SpriteRenderer r in allChildRenderers)
            {
                Color c = r.color;
                // Alpha decays by a fraction each frame. Destruction waits on the first child
                // renderer, so at least one must exist.
                c.a = Mathf.Lerp(c.a, 0, Time.deltaTime * fadeSpeed);
                r.color = c;
            }
            if (isServer)
            {
                if (allChildRenderers[0].color.a < .01f)
                {
                    NetworkServer.Destroy(gameObject);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Overlaps are gathered only on the server and only while growing. The radius is
        // radiusObj's x distance from the centre, so radiusObj must sit to the right.
        if (isServer && !reachedMaxSize)
        {
            // calculated radius to deal collision to
            float radius = radiusObj.transform.position.x - transform.position.x;
            // collisions for this frame
            collisions = Physics2D.OverlapCircleAll(transform.position, radius);
        }
    }

    #region Networking
    private void UNetVersion()
    {
    }

    /// <summary>
    /// There are no SyncVars, so nothing is written and false is returned.
    /// </summary>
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
