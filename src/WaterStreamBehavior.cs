/*
 * A networked falling water stream stretches downward until it reaches the puddle beneath it, then
 * feeds that puddle at a rate tied to the health of the object it broke from. Start runs two
 * coroutines: one finds the puddle with a single downward linecast, and the other keeps calling
 * Increasevolume. LateUpdate grows or shrinks the stream's height and copies the break parent's
 * width. The break parent is set through SetBreakParent and reaches clients through the
 * syncBreakParent SyncVar, its hook, and the serialization members at the end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public partial class WaterStreamBehavior : NetworkBehaviour
{
    public Collider2D[] stuffColliding;
    public BoxCollider2D myCollider;
    public LayerMask waterLayer;

    [SyncVar(hook = "SyncBreakParent")] private GameObject syncBreakParent;
    private GameObject breakParent;
    private NetworkInstanceId ___syncBreakParentNetId;
    [Range(0.01f, 0.5f)] public float baseFillInterval = 3;
    public float myYScale;
    public bool isGrounded;
    [Range(0.001f, 0.03f)]
    public float growRate;
    public PuddleBehavior myPuddle;
    private PolygonCollider2D myPuddleCollider;
    private BreakBehavior breakBehavior;

    private bool breakParentSet;

    void Awake()
    {
        myCollider = GetComponent<BoxCollider2D>();
    }
    
    void OnDisable()
    {
        StopAllCoroutines();
        CancelInvoke();
    }
    
    public override void OnStartClient()
    {
        base.OnStartClient();
        // Clients apply whatever break parent arrived with the spawn data.
        SyncBreakParent(syncBreakParent);
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        // If SetBreakParent ran before the object spawned, its value is copied into the SyncVar so
        // clients receive it.
        if (breakParent != null)
        {
            syncBreakParent = breakParent;
        }
    }

    // Use this for initialization
    void Start()
    {
        myYScale = transform.localScale.y;
        StartCoroutine(FillPuddle());
        StartCoroutine(LinecastForPuddleBeneathMe());
    }

    public void SetBreakParent(GameObject o)
    {
        breakParent = o;
        breakBehavior = o.GetComponent<BreakBehavior>();
        breakParentSet = true;
    }

    private void SyncBreakParent(GameObject o)
    {
        // The server keeps the fields set by SetBreakParent; only clients take values from the
        // hook.
        if (!isServer)
        {
            syncBreakParent = o;
            breakParent = o;
            // A null parent clears breakBehavior, so FillPuddle falls back to its default health.
            breakBehavior = o != null ? o.GetComponent<BreakBehavior>() : null;
            breakParentSet = true;
        }
    }
    
    void LateUpdate()
    {
        myYScale = transform.localScale.y;

        float myBottom = myCollider.bounds.min.y;
        
        float groundHeight = myBottom;
        if (myPuddleCollider != null)
        {
            // Ground height is the puddle's y plus the mean y of its first two polygon points. A
            // puddle at y = 2 with points at -1 and 0 gives 1.5.
            groundHeight = ((myPuddle.transform.position.y + myPuddleCollider.points[0].y) +
                            (myPuddle.transform.position.y + myPuddleCollider.points[1].y))/2;
        }
        
        // Until a puddle is found, groundHeight equals myBottom, so the stream counts as grounded
        // and shrinks.
        isGrounded = myBottom <= groundHeight;

        // Airborne, the stream grows by growRate per frame up to a y scale of 10. Grounded, it
        // shrinks by a fifth of that rate down to 0.5.
        if (!isGrounded && myYScale < 10)
        {
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + (growRate),
                transform.localScale.z);
        }
        else if (transform.localScale.y > 0.5f)
        {
            transform.localScale = new Vector3(transform.localScale.x,
                transform.localScale.y - (growRate / 5),
                transform.localScale.z);
        }

        if (breakParent != null)
        {
            // Width follows the break parent's x scale, and z is forced to 1.
            transform.localScale = new Vector3(breakParent.transform.localScale.x, transform.localScale.y, 1.0f);
        }
    }

    IEnumerator FillPuddle()
    {
        while (true)
        {
            if (myPuddle != null)
            {
                myPuddle.Increasevolume();
            }

            // Without a BreakBehavior, a health of 30 is assumed.
            float healthComponent = 30;
            if (breakBehavior != null)
            {
                healthComponent = breakBehavior.health;
            }

            // Interval = baseFillInterval / (health + 1). With base 3 and health 30 that is about
            // 0.097 s, so healthier parents fill the puddle faster.
            float finalYieldTime = (baseFillInterval / (healthComponent + 1));

            yield return new WaitForSeconds(finalYieldTime);
        }
    }

    IEnumerator LinecastForPuddleBeneathMe()
    {
        // The stream waits three frames before its only linecast, so a puddle that appears later
        // is never picked up.
        yield return null;
        yield return null;
        yield return null;

        RaycastHit2D[] hitsArray = Physics2D.LinecastAll(transform.position,
            new Vector2(transform.position.x, transform.position.y - 30f), waterLayer);

        // The first hit in the array tagged "Puddle" is used; later hits are ignored.
        foreach (RaycastHit2D hit in hitsArray)
        {
            if (hit.collider != null && hit.collider.gameObject.tag == "Puddle")
            {
                myPuddle = hit.collider.gameObject.GetComponent<PuddleBehavior>();
                myPuddleCollider = myPuddle.gameObject.GetComponent<PolygonCollider2D>();
                break;
            }
        }
    }

    private void UNetVersion()
    {
    }

    public GameObject NetworksyncBreakParent
    {
        get
        {
            return syncBreakParent;
        }
        set
        {
            // On a host, the hook runs directly, and the guard prevents a re-entrant call.
            // SetSyncVarGameObject then stores the object and its net id and marks dirty bit 1.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SyncBreakParent(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVarGameObject(value, ref syncBreakParent, 1u, ref ___syncBreakParentNetId);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // A full write sends the object without a dirty mask, matching the initialState branch of
        // OnDeserialize.
        if (forceAll)
        {
            writer.Write(syncBreakParent);
            return true;
        }
        bool flag = false;
        // Otherwise the dirty mask is written first, then the object if bit 1 is set. The return
        // value tells whether anything changed.
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(syncBreakParent);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            // The initial state holds only the net id; PreStartClient resolves it to an object.
            ___syncBreakParentNetId = reader.ReadNetworkId();
            return;
        }
        // Delta updates read the mask and pass a changed object through the hook.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            SyncBreakParent(reader.ReadGameObject());
        }
    }

    public override void PreStartClient()
    {
        // The stored id is resolved to a local object and assigned through the property, so the
        // hook runs on the client.
        if (!___syncBreakParentNetId.IsEmpty())
        {
            NetworksyncBreakParent = ClientScene.FindLocalObject(___syncBreakParentNetId);
        }
    }
}
