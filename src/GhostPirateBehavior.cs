using UnityEngine;

public partial class GhostPirateBehavior : MonoBehaviour
{
    public Animator myAnimator;

    //Target variables
    public float targetX;     //horizontal target position

    //Movement speed
    public float walkSpeed;
    public float sightDistance;
    public LayerMask myLayerMask;

    public float minScale;
    public float maxScale;
    public bool aggroed;

    private float myXScale;
    private GameObject myChild;
    private GameObject myTarget;
    private Vector3 targetLocation;
    private Vector3 rightXScale;
    private Vector3 leftXScale;

	void Awake ()
    {
        //Register child
        myChild = GameObject.Find("GhostPirateParent");

        // Awake overwrites myAnimator, minScale and maxScale, so inspector values for these are
        // discarded.
        myAnimator = GetComponentInChildren<Animator>();

        minScale = 0.5f;
        maxScale = 1f;
        // Flipping later sets the scale to exactly ±1, so any other starting scale is lost on the
        // first flip.
        myXScale = this.transform.localScale.x;

        rightXScale = new Vector3 (1, 1, 1);
        leftXScale = new Vector3 (-1, 1, 1);
    }

    void Start ()
    {
        // Inspector values are replaced here. After the first attack pause, WalkSpeedReset sets
        // 0.5, so 0.7 applies only until then.
        walkSpeed = 0.7f;
        sightDistance = 8;
        // TargetUpdate reschedules itself every second. Until its first run the pirate targets
        // itself and idles.
        Invoke("TargetUpdate", 1f);
	}
	
	void Update ()
    {
        //If there is no player to target, target ourselves and idle
        if (myTarget == null)
        {
            // When the pirate targets itself, targetX equals its own x, so neither flip branch
            // runs and facing is kept.
            myTarget = this.gameObject;
            myAnimator.SetBool("Idle", true);
        }
        //Create target coordinates and move towards them
        targetLocation = myTarget.transform.position;

        targetX = targetLocation.x;

        //Flip to face target
        if (targetX > this.transform.position.x)
        {
            if (this.transform.localScale.x != 1)
            {
                this.transform.localScale = rightXScale;
            }
        }
        if (targetX < this.transform.position.x)
        {
            if (this.transform.localScale.x != -1)
            {
                this.transform.localScale = leftXScale;
            }
        }
    }
    void FixedUpdate()
    {


        //Raycast to look for player. We want it to use lockon but keep moving thusly when obstacles are in the way only
        RaycastHit2D ray;

        // Uses targetLocation from the last Update. The pirate moves only when the first collider
        // in myLayerMask within sightDistance is tagged Player.
        ray = Physics2D.Raycast(transform.position, targetLocation - transform.position, sightDistance, myLayerMask);
        Debug.DrawRay(transform.position, targetLocation - transform.position);

        //If the raycast hit nothing
        if (ray.collider == null)
        {
            return;
        }
        
        if (ray.transform.tag == "Player") //Raycasted to an object that is a player
        {
            myAnimator.SetBool("Idle", false);
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the step is
            // walkSpeed per second of physics time.
            transform.position = Vector3.MoveTowards(transform.position, myTarget.transform.position, walkSpeed * Time.deltaTime);
        }
        else
        {
            myAnimator.SetBool("Idle", true);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            myAnimator.SetTrigger("Attack");
            walkSpeed = 0;
            // A walkSpeed of zero freezes movement for the 0.7 s attack.
            Invoke("WalkSpeedReset", 0.7f);
        }
    }

    void WalkSpeedReset ()
    {
        walkSpeed = 0.5f;
    }

    GameObject FindClosestPlayer ()
    {
        GameObject[] gos;

        //Look for all player objects in the scene and place them in an array
        gos = GameObject.FindGameObjectsWithTag("Player");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;

        //Cycle through the array. Upon spotting an object closer than our initial Infinity, reassign.
        //Repeat until the shortest distance (closest object to us) is determined.
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            // Squared distance is enough for ordering. With no players the result is null, and
            // Update then targets self.
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }

        //Return the target for the function
        return closest;
    }

    void TargetUpdate()
    {
        myTarget = FindClosestPlayer();
        Invoke("TargetUpdate", 1f);
    }



}
