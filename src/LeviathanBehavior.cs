/*
 * Drives a leviathan enemy that, once its health falls to a set fraction, keeps leaving the screen
 * and returning through a separate forward-attack object. Only the server decides when to leave:
 * SwimOffscreen sends RpcGoOffscreen, and every client plays the exit and moves the body away.
 * When the body is far enough from the submarine, the server spawns the forward prefab linked back
 * to this object. That prefab later calls CmdComeBackOnscreen, which restores the leviathan and
 * schedules the next SwimOffscreen, so the cycle repeats.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public partial class LeviathanBehavior : NetworkBehaviour {
    public Animator myBodyAnim;
    public Animator myHeadAnim;
    public ExteriorEnemySwimmingBehavior mySwimmingBehavior;
    public ExteriorEnemyHealth myHealth;
    public Rigidbody2D myRB;
    public Transform RenderersTransform;
    public GameObject leaviathanFowardPrefab;

    [Header("Control Options")]
    public float percentHealthToPerformSpecial = .75f;
    public float minTimeBetweenForwardAttacks = 8f;
    public float maxTimeBetweenForwardAttacks = 15f;
    public float swimOffscreenRate = 1f;
    public float squaredOffscreenDist = 2500;

    [Header("For Debugging")]
    [SerializeField]
    protected bool offscreen;

    private bool leavingScreen;
    private float prevX;
    private float prevY;
    private bool startedSpawningFrontLeviathan;
    private float maxHealth;

    public void Awake () {
        // Starting health is taken as the maximum for the health-fraction check.
        maxHealth = myHealth.health;
    }

    void OnDestroy() {
        StopAllCoroutines();
    }

    void Update () {
        // Swimming is on whenever the position changed since the last frame.
        if (prevX == transform.position.x && prevY == transform.position.y)
            myBodyAnim.SetBool("Swimming", false);
        else
            myBodyAnim.SetBool("Swimming", true);

        prevX = transform.position.x;
        prevY = transform.position.y;

        // Fires once: with 400 max health and the default 0.75, the first frame at 300 or less
        // starts the cycle.
        if (!startedSpawningFrontLeviathan && myHealth.health / maxHealth <= percentHealthToPerformSpecial) {
            SwimOffscreen();
            startedSpawningFrontLeviathan = true;
        }

        // Holds rotation steady while leaving, so the straight-line exit keeps its heading.
        if (leavingScreen)
            myRB.angularVelocity = 0f;
    }


    [Command]
    public void CmdComeBackOnscreen (Vector3 position)  {
        transform.position = position;
        RenderersTransform.localScale = new Vector2(1f, .25f);
        mySwimmingBehavior.enabled = true;
        mySwimmingBehavior.ForceStartPath();
        RpcComeBackOnScreen();
        // Uses the float form of Random.Range, so with the defaults the next exit comes 8 to 15
        // seconds later.
        float time = Random.Range(minTimeBetweenForwardAttacks, maxTimeBetweenForwardAttacks);
        Invoke("SwimOffscreen", time);
    }

    [ClientRpc]
    void RpcComeBackOnScreen () {
        leavingScreen = false;
        offscreen = false;
        mySwimmingBehavior.enabled = true;
        transform.rotation = new Quaternion();
        if (GameControllerBehavior.exteriorCameraFollower != null)
            GameControllerBehavior.exteriorCameraFollower.Shake();
        // RpcGoOffscreen turned these colliders off; turning them back on makes the body hittable
        // again.
        BoxCollider2D[] boxCols = GetComponentsInChildren<BoxCollider2D>();
        CircleCollider2D[] circCols = GetComponentsInChildren<CircleCollider2D>();
        PolygonCollider2D[] polyCols = GetComponentsInChildren<PolygonCollider2D>();
        foreach(BoxCollider2D col in boxCols) {
            col.enabled = true;
        }
        foreach(CircleCollider2D col in circCols) {
            col.enabled = true;
        }
        foreach(PolygonCollider2D col in polyCols) {
            col.enabled = true;
        }
        RenderersTransform.localScale = new Vector2(1f, 0.25f);
    }

    void SwimOffscreen () {
        // Only the server starts an exit; clients follow through the RPC.
        if (isServer) {
            offscreen = true;
            mySwimmingBehavior.enabled = false;
            RpcGoOffscreen();
        }
    }

    [ClientRpc]
    void RpcGoOffscreen () {
        leavingScreen = true;
        if (mySwimmingBehavior != null)
            mySwimmingBehavior.enabled = false;
        else
            Debug.LogError("Leviathan trying to turn off swimming behavior but mySwimmingBehavior is not rigged");
        if (myHeadAnim != null)
            myHeadAnim.SetTrigger("Roar");
        else
            Debug.LogError("Leviathan trying to roar but myHeadAnim is not rigged");
        if (myBodyAnim != null)
            myBodyAnim.SetTrigger("RushOff");
        else
            Debug.LogError("Leviathan trying to rush off but myBOdyAnim is not rigged");

        BoxCollider2D[] boxCols = GetComponentsInChildren<BoxCollider2D>();
        CircleCollider2D[] circCols = GetComponentsInChildren<CircleCollider2D>();
        PolygonCollider2D[] polyCols = GetComponentsInChildren<PolygonCollider2D>();
        foreach(BoxCollider2D col in boxCols) {
            col.enabled = false;
        }
        foreach(CircleCollider2D col in circCols) {
            col.enabled = false;
        }
        foreach(PolygonCollider2D col in polyCols) {
            col.enabled = false;
        }

        // Collision stays off for the whole exit, so the leaving body can neither hit nor be hit.
        StartCoroutine(MoveOffscreen());
    }

    IEnumerator MoveOffscreen () {
        yield return new WaitForSeconds(1f);
        while(true) {
            // Moves along the object's local right in the XY plane only (the casts drop z), by
            // swimOffscreenRate units per frame.
            transform.position += (Vector3) (Vector2) transform.right * swimOffscreenRate;
            yield return null;
            // Stops once the squared distance from the submarine exceeds squaredOffscreenDist; the
            // default of 2500 is a distance of 50 units.
            if ((transform.position - GameControllerBehavior.submarine.transform.position).sqrMagnitude > squaredOffscreenDist) {
                // Every client runs this loop, but only the server spawns the forward object, so
                // it exists only once.
                if (isServer)
                    SpawnFrontLeviathan();
                break;
            }
        }
    }

    void SpawnFrontLeviathan () {
        GameObject lev = Instantiate(leaviathanFowardPrefab);
        // The forward object appears at the submarine and is given a link back, so it can later
        // return this leviathan.
        lev.transform.position = GameControllerBehavior.submarine.transform.position;
        LeviathanFrontBehavior levBehavior = lev.GetComponentInChildren<LeviathanFrontBehavior>();
        if (levBehavior != null)
            levBehavior.SetLeviathanBehavior(this);
        else
            Debug.LogError("Was not able to get reference to LeviathanFrontBehavior");
        NetworkServer.Spawn(lev);
    }
}
