/*
 * Moves an NPC walker, on the server only, toward a followed transform using an A* policy, and
 * turns the chosen action into directional input and then into Rigidbody2D velocity.
 * SetDestination starts the UpdateDestination coroutine, which every followSampleTime seconds
 * picks a point beside the target and requests a path; PathCallback stores the returned policy and
 * sets hasPath. Update reads the action for the current grid square, overrides it for forced
 * squares, stalls and walls, and passes the resulting flags to MovementUpdate, which sets the
 * input axes. FixedUpdate runs the overlap checks on every peer, applies the axes and jumps on the
 * server, and drives the walking animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class PathfindingWalkerBehavior : MonoBehaviour
{
    [Header("Needs to be Rigged")]
    public Animator walkAnimator;
    public LayerMask wallCheckLayers;
    public LayerMask groundCheckLayers;
    public LayerMask ladderCheckLayers;
    public Rigidbody2D rb;
    /// <summary>
    /// These transforms are used only as overlap-box corners: blr and bul bound the feet box for
    /// the ground and ladder checks, lul and llr the left wall box, and rul and rlr the right wall
    /// box.
    /// </summary>
    public Transform blr;
    public Transform bul;
    public Transform lul;
    public Transform llr;
    public Transform rul;
    public Transform rlr;

    //Control Options
    [Header("Control Options")]
    public float moveSpeedScalar = 3.5f;
    public float jumpForce = 300f;
    /// <summary>
    /// This is the number of consecutive Updates spent in the same grid square before a random
    /// action replaces the policy action.
    /// </summary>
    public int numFramesNotMovingUntilRandom = 8;
    /// <summary>
    /// This is the horizontal offset from the followed transform that GetViableSurroundingPoints
    /// uses as a candidate destination.
    /// </summary>
    public float followDistance = 2.0f;
    /// <summary>
    /// This is the number of seconds between destination resamples and path requests in
    /// UpdateDestination.
    /// </summary>
    public float followSampleTime = 0.7f;
    /// <summary>
    /// When the walker is in the destination's grid column, a vertical gap larger than this presses
    /// up or down.
    /// </summary>
    public float duck_jumpThreshold = 0.15f;

    //Debug
    [Header("Debug")]
    public Transform transformFollowing = null;

    private bool reachedTarget = true;
    public bool jumping;
    public int numFramesNotMoving = 0;
    /// <summary>
    /// In this class this value only caps numFramesSinceLastVelocityChange at numFramesBeforeFlip +
    /// 1.
    /// </summary>
    public int numFramesBeforeFlip = 15;

    bool hasPath = false;
    private AStar.AStarGrid curGrid;
	private AStar astar;
    private AStar.Action[,] myPolicy;
    /// <summary>
    /// This holds the walker's square and the destination square from the last Update whose action
    /// was None. A new FindPath is skipped while both squares are unchanged, so a stuck walker does
    /// not request the same path every frame.
    /// </summary>
    private NPC_Module_Pathfinding.LastFailedAStarAttempt lastFailedAttempt = new NPC_Module_Pathfinding.LastFailedAStarAttempt(null, null);
    /// <summary>
    /// When this is true, the walker halts as soon as it shares a grid square with the destination.
    /// </summary>
    private bool continuouslyFollow = true;
    /// <summary>
    /// This is the square from the previous Update that had a path, and it is compared against the
    /// current square to count frames without progress.
    /// </summary>
    private AStar.AStarGrid.GridSquare prevSquare;
    private Vector2 destination;
    /// <summary>
    /// This is the position at the end of the previous FixedUpdate, and clients use the difference
    /// from it as their horizontal velocity.
    /// </summary>
    private Vector3 lastPos;

    //Actor "Physics"
    private bool grounded = false;
    private bool touchingWallLeft = false;
    private bool touchingWallRight = false;
    public bool touchingLadder = false;

    public int numFramesSinceLastVelocityChange = 0;
    public float lastVelocityDirection = 0;

    //Animation
    int animationWalkingIndex;
    float jumpTimer = 0.1f;

    //Input Manager
    float inputHAxis = 0;
    float inputVAxis = 0;
    /// <summary>
    /// Only horizontal movement is multiplied by this factor, so with the defaults the walker runs
    /// at 3.5 * 1.3 = 4.55 units per second, while ladder climbing uses moveSpeedScalar alone.
    /// </summary>
    float speedFactor = 1.3f;

    /// <summary>
    /// Keeping this handle lets SetDestination stop the previous follow loop before it starts
    /// another one.
    /// </summary>
    Coroutine updateDestCoroutine = null;

    void Start()
    {
		astar = GameControllerBehavior.Astar;
        // Hashing the name once lets FixedUpdate set the parameter by id on every physics step.
        animationWalkingIndex = Animator.StringToHash("walking");
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        CancelInvoke();
    }

    /// <summary>
    /// This receives the policy produced by astar.FindPath and sets hasPath, which is the flag
    /// Update checks before it acts on any policy.
    /// </summary>
    void PathCallback(AStar.Action[,] policy)
    {
        hasPath = true;
        myPolicy = policy;
    }

    /// <summary>
    /// Clients ignore this call. The astar reference is fetched again because this method can run
    /// before Start has assigned it. curGrid starts as astar.subGrid so that the first
    /// GetViableSurroundingPoints call has a grid to test against.
    /// </summary>
    public void SetDestination(Transform transf, bool continuouslyFollow)
    {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            this.continuouslyFollow = continuouslyFollow;
            destination = transf.position;
            transformFollowing = transf;
            reachedTarget = false;

            if (updateDestCoroutine != null)
            {
                StopCoroutine(updateDestCoroutine);
            }

            if (astar == null)
            {
                astar = GameControllerBehavior.Astar;
            }
            curGrid = astar.subGrid;
            updateDestCoroutine = StartCoroutine(UpdateDestination());
        }
    }

    void Update()
    {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            //Reset Input Axis
            jumping = false;

            bool left = false;
            bool right = false;
            bool up = false;
            bool down = false;
            bool noPath = false;
            AStar.Action action = AStar.Action.None;
            AStar.AStarGrid.GridSquare myGridSquare = null;
            AStar.AStarGrid.GridSquare destGridSquare = null;
            // With a grid and a policy, the walker reaches its goal when it stands in the
            // destination's square while continuously following, so the input is cleared and the
            // rest of the frame is skipped.
            if(curGrid != null && myPolicy != null)
            {
                action = AStar.GetActionAtPoint(transform.position, curGrid, myPolicy);
                myGridSquare = curGrid.GetSquare(transform.position);
                destGridSquare = curGrid.GetSquare(destination);
                if(destGridSquare != null)
                {
                    if (myGridSquare != null && myGridSquare.position.x == destGridSquare.position.x && myGridSquare.position.y == destGridSquare.position.y && continuouslyFollow)
                    {
                        MovementUpdate(false, false, false, false);
                        return;
                    }
                }
            }

			// The action is None when there is no grid or policy yet, or when the policy gives no
			// move at this point; in those cases a new path request is considered.
			if (action == AStar.Action.None)
            {
                if (curGrid != null)
                {
                    myGridSquare = curGrid.GetSquare(transform.position);
                    destGridSquare = curGrid.GetSquare(destination);
                }
                // A path is requested when the destination square exists and no earlier record
                // exists, the grid or the walker's square is missing, or either square's index has
                // changed since the last None frame. Otherwise, if no policy exists, the walker
                // marks noPath.
                if (destGridSquare != null &&
                    (lastFailedAttempt.myGridSquare == null || lastFailedAttempt.destGridSquare == null || curGrid == null || myGridSquare == null ||
                    (lastFailedAttempt.myGridSquare != null && lastFailedAttempt.destGridSquare != null) && (
                     lastFailedAttempt.myGridSquare.xIndex != myGridSquare.xIndex ||
                     lastFailedAttempt.myGridSquare.yIndex != myGridSquare.yIndex ||
                     lastFailedAttempt.destGridSquare.xIndex != destGridSquare.xIndex ||
                     lastFailedAttempt.destGridSquare.yIndex != destGridSquare.yIndex
                     )))
                {
                    hasPath = false;
                    // The two flags passed to FindPath depend on the walker's height: the first is
                    // true below y = 70, and the second is true above y = 70 and only while
                    // AIDMBehavior.inCiv holds. At exactly y = 70 both flags are false.
                    astar.FindPath(transform.position, destination, out curGrid, transform.position.y < 70f, transform.position.y > 70f && AIDMBehavior.inCiv, out myPolicy, new AStar.PathfindingCallback(PathCallback));
                }
                else if (myPolicy == null)
                {
                    //Cant find path nowhere to move
                    noPath = true;
                }
                // The squares are recorded on every None frame, whether or not a path was
                // requested, so the next frame compares against these squares.
                lastFailedAttempt.myGridSquare = myGridSquare;
                lastFailedAttempt.destGridSquare = destGridSquare;
            }
            if (hasPath)
            {
                AStar.AStarGrid.GridSquare mySquare = curGrid.GetSquare(transform.position);
                if (noPath == false && mySquare != null) {
                    // A ForcedAction square overrides the policy, but only when it carries a
                    // non-None action.
                    if (mySquare.GetBlockType() == AStar.AStarGrid.BlockType.ForcedAction)
                    {
                        if (mySquare.ForcedAction != AStar.Action.None)
                        {
                            action = mySquare.ForcedAction;
                        }
                    }
                    // Staying in the same square increments the stall counter. After
                    // numFramesNotMovingUntilRandom frames (8 by default), and only when the
                    // destination differs in both x index and y index, a new random direction is
                    // drawn on every frame with a 25% chance each. For example, a value of 0.6
                    // gives Down.
                    if (prevSquare != null && mySquare.xIndex == prevSquare.xIndex && mySquare.yIndex == prevSquare.yIndex)
                    {
                        AStar.AStarGrid.GridSquare destSquare = curGrid.GetSquare(destination);
                        numFramesNotMoving += 1;
                        if (destSquare != null && numFramesNotMoving >= numFramesNotMovingUntilRandom && destSquare.xIndex != mySquare.xIndex && destSquare.yIndex != mySquare.yIndex)
                        {
                            float randomDirection = UnityEngine.Random.value;
                            if (randomDirection < 0.25f)
                            {
                                action = AStar.Action.Left;
                            }
                            else if (randomDirection < 0.5f)
                            {
                                action = AStar.Action.Right;
                            }
                            else if (randomDirection < 0.75f)
                            {
                                action = AStar.Action.Down;
                            }
                            else
                            {
                                action = AStar.Action.Up;
                            }
                        }
                    }
                    else
                    {
                        // Entering a new square resets the stall count.
                        numFramesNotMoving = 0;
                    }
                }
                prevSquare = mySquare;


                // Pushing into a wall is replaced by a diagonal toward the destination's height:
                // Up is added when the destination is higher, and Down otherwise. The up flag can
                // then trigger a jump.
                if (action == AStar.Action.Right && touchingWallRight)
                {
                    //blocked
                    if (destination.y > transform.position.y)
                    {
                        action = AStar.Action.UpRight;
                    }
                    else
                    {
                        action = AStar.Action.DownRight;
                    }
                }
                else if (action == AStar.Action.Left && touchingWallLeft)
                {
                    //blocked
                    if (destination.y > transform.position.y)
                    {
                        action = AStar.Action.UpLeft;
                    }
                    else
                    {
                        action = AStar.Action.DownLeft;
                    }
                }

                switch (action)
                {
                    case AStar.Action.Down:
                        down = true;
                        break;
                    case AStar.Action.DownLeft:
                        down = true; left = true;
                        break;
                    case AStar.Action.DownRight:
                        down = true; right = true;
                        break;
                    case AStar.Action.Left:
                        left = true;
                        break;
                    case AStar.Action.Right:
                        right = true;
                        break;
                    case AStar.Action.Up:
                        up = true;
                        break;
                    case AStar.Action.UpLeft:
                        up = true; left = true;
                        break;
                    case AStar.Action.UpRight:
                        up = true; right = true;
                        break;
                    default:
                        break;
                }
                // With no action and a destination in a different square, the walker presses down.
                // The squares are compared by reference.
                if (action == AStar.Action.None)
                {
                    AStar.AStarGrid.GridSquare myCurSquare = curGrid.GetSquare(transform.position);
                    AStar.AStarGrid.GridSquare destCurSquare = curGrid.GetSquare(destination);
                    if (myCurSquare != destCurSquare)
                    {
                        down = true;
                    }
                }
            }

            //Jump up onto platforms
            if (curGrid != null)
            {
                AStar.AStarGrid.GridSquare myCurSquare = curGrid.GetSquare(transform.position);
                AStar.AStarGrid.GridSquare destCurSquare = curGrid.GetSquare(destination);
                // This step runs even without a path. In the destination's column, a gap above the
                // threshold presses up when the walker is below the destination and down when it
                // is above. For example, a gap of 0.1 with a threshold of 0.15 does nothing.
                if (destCurSquare != null && myCurSquare != null && myCurSquare.xIndex == destCurSquare.xIndex)
                {
                    float yDiff = Mathf.Abs(transform.position.y - destination.y);
                    if (yDiff > duck_jumpThreshold)
                    {
                        if (transform.position.y < destination.y)
                        {
                            up = true;
                        }
                        else
                        {
                            down = true;
                        }
                    }
                }
            }

            // The timer counts down to zero here, and FixedUpdate only jumps when it reaches zero,
            // after which it is reset to 0.5 s. This limits the walker to one jump per half
            // second.
            jumpTimer -= Time.deltaTime;
            if (jumpTimer < 0)
            {
                jumpTimer = 0;
            }

            // Up becomes a jump only when the walker is grounded and off a ladder; on a ladder, up
            // instead becomes climbing through inputVAxis.
            if (up && grounded && touchingLadder == false)
            {
                jumping = true;
            }
            else
            {
                jumping = false;
            }

            MovementUpdate(left, right, up, down);
        }
        
    }

    void FixedUpdate()
    {
        CheckTouchingWallLeft();
        CheckTouchingWallRight();
        CheckTouchingGround();
        CheckTouchingLadder();

        // Gravity is turned off on a ladder so that the vertical velocity set below holds the
        // walker still when inputVAxis is 0.
        if (touchingLadder)
        {
            rb.gravityScale = 0;            
        }
        else
        {
            rb.gravityScale = 1;
        }

        float newVelocityX = 0f;

        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            newVelocityX = inputHAxis * moveSpeedScalar * speedFactor;
        }
        else
        {
            // Clients derive this value from the position change per physics step, which is in
            // units per step rather than per second; here it only decides direction and the
            // walking animation.
            newVelocityX = transform.position.x - lastPos.x;
        }

        // The clamp removes velocity directed into a touching wall and adds a 1% push back. For
        // example, -4.55 against the left wall becomes -4.55 + 4.55 * 1.01 = 0.0455, while
        // velocity away from the wall is unchanged. The left wall is checked first.
        if (touchingWallLeft)
        {
            newVelocityX += Mathf.Abs(Mathf.Min(newVelocityX, 0f)) * 1.01F;
        }
        else if (touchingWallRight)
        {
            newVelocityX += -1.01f * Mathf.Max(newVelocityX, 0f);
        }
        

        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            rb.velocity = new Vector2(newVelocityX, rb.velocity.y);
            // Zeroing the rotation and angular velocity keeps the body upright after collisions.
            rb.angularVelocity = 0; rb.rotation = 0;
        }

        // Mathf.Sign returns 1 for 0, so standing still counts as the positive direction. The
        // counter tracks consecutive steps in one direction and is capped at 16 with the defaults.
        if (Mathf.Sign(newVelocityX) != lastVelocityDirection)
        {
            numFramesSinceLastVelocityChange = 0;
        }
        else {
            numFramesSinceLastVelocityChange = Mathf.Min(numFramesSinceLastVelocityChange + 1, numFramesBeforeFlip + 1);
        }
        lastVelocityDirection = Mathf.Sign(newVelocityX);
        

        /*Animation*/
        if (newVelocityX > 0) {
            // Both directions set the same walking flag; only zero horizontal velocity clears it.
            walkAnimator.SetBool(animationWalkingIndex, true);
        }
        else if (newVelocityX < 0)
        {
            walkAnimator.SetBool(animationWalkingIndex, true);
        }
        else {
            walkAnimator.SetBool(animationWalkingIndex, false);

        }

        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            /*Jump*/
            if (jumping && jumpTimer <= 0) {
                // The impulse is applied along the object's up axis, and the 0.5 s timer blocks
                // the next jump until Update has counted it back down.
                rb.AddForce(transform.up * jumpForce, ForceMode2D.Impulse);
                jumpTimer = 0.5f;
            }
            /*Vertical Movement For Ladders*/
            if (touchingLadder)
            {
                // On a ladder, this overwrites the vertical velocity, including any jump impulse
                // applied in the same step, at moveSpeedScalar without speedFactor.
                rb.velocity = new Vector2(rb.velocity.x, inputVAxis * moveSpeedScalar);
            }
        }

        // The position is stored after every change in this step so that the next client step
        // measures the movement between physics steps.
        lastPos = transform.position;
    }

    /// <summary>
    /// Left wins when both left and right are set. Vertical input is kept only when the walker is
    /// grounded or on a ladder, based on the state from the last FixedUpdate, so up or down in
    /// mid-air yields 0.
    /// </summary>
    private void MovementUpdate(bool left, bool right, bool up, bool down)
    {
        //Set input axis
        inputHAxis = 0;
        inputVAxis = 0;

        inputHAxis = left ? -1 : right ? 1 : 0;

        //Vertical Movement Only For Ladders
        if (grounded || touchingLadder)
        {
            inputVAxis = up ? 1 : down ? -1 : 0;
        }
    }

    /// <summary>
    /// The ground check and the ladder check share the feet box and differ only by layer mask; any
    /// overlapping collider counts.
    /// </summary>
    void CheckTouchingGround()
    {
		Collider2D[] colliders = Physics2D.OverlapAreaAll(blr.transform.position, bul.transform.position, groundCheckLayers);
        grounded = (colliders.Length > 0);
    }

    void CheckTouchingLadder()
    {
		Collider2D[] colliders = Physics2D.OverlapAreaAll(blr.transform.position, bul.transform.position, ladderCheckLayers);
        touchingLadder = (colliders.Length > 0);
    }

    /// <summary>
    /// The two wall checks use separate side boxes and the same wallCheckLayers mask.
    /// </summary>
    void CheckTouchingWallLeft()
    {
		Collider2D[] colliders = Physics2D.OverlapAreaAll(lul.transform.position, llr.transform.position, wallCheckLayers);
        touchingWallLeft = (colliders.Length > 0);
    }

    void CheckTouchingWallRight()
    {
		Collider2D[] colliders = Physics2D.OverlapAreaAll(rul.transform.position, rlr.transform.position, wallCheckLayers);
        touchingWallRight = (colliders.Length > 0);
    }

	/// <summary>
	/// The loop runs while the followed transform exists. Each pass takes a point beside the target
	/// and lifts it by 0.25 when its square is a Block or is empty with distToFloor &lt; 0.5. It
	/// then clears the policy and hasPath, so Update ignores the old policy until PathCallback
	/// fires, and requests a new path. When no point is viable, the old destination stays in place.
	/// </summary>
	IEnumerator UpdateDestination()
	{
        while (transformFollowing != null)
        {
            Vector3 tpos = transformFollowing.position;

            Vector3 diff = (tpos - transformFollowing.position);

            Vector3 diffMove = tpos - new Vector3(destination.x, destination.y);

            // On the first pass, curGrid is the astar.subGrid set by SetDestination; after that,
            // it is whatever grid FindPath returned.
            List<Vector2> viablePoints = GetViableSurroundingPoints(transformFollowing.position, curGrid);
            if (viablePoints.Count > 0)
            {
                int index = Random.Range(0, viablePoints.Count);
                destination = viablePoints[index];
                if (curGrid != null)
                {
                    AStar.AStarGrid.GridSquare destPoint = curGrid.GetSquare(destination);
                    AStar.AStarGrid.GridSquare myPoint = curGrid.GetSquare(transform.position);

                    if (destPoint.GetBlockType() == AStar.AStarGrid.BlockType.Block || (destPoint.GetBlockType() == AStar.AStarGrid.BlockType.None && destPoint.distToFloor < 0.5))
                    {
                        destination.y += 0.25f;
                    }
                }
                curGrid = null;
                myPolicy = null;
                hasPath = false;
				astar.FindPath(transform.position, destination, out curGrid, true, false, out myPolicy, new AStar.PathfindingCallback(PathCallback));
            }
            
			yield return new WaitForSeconds(followSampleTime);
		}
	}

    /// <summary>
    /// This returns at most one point: followDistance to the left of the target when the walker is
    /// left of it, or to the right when the walker is right of it, and only if that square exists
    /// and is not a Block. For example, a target at x = 10 and a walker at x = 4 give (8, y). Equal
    /// x values return an empty list.
    /// </summary>
    List<Vector2> GetViableSurroundingPoints(Vector2 pos, AStar.AStarGrid grid)
    {
        List<Vector2> viablePoints = new List<Vector2>();
        if (grid == null)
        {
            return viablePoints;
        }

        Vector2 leftPoint = pos + new Vector2(-followDistance, 0);
        Vector2 rightPoint = pos + new Vector2(followDistance, 0);

        AStar.AStarGrid.GridSquare gridLeft = grid.GetSquare(leftPoint);
        AStar.AStarGrid.GridSquare gridRight = grid.GetSquare(rightPoint);

         if (transform.position.x < pos.x && gridLeft != null && gridLeft.GetBlockType() != AStar.AStarGrid.BlockType.Block)
        {
            viablePoints.Add(leftPoint);
            return viablePoints;
        }
        else if (transform.position.x > pos.x && gridRight != null && gridRight.GetBlockType() != AStar.AStarGrid.BlockType.Block)
        {
            viablePoints.Add(rightPoint);
            return viablePoints;
        }

        return viablePoints;
    }
}
