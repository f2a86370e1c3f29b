/*
 * Runs a networked ragdoll left by an interior enemy. The server watches the child rigidbodies
 * until they are nearly still or a time budget runs out. It then records every child transform
 * into a synced list and sets rbIsSleeping. Clients either replay the synced initial velocity or
 * snap their children to that list. Health is synced, and Update compares it with last frame's
 * value to shake, spray gore and flash red. At zero health the server spawns a gore explosion and
 * destroys the ragdoll. A reviver can also turn it back into a living enemy, or it can fade out
 * and be destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class InteriorEnemyRagDollBehavior : NetworkBehaviour, IDamageable {
    public bool autoDisappear;
    /// <summary>
    /// Synced with dirty bit 1u; lowered on the server by ApplyDamage or by a client command.
    /// </summary>
    [SyncVar] public int health = 5;
    public bool dontTurnGray;
    public bool invincible;
    /// <summary>
    /// Captured on client start and used to size the death gore explosion.
    /// </summary>
    private int originalHealth;
    public bool makesGore = true;
    /// <summary>
    /// Health seen last frame; a drop against it triggers the hit effects in Update.
    /// </summary>
    private int healthPrevious;
    public bool revivable;

    public float maxTimeToRBSleep = 10;
    /// <summary>
    /// Used both for squared linear speed and for absolute angular velocity in
    /// ServerEvaluateRBSleep.
    /// </summary>
    public float minSqrVelToRBSleep = 0.01f;
    public float evaluationTime = 0.1f;
    private SpriteRenderer[] mySprite;
    /// <summary>
    /// Also set by StartDisappear, so a fading ragdoll cannot begin a revival.
    /// </summary>
    private bool revived;
    public float disappearTime = 5;
    /// <summary>
    /// False until 0.4 seconds after Start and for 0.4 seconds after each accepted hit.
    /// </summary>
    private bool canHit;
    private bool subscribedToLeaveCave;
    /// <summary>
    /// The hook runs on clients when the server changes this value.
    /// </summary>
    [SyncVar(hook = "SleepAllRBs")] public bool rbIsSleeping;
    [SyncVar] public Vector2 initialVelocity;
    [SyncVar] public Vector3 initialScale = new Vector3(1, 1, 1);
    private Rigidbody2D[] rbs;
    private float vibrateAmount;
    public GameObject livingBody;
    public GameObject revivalLight;
    private GameObject instantiatedReviveLight;
    private GameObject revivedBy;
    private GameObject myBody;
    private Vector3 mySize;

    public int Networkhealth
    {
        get { return health; }
        set { SetSyncVar(value, ref health, 1u); }
    }

    public Vector2 NetworkinitialVelocity
    {
        get { return initialVelocity; }
        set { SetSyncVar(value, ref initialVelocity, 4u); }
    }

    public Vector3 NetworkinitialScale
    {
        get { return initialScale; }
        set { SetSyncVar(value, ref initialScale, 8u); }
    }

    /// <summary>
    /// Each entry is written and read as x, y, rot in that order; both methods must keep the same
    /// order.
    /// </summary>
    public class SyncListXYRotation : SyncListStruct<XYRotHolder>
    {
        public override void SerializeItem(NetworkWriter writer, XYRotHolder item)
        {
            writer.Write(item.x);
            writer.Write(item.y);
            writer.Write(item.rot);
        }

        public override XYRotHolder DeserializeItem(NetworkReader reader)
        {
            return new XYRotHolder() { x = reader.ReadSingle(), y = reader.ReadSingle(), rot = reader.ReadSingle() };
        }
    }

    public struct XYRotHolder
    {
        public float x;
        public float y;
        public float rot;

        public XYRotHolder(float inX, float inY, float inRot)
        {
            x = inX;
            y = inY;
            rot = inRot;
        }
    }

    /// <summary>
    /// Filled by ServerSyncFinalState with one entry per transform, in GetComponentsInChildren
    /// order including the root.
    /// </summary>
    public SyncListXYRotation SyncListxyRot = new SyncListXYRotation();
    private Color myColor;
    // Use this for initialization
    void Start () {
        mySprite = GetComponentsInChildren<SpriteRenderer>();
        if (!dontTurnGray)
        {
            TurnAllChildSpritesGray();
        }
        // Read after the gray tint, so ReturnToNormalColor restores gray unless dontTurnGray is
        // set.
        if (mySprite.Length > 0)
        {
            myColor = mySprite[0].color;
        }
        Invoke("ResetCanHit", 0.4f);
        if (autoDisappear)
        {
            Invoke("StartDisappear", disappearTime);
        }
    }
    
    public override void OnStartServer()
    {
        base.OnStartServer();
        StartCoroutine(ServerEvaluateRBSleep());
        // The flag records the subscription so that OnDestroy only unsubscribes what was added.
        if (AIDMBehavior.inCave)
        {
            subscribedToLeaveCave = true;
            NetworkManagerBehavior.LeaveCave += ServerDestroySelf;
        }
    }

    private void OnDestroy()
    {
        CancelInvoke();
        if (instantiatedReviveLight != null)
        {
            Destroy(instantiatedReviveLight);
        }
        if (subscribedToLeaveCave)
        {
            NetworkManagerBehavior.LeaveCave -= ServerDestroySelf;
        }
    }

    void TurnAllChildSpritesGray()
    {
        foreach(SpriteRenderer child in mySprite)
        {
            Color gray = Color.gray;
            gray.a = child.color.a;
            child.color = gray;
        }
        
    }

    void ServerDestroySelf()
    {
        NetworkServer.Destroy(gameObject);
    }
    public override void OnStartClient()
    {
        base.OnStartClient();
        // Hooks run on changes, so the sleep state already present at spawn is applied by hand
        // here.
        SleepAllRBs(rbIsSleeping);
        originalHealth = health;
        transform.localScale = initialScale;
        if (!rbIsSleeping)
        {
            rbs = GetComponentsInChildren<Rigidbody2D>();
            Rigidbody2D topRB = GetComponentInChildren<Rigidbody2D>();
            foreach (Rigidbody2D rb in rbs)
            {
                rb.velocity = initialVelocity;
            }
            if (topRB != null)
            {
                // The spin is the sign of x velocity over 5, so ±0.2; a zero x velocity counts as
                // positive.
                topRB.angularVelocity = Mathf.Sign(initialVelocity.x) / 5;
            }
        } else
        {
            MatchAllChildGOPositionsAndRotations();
        }
        SyncListxyRot.Callback = SyncListCallback;

    }

    void MatchAllChildGOPositionsAndRotations(){
        Transform[] childTransforms = GetComponentsInChildren<Transform>();
        // Applies only when the list holds one entry per transform. While entries arrive one by
        // one the callback skips, e.g. with 12 transforms nothing moves until the 12th entry.
        if(childTransforms.Length == SyncListxyRot.Count)
        {
            for(int i =0; i < SyncListxyRot.Count; i++)
            {
                // The z coordinate is set to 0; the list's third value is used as rotation
                // instead.
                childTransforms[i].position = new Vector3(SyncListxyRot[i].x, SyncListxyRot[i].y);
                childTransforms[i].localRotation = Quaternion.Euler(0, 0, SyncListxyRot[i].rot);
            }
        }
    }

    /// <summary>
    /// Ignores the operation and index and reapplies the whole list.
    /// </summary>
    void SyncListCallback(SyncList<XYRotHolder>.Operation op, int index)
    {
        MatchAllChildGOPositionsAndRotations();
    }

    void SleepAllRBs(bool sleep)
    {
        // Only puts bodies to sleep; false never wakes them.
        if (!sleep)
        {
            return;
        }
        Rigidbody2D[] rbs = GetComponentsInChildren<Rigidbody2D>();
        if (rbs != null &&  rbs.Length > 0)
        {
            foreach (Rigidbody2D rb in rbs)
            {
                rb.Sleep();
            }
        }
    }
    IEnumerator ServerEvaluateRBSleep()
    {
        yield return new WaitForSeconds(0.5f); // endure that ragdoll has fallen before checking and that clients have set up ragdolls to be in the correct positions
        // Countdown of the sleep budget, reduced by evaluationTime per check; with 10 and 0.1 the
        // check is forced after about 100 passes.
        float runningTime = maxTimeToRBSleep;
        rbs = GetComponentsInChildren<Rigidbody2D>();
        while (!rbIsSleeping)
        {
            runningTime -= evaluationTime;
            if (runningTime > 0)
            {
                // Without rigidbodies there is nothing to settle, so the ragdoll is marked asleep
                // at once.
                if (rbs == null || rbs.Length < 1)
                {
                    rbIsSleeping = true;
                    Debug.LogError("Ragdoll " + gameObject + " has no Rigidbody component on any children. Setting rbIsSleeping to true now.");
                    break;
                }
                bool rbsArePractcallyStill = true;
                foreach (Rigidbody2D rb in rbs)
                {
                    // With the threshold 0.01, a body moving faster than 0.1 units per second, or
                    // turning faster than 0.01, keeps the loop going.
                    if (rb.velocity.sqrMagnitude > minSqrVelToRBSleep)
                    {
                        rbsArePractcallyStill = false;
                        break;
                    }
                    if (Mathf.Abs(rb.angularVelocity) > minSqrVelToRBSleep)
                    {
                        rbsArePractcallyStill = false;
                        break;
                    }
                }
                if (rbsArePractcallyStill)
                {
                    // Setting rbIsSleeping inside ServerSyncFinalState ends the loop after the
                    // next wait.
                    ServerSyncFinalState();
                }
            } else
            {
                // Budget spent: the current pose is recorded even if bodies still move.
                ServerSyncFinalState();
            }
            yield return new WaitForSeconds(evaluationTime);
        }
        

    }

    // Update is called once per frame
    void Update () {
        // Runs on the server and on clients, since health is synced.
        if (health < healthPrevious)
        {

            // Only the server spawns the explosion and destroys the ragdoll; the hit effects below
            // still run this frame.
            if (health <= 0 && GetComponent<NetworkIdentity>() != null && isServer)
            {
                if (makesGore)
                {
                    GameObject goreExplosion = (GameObject)Resources.Load("obj_GoreExplosion");
                    if (goreExplosion != null)
                    {
                        Vector3 starterPos = transform.position;
                        // With more than one child, child index 1 is the origin, otherwise the
                        // root.
                        if (transform.childCount > 1)
                        {
                            starterPos = transform.GetChild(1).transform.position;
                        }
                        GameObject explosionObj = (GameObject)Instantiate(goreExplosion, starterPos, Quaternion.identity);
                        GoreExplosionBehavior exhaleGore = explosionObj.GetComponent<GoreExplosionBehavior>();
                        Collider2D myTopCol = GetComponentInChildren<Collider2D>();
                        if (myTopCol != null)
                        {
                            // Upper-left and bottom-right corners of the first child collider's
                            // bounds.
                            exhaleGore.ULPoint = new Vector2(myTopCol.bounds.center.x - myTopCol.bounds.extents.x, myTopCol.bounds.center.y + myTopCol.bounds.extents.y);
                            exhaleGore.BRPoint = new Vector2(myTopCol.bounds.center.x + myTopCol.bounds.extents.x, myTopCol.bounds.center.y - myTopCol.bounds.extents.y);
                        }
                        else
                        {
                            exhaleGore.ULPoint = (Vector2)transform.position;
                            exhaleGore.BRPoint = (Vector2)transform.position;
                        }
                        // A starting health of 5 gives 5 / 3 = 1.67, rounded to 2.
                        exhaleGore.goreAmount = Mathf.RoundToInt(originalHealth / 3f);
                        NetworkServer.Spawn(explosionObj);
                    }
                }
                NetworkServer.Destroy(gameObject);
            }
            // E.g. health 5 dropping to 2 gives 3 damage and adds 0.03 to the shake.
            float amountOfDamage = healthPrevious - health;
            vibrateAmount += 0.01f * amountOfDamage;
            
            Transform transformForGore = transform;
            if (transform.childCount > 1)
            {
                transformForGore = transform.GetChild(1);
            }
            if (makesGore)
            {
                
                
                CreateGore(transformForGore.position, (int)amountOfDamage);
            }
            TurnRed();
        }
        ShakeRagdoll();
        // Decay factor is deltaTime times 12, so at 60 frames per second about a fifth of the
        // shake is removed each frame.
        vibrateAmount = Mathf.Lerp(vibrateAmount, 0, Time.deltaTime * 60 * 0.2f);
        // Stored last so that the next frame's comparison sees this frame's health.
        healthPrevious = health;
    }

    void ShakeRagdoll()
    {
        // Index of the last child, clamped to 0..100; 0 means the root's own position is sampled.
        int startingIndex = Mathf.Clamp(transform.childCount - 1, 0, 100);
        Vector2 noiseForDisplacement = transform.position;
        if (startingIndex > 0)
        {
            noiseForDisplacement = transform.GetChild(startingIndex).position;
        }

        // Perlin noise at that child's position is mapped from 0..1 to -1..1 and scaled by
        // vibrateAmount. The same offset is added to x and y.
        float displacementAmount = (Mathf.PerlinNoise(noiseForDisplacement.x, noiseForDisplacement.y) - 0.5f) * 2f;
        displacementAmount *= vibrateAmount;
        Vector2 newPosition = new Vector2(transform.position.x + displacementAmount, transform.position.y + displacementAmount);

        transform.position = newPosition;
    }

    void ServerSyncFinalState()
    {
        rbIsSleeping = true;
        // Same transform order as MatchAllChildGOPositionsAndRotations on clients, including the
        // root.
        Transform[] childTransforms = GetComponentsInChildren<Transform>();
        for(int i = 0; i < childTransforms.Length; i++)
        {
            // The local z rotation is packed into the z slot and stored as rot.
            Vector3 appendedPosition = new Vector3(childTransforms[i].position.x, childTransforms[i].position.y, childTransforms[i].localRotation.eulerAngles.z);
            SyncListxyRot.Add(new XYRotHolder(appendedPosition.x, appendedPosition.y, appendedPosition.z));
        }

    }


    /// <summary>
    /// Works once per ragdoll: it keeps the reviver, current scale and a light, tints sprites
    /// yellow and calls Revival after 3 seconds.
    /// </summary>
    public void RevivalStart(GameObject beingRevivedBy)
    {
        if (revivable)
        {
            if (!revived)
            {
                revivedBy = beingRevivedBy;
                mySize = transform.localScale;
                instantiatedReviveLight = (GameObject)Instantiate(revivalLight, transform.position, Quaternion.identity);
                Invoke("Revival", 3);
                revived = true;
                foreach(SpriteRenderer child in mySprite)
                {
                    child.color = Color.yellow;
                }
                
            }
        }
    }
    /// <summary>
    /// If the reviver still exists, the server spawns the living body with the stored scale and the
    /// ragdoll is destroyed. Otherwise the light is removed and the sprites turn white.
    /// </summary>
    public void Revival()
    {
        if (revivedBy != null)
        {
            if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
            {
                myBody = Instantiate(livingBody, transform.position, Quaternion.identity);
                myBody.transform.localScale = mySize;
                //It is important for revived enemies to not decide if their size should be randomized because loading animations are based only on type, not size
                if (myBody.GetComponent<InteriorEnemyWalkerBehavior>() != null)
                {
                    myBody.GetComponent<InteriorEnemyWalkerBehavior>().randomizeSize = false;
                }
                NetworkManagerBehavior.myPlayerNetworking.CmdSERVERONLYSpawnInstantiatedObject(myBody);
            }
            NetworkServer.Destroy(gameObject);
        }
        else
        {
            if (instantiatedReviveLight != null)
            {
                Destroy(instantiatedReviveLight);
            }
            foreach (SpriteRenderer child in mySprite)
            {
                child.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Health only changes for hits from the local player: the server subtracts directly and a
    /// client sends a command. Any accepted hit still starts the 0.4 second cooldown.
    /// </summary>
    public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false)
    {
        if (invincible) { return; }
        if (canHit || overrideCanHit)
        {
            if (isMyPlayer)
            {
                PlayerStats.IncreaseDamage(NetworkManagerBehavior.myPlayerNetworking.gameObject, damage);
                if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
                {
                    health = health - damage;
                }
                else
                {
                    NetworkManagerBehavior.myPlayerNetworking.CmdRequestApplyDamageInteriorEnemyRagDoll(gameObject, damage);
                }
            }
            canHit = false;
            Invoke("ResetCanHit", 0.4f);
        }
    }

    public void CreateGore(Vector3 location, int damage)
    {
        if (makesGore)
        {
            // Bounds for mapping damage 5..30 onto particle size, alpha and speed.
            float maxGoreParticles = 7;
            float minGoreParticles = 4;
            float maxDamage = 30;
            float minDamage = 5;
            float maxAlpha = 0.85f;
            float minAlpha = 1f;
            float maxSize = 1f;
            float minSize = 1.2f;
            float maxSpeed = 0.9f;
            float minSpeed = 0.6f;
            // Count is x scale times y scale over 6, times 7, clamped to 4..7. A scale of 2 by 2
            // gives 4.67, rounded to 5.
            int numOfParticles = Mathf.RoundToInt(transform.lossyScale.x * transform.lossyScale.y / 6 * maxGoreParticles);
            numOfParticles = (int)Mathf.Clamp(numOfParticles, minGoreParticles, maxGoreParticles);

            // One random direction is shared by all particles in this burst; each particle's x
            // velocity is flipped to match its sign.
            float randomXDir = Random.Range(-1f, 1f);

            for (int i = 0; i < numOfParticles; i++)
            {
                GoreProducerBehavior goreProducer = ParticleFactory.GetParticle(location, ParticleType.GORE_PRODUCER) as GoreProducerBehavior;

                //make the gore move opposite sprite direction from where the attack happened
                goreProducer.velocity.x = Mathf.Sign(goreProducer.velocity.x) == Mathf.Sign(randomXDir) ? goreProducer.velocity.x : -(goreProducer.velocity.x);
                // Linear in damage and not clamped. Damage 5 gives size 1, alpha 0.85, speed 0.6;
                // damage 30 gives 1.2, 1 and 0.9; damage 55 gives size 1.4.
                goreProducer.sizeMultiplier = maxSize + ((damage - minDamage) / (maxDamage - minDamage) * (minSize - maxSize));
                goreProducer.alphaMultiplier = maxAlpha + ((damage - minDamage) / (maxDamage - minDamage) * (minAlpha - maxAlpha));
                goreProducer.maxInitialVelocityMultiplier = minSpeed + ((damage - minDamage) / (maxDamage - minDamage) * (maxSpeed - minSpeed));
            }
        }
    }

    private void ResetCanHit()
    {
        canHit = true;
    }


    public void StartDisappear()
    {
        // Blocks RevivalStart while fading.
        revived = true;
        StartCoroutine(Disappear());
    }

    IEnumerator Disappear()
    {
        // Only the first sprite's alpha ends the loop; from 1 it takes about 100 frames at 0.01
        // per frame.
        while (mySprite[0].color.a > 0)
        {
            foreach (SpriteRenderer child in mySprite)
            {
                Color opacity = child.color;
                opacity.a -= 0.01f;
                child.color = opacity;
            }
            yield return null;
        }
        // A networked ragdoll is only destroyed by the server; an unnetworked one destroys itself
        // locally.
        if (GetComponent<NetworkIdentity>() != null)
        {
            if (isServer)
            {
                NetworkServer.Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void ReturnToNormalColor()
    {
        foreach(SpriteRenderer child in mySprite)
        {
            if (child != null)
            {
                child.color = myColor;
            }
        }
    }
    /// <summary>
    /// Each sprite turns red with the alpha of myColor, and ReturnToNormalColor runs after 0.5
    /// seconds.
    /// </summary>
    public void TurnRed()
    {
        foreach(SpriteRenderer child in mySprite)
        {
            if (child != null)
            {
                child.color = Color.red;
                float prevA = this.myColor.a;
                Color myColor = Color.red;
                myColor.a = prevA;
                myColor.r = Color.red.r;
                myColor.g = Color.red.g;
                myColor.b = Color.red.b;
                child.color = myColor;
            }
        }
        Invoke("ReturnToNormalColor", 0.5f);
    }
}
