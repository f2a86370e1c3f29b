/*
 * Moves water between this puddle and up to four neighbouring puddles, unless a door stands
 * between them. The component sits under the puddle object and uses the parent's PuddleBehavior
 * and PolygonCollider2D. OnRigged starts a repeating coroutine that linecasts from collider
 * corners toward each assigned neighbour and stores the hits. One second later it starts one check
 * coroutine per neighbour. Each check scans its stored hits for an object on the Door layer and,
 * if it finds none, calls TransferVolume, which compares surface heights and moves volume one unit
 * at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PuddleTriggerBehavior : MonoBehaviour
{
    PuddleBehavior myPuddleBehavior;
    PolygonCollider2D myPuddleCollider;
    GameObject myPuddle;
    public GameObject lowerLeftDoor;
    public GameObject lowerRightDoor;
    public GameObject upperLeftDoor;
    public GameObject upperRightDoor;

    /// <summary>
    /// Layer index of "Door", cached in Start. LayerMask.NameToLayer gives -1 when no such layer
    /// exists, and then no hit ever matches.
    /// </summary>
    int doorLayer;
    [SerializeField]
    LayerMask puddleLinecastLayers;

    /// <summary>
    /// Hits from the latest linecast in each direction. CastToAllDoors overwrites them and the
    /// matching Check coroutine reads them; each stays null until its first linecast runs.
    /// </summary>
    RaycastHit2D[] hitLowerLeft;
    public PuddleBehavior lowerLeftPuddleBehavior;
    RaycastHit2D[] hitLowerRight;
    public PuddleBehavior lowerRightPuddleBehavior;
    RaycastHit2D[] hitUpperLeft;
    public PuddleBehavior upperLeftPuddleBehavior;
    RaycastHit2D[] hitUpperRight;
    public PuddleBehavior upperRightPuddleBehavior;

    public float lowerLeftPuddleYPos;
    public float lowerRightPuddleYPos;
    public float upperLeftPuddleYPos;
    public float upperRightPuddleYPos;
    /// <summary>
    /// World y of collider point 0, refreshed every frame. Neighbours read it in TransferVolume to
    /// compare surface heights.
    /// </summary>
    public float myYPos;

    [SerializeField]
    public bool hitLowerLeftDoor;
    [SerializeField]
    public bool hitLowerRightDoor;
    [SerializeField]
    public bool hitUpperRightDoor;
    [SerializeField]
    public bool hitUpperLeftDoor;
    /// <summary>
    /// When set, CastToAllDoors skips this direction and the Check coroutine skips its door scan.
    /// </summary>
    [SerializeField]
    public bool dontCheckLowerLeft;
    [SerializeField]
    public bool dontCheckLowerRight;
    [SerializeField]
    public bool dontCheckUpperLeft;
    [SerializeField]
    public bool dontCheckUpperRight;

    public float yPosDiff;

    public bool grew;

    // Start is called before the first frame update
    void Start()
    {
        // The trigger is expected to be a child of the puddle; the parent supplies the behaviour
        // and collider used everywhere else.
        myPuddle = transform.parent.gameObject;
        myPuddleBehavior = myPuddle.GetComponent<PuddleBehavior>();
        myPuddleCollider = myPuddle.GetComponent<PolygonCollider2D>();

        doorLayer = LayerMask.NameToLayer("Door");
    }

    public void OnRigged()
    {
        // CastToAllDoors linecasts on its first step right away, so the one-second delay lets the
        // hit arrays fill before the checks scan them.
        Invoke("StartAllPuddleChecks", 1f);
        StartCoroutine(CastToAllDoors());
    }
    // Update is called once per frame
    void Update()
    {
        // Point 0 is in collider space and is mapped through this object's transform, giving the
        // height that neighbours compare against.
        myYPos = transform.TransformPoint(myPuddleCollider.points[0]).y;
    }

    /// <summary>
    /// dropSpawnPosition 0 spawns a drop on the left and 1 on the right; any other value spawns
    /// none.
    /// </summary>
    public void TransferVolume(PuddleBehavior neighbor, int dropSpawnPosition)
    {
        // Nothing flows unless this puddle is more than 10% above its minimum y scale.
        if ((myPuddleBehavior.transform.localScale.y > myPuddleBehavior.minYScale * 1.1))
        {
            if (!neighbor.reachedMaxVolume)
            {
                float theirYPos = neighbor.GetComponentInChildren<PuddleTriggerBehavior>().myYPos;
                yPosDiff = theirYPos - myYPos;
                // Water flows when the neighbour's surface is more than 0.05 lower, or when this
                // puddle is within 2 of its maximum y scale, even if the neighbour is level or
                // higher.
                if ((yPosDiff < -0.05f || myPuddleBehavior.transform.localScale.y - myPuddleBehavior.maxYScale >= -2f))
                {
                    float MYX_MIN = 2;
                    float MYY_MIN = 5;
                    // Neighbour fullness is its y scale plus one, divided by its maximum; the
                    // inverse used below makes emptier neighbours take more.
                    float neighborVolume = (neighbor.transform.localScale.y + 1) / neighbor.maxYScale;
                    // The amount grows with this puddle's width, height and fullness, the
                    // neighbour's emptiness and the height drop. Example: x 4, y 10, maxYScale 20,
                    // neighbour ratio 0.5 and yPosDiff -1 give 2 × 2 × 2 × 0.5 × 1 = 4. A
                    // neighbour that sits higher makes the product negative.
                    int transferAmount = (int)Mathf.Round(((myPuddleBehavior.transform.localScale.x / MYX_MIN) * ((myPuddleBehavior.transform.localScale.y / MYY_MIN)) * (1/neighborVolume) * (myPuddleBehavior.transform.localScale.y / myPuddleBehavior.maxYScale) * (yPosDiff * -1)));
                    // Limits each call to 1 to 20 units, so a zero or negative product still moves
                    // 1 unit.
                    transferAmount = Mathf.Clamp(transferAmount, 1, 20);

                    int transferCount;
                    if ((int)myPuddleBehavior.volume >= transferAmount)
                    {
                        transferCount = transferAmount;
                    }
                    else
                    {
                        // With less volume than requested, moves what is left, but at least 1 unit
                        // even when volume is 0 or below.
                        transferCount = (int)Mathf.Clamp(myPuddleBehavior.volume, 1, transferAmount);
                    }

                    for (int i = 0; i < transferCount; i++)
                    {
                        // Stops as soon as the neighbour reaches its maximum y scale, so
                        // transferCount is only an upper bound.
                        if (neighbor.transform.localScale.y < neighbor.maxYScale)
                        {
                            myPuddleBehavior.DecreaseVolume();
                            neighbor.Increasevolume();
                        }
                        else
                        {
                            break;
                        }
                    }

                    // A drop of 0.6 or more calls the drop spawner for the chosen side, unless an
                    // upper-left neighbour is assigned.
                    if(yPosDiff <= -0.6f && upperLeftPuddleBehavior == null)
                    {
                        if(dropSpawnPosition == 0)
                        {
                            myPuddleBehavior.SpawnWaterDropLeft();
                        }
                        else if(dropSpawnPosition == 1)
                        {
                            myPuddleBehavior.SpawnWaterDropRight();
                        }
                    }
                }
            }
        }
    }

    IEnumerator CastToAllDoors()
    {
        // The interval is picked once per coroutine start, between 0.1 and 0.2 seconds, and the
        // same WaitForSeconds is reused on every loop.
        float linecastTimer = Random.Range(.1f, .2f);
        WaitForSeconds linecastWaitForSeconds = new WaitForSeconds(linecastTimer);

        // Loops while the object is active; Unity also stops coroutines when their object is
        // deactivated.
        while (gameObject.activeSelf)
        {
            if (lowerLeftPuddleBehavior != null && !dontCheckLowerLeft)
            {
                // The lower-left line runs from 1 unit above collider point 3 to 2.5 units left of
                // that point, at the point's own height.
                Vector2 startUpPoint = transform.TransformPoint(myPuddleCollider.points[3]);
                startUpPoint = new Vector2(startUpPoint.x, startUpPoint.y + 1);
                Vector2 endDownPoint = transform.TransformPoint(myPuddleCollider.points[3]);
                endDownPoint = new Vector2(endDownPoint.x - 2.5f, endDownPoint.y);
                hitLowerLeft = Physics2D.LinecastAll(startUpPoint, endDownPoint, puddleLinecastLayers);
                // A debug drawing only; it has no effect on the hits.
                Debug.DrawLine(startUpPoint, endDownPoint);
            }
            if (lowerRightPuddleBehavior != null && !dontCheckLowerRight)
            {
                // The lower-right line runs from 0.4 above point 2 to 2.5 units right of it.
                Vector2 startUpPoint = transform.TransformPoint(myPuddleCollider.points[2]);
                startUpPoint = new Vector2(startUpPoint.x, startUpPoint.y + 0.4f);
                Vector2 endDownPoint = transform.TransformPoint(myPuddleCollider.points[2]);
                endDownPoint = new Vector2(endDownPoint.x + 2.5f, endDownPoint.y);
                hitLowerRight = Physics2D.LinecastAll(startUpPoint, endDownPoint, puddleLinecastLayers);
                Debug.DrawLine(startUpPoint, endDownPoint);
            }
            if (upperLeftPuddleBehavior != null && !dontCheckUpperLeft)
            {
                // The upper-left line runs from 0.4 above point 4 to 3 units left and 1 unit down.
                Vector2 startUpPoint = transform.TransformPoint(myPuddleCollider.points[4]);
                startUpPoint = new Vector2(startUpPoint.x, startUpPoint.y + 0.4f);
                Vector2 endDownPoint = transform.TransformPoint(myPuddleCollider.points[4]);
                endDownPoint = new Vector2(endDownPoint.x - 3f, endDownPoint.y - 1f);
                hitUpperLeft = Physics2D.LinecastAll(startUpPoint, endDownPoint, puddleLinecastLayers);
                Debug.DrawLine(startUpPoint, endDownPoint);
            }
            if (upperRightPuddleBehavior != null && !dontCheckUpperRight)
            {
                // The upper-right line runs from 0.4 above point 1 to 3 units right and 1 unit
                // down.
                Vector2 startUpPoint = transform.TransformPoint(myPuddleCollider.points[1]);
                startUpPoint = new Vector2(startUpPoint.x, startUpPoint.y + 0.4f);
                Vector2 endDownPoint = transform.TransformPoint(myPuddleCollider.points[1]);
                endDownPoint = new Vector2(endDownPoint.x + 3, endDownPoint.y - 1f);
                hitUpperRight = Physics2D.LinecastAll(startUpPoint, endDownPoint, puddleLinecastLayers);
                Debug.DrawLine(startUpPoint, endDownPoint);
            }
            yield return linecastWaitForSeconds;
        }
    }

    /// <summary>
    /// Starts one check for each assigned neighbour; unassigned directions get none.
    /// </summary>
    public void StartAllPuddleChecks()
    {
        if (lowerLeftPuddleBehavior != null)
        {
            StartCoroutine(CheckLowerLeftPuddle());
        }
        if (lowerRightPuddleBehavior != null)
        {
            StartCoroutine(CheckLowerRightPuddle());
        }
        if (upperLeftPuddleBehavior != null)
        {
            StartCoroutine(CheckUpperLeftPuddle());
        }
        if (upperRightPuddleBehavior != null)
        {
            StartCoroutine(CheckUpperRightPuddle());
        }
    }

    /// <summary>
    /// Does its work in a single step and ends after one frame. A door in the latest lower-left
    /// hits blocks the transfer, while with dontCheckLowerLeft set the scan is skipped and the
    /// transfer goes ahead.
    /// </summary>
    public IEnumerator CheckLowerLeftPuddle()
    {
        if (lowerLeftPuddleBehavior != null)
        {
            // Reset so that a door seen on an earlier check does not block this one.
            hitLowerLeftDoor = false;
            if (!dontCheckLowerLeft)
            {
                foreach (RaycastHit2D hit in hitLowerLeft)
                {
                    if (hit.transform.gameObject.layer == doorLayer)
                    {
                        hitLowerLeftDoor = true;
                        // Records only the first door found; once the field is set, later doors
                        // leave it as it is.
                        if (lowerLeftDoor == null)
                        {
                            lowerLeftDoor = hit.transform.gameObject;
                        }
                        break;
                    }
                }
            }

            if (!hitLowerLeftDoor)
            {
                TransferVolume(lowerLeftPuddleBehavior, 0);
            }
        }
        yield return null;
    }
    public IEnumerator CheckLowerRightPuddle()
    {
        if (lowerRightPuddleBehavior != null)
        {
            hitLowerRightDoor = false;
            if (!dontCheckLowerRight)
            {
                foreach (RaycastHit2D hit in hitLowerRight)
                {
                    if (hit.transform.gameObject.layer == doorLayer)
                    {
                        hitLowerRightDoor = true;
                        if (lowerRightDoor == null)
                        {
                            lowerRightDoor = hit.transform.gameObject;
                        }
                        break;
                    }
                }
            }

            if (!hitLowerRightDoor)
            {
                TransferVolume(lowerRightPuddleBehavior, 1);
            }
        }
        yield return null;
    }
    public IEnumerator CheckUpperLeftPuddle()
    {
        if (upperLeftPuddleBehavior != null)
        {
            hitUpperLeftDoor = false;
            if (!dontCheckUpperLeft)
            {
                foreach (RaycastHit2D hit in hitUpperLeft)
                {
                    if (hit.transform.gameObject.layer == doorLayer)
                    {
                        hitUpperLeftDoor = true;
                        if (upperLeftDoor == null)
                        {
                            upperLeftDoor = hit.transform.gameObject;
                        }
                        break;
                    }
                }

                // Unlike the lower checks, this transfer sits inside the dontCheckUpperLeft test,
                // so setting that flag stops upper-left flow entirely.
                if (!hitUpperLeftDoor)
                {
                    TransferVolume(upperLeftPuddleBehavior, 0);
                }
            }
        }
        yield return null;
    }
    public IEnumerator CheckUpperRightPuddle()
    {
        if (upperRightPuddleBehavior != null)
        {
            hitUpperRightDoor = false;
            if (!dontCheckUpperRight)
            {
                foreach (RaycastHit2D hit in hitUpperRight)
                {
                    if (hit.transform.gameObject.layer == doorLayer)
                    {
                        hitUpperRightDoor = true;
                        if (upperRightDoor == null)
                        {
                            upperRightDoor = hit.transform.gameObject;
                        }
                        break;
                    }
                }

                // As with upper-left, dontCheckUpperRight stops the transfer as well as the scan.
                if (!hitUpperRightDoor)
                {
                    TransferVolume(upperRightPuddleBehavior, 1);
                }
            }
        }
        yield return null;
    }
}
