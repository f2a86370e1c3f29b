/*
 * Steers a 2D NPC along an A* policy on the server and turns each chosen action into movement,
 * jumping, ladder climbing and animation. ReceiveMoveData stores a move order and asks the shared
 * AStar for a grid and policy, and PathCallback sets hasPath once the policy arrives. The
 * UpdateDestination coroutine keeps re-sampling a followed transform. Update reads the policy at
 * the current square, adjusts it for forced actions, stalls and walls, and passes direction wishes
 * to MovementUpdate as input axes. FixedUpdate refreshes contacts, applies velocity and impulses
 * on the server, and on every peer sets facing and the idle flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Network channel and a send interval of 0.1 seconds for this behaviour's synced state, such as
/// the crouching SyncVar.
/// </summary>
[NetworkSettings(channel = 4, sendInterval = 0.1f)]
public class NPC_Module_Pathfinding : NPC_Module
{
    [Header("Player Movement Variables")]
    public Transform myUpperBody;
    public Transform myHead;
    /// <summary>
    /// Each mask filters one of the OverlapAreaAll checks run at the start of every FixedUpdate.
    /// </summary>
    public LayerMask wallCheckLayers;
    public LayerMask groundCheckLayers;
    public LayerMask ladderCheckLayers;
    public Animator myAnimator;
    /// <summary>
    /// On the server, its inCollision flag is copied into crouching whenever the two differ.
    /// </summary>
    public CrouchCheckBehavior myCrouchCheck;
    public GameObject myRenderer;
    /// <summary>
    /// The positions of blr and bul are passed as the two corners of the area used for both the
    /// ground and ladder checks.
    /// </summary>
    public Transform blr;
    public Transform bul;
    /// <summary>
    /// The positions of lul and llr span the left wall check area.
    /// </summary>
    public Transform lul;
    public Transform llr;
    /// <summary>
    /// The positions of rul and rlr span the right wall check area.
    /// </summary>
    public Transform rul;
    public Transform rlr;

    /// <summary>
    /// Starts true, so the NPC holds still until a move message or the follow coroutine clears it.
    /// </summary>
    private bool stopMoving = true;

    [Header("Debugging values")]
    public bool jumping;
    public bool debug = false;
    public bool debugGrid = false;
    public GameObject debugTarget;
    /// <summary>
    /// Fixed steps in which the sign of the horizontal value has not changed, capped at
    /// numFramesBeforeFlip + 1 so it cannot grow without limit.
    /// </summary>
    public int numFramesSinceLastVelocityChange = 0;
    public float lastVelocityDirection;
    /// <summary>
    /// Consecutive Update frames spent in the same grid square while following a path. Reaching
    /// numFramesNotMovingUntilRandom can trigger a random move.
    /// </summary>
    public int numFramesNotMoving = 0;
    /// <summary>
    /// True while UpdateDestination is writing destinations. Reset to false when the followed
    /// transform becomes null.
    /// </summary>
    public bool followingTransform = false;
    public bool touchingLadder;

    [SyncVar]
    public bool crouching;

    public bool atDinner;
    public bool inScholarEncounter;

    /// <summary>
    /// Seconds between UpdateDestination samples of the followed transform.
    /// </summary>
    public float followSampleTime = 0.5f;

    public float moveSpeedScalar = 3.5f;
    public float jumpForce = 300.0f;
    /// <summary>
    /// When the NPC is in the destination's grid column, a vertical gap larger than this forces an
    /// up or down wish.
    /// </summary>
    public float duck_jumpThreshold = 0.15f;

    public float crouchDistance = 0.25f;
    /// <summary>
    /// The renderer is flipped once the horizontal direction has held this many fixed steps.
    /// </summary>
    public int numFramesBeforeFlip = 15;

    public int numFramesNotMovingUntilRandom = 8;

    private bool grounded;

    private Rigidbody2D rb;
    private float inputHAxis;
    private float inputVAxis;
    private bool touchingWallLeft = false;
    private bool touchingWallRight = false;
    /// <summary>
    /// Filled through FindPath's out parameter. Cleared along with myPolicy on every move message,
    /// so a stale grid is never paired with a new destination.
    /// </summary>
    private AStar.AStarGrid curGrid = null;
    private AStar.Action[,] myPolicy = null;

    private AStar astar = null;

    private int animationIdleIndex;

    /// <summary>
    /// Holds the square pair from the last frame in which the policy gave no action. A replan is
    /// skipped while the NPC and destination remain in that same pair.
    /// </summary>
    private LastFailedAStarAttempt lastFailedAttempt = new LastFailedAStarAttempt(null, null);

    /// <summary>
    /// Crouched speed is 1.9 × 1.3 = 2.47 units per second, against 3.5 × 1.3 = 4.55 when standing.
    /// </summary>
    private float crouchSpeed = 1.9f;
    private float speedFactor = 1.3f;

    /// <summary>
    /// Counted down in Update and clamped at zero. A jump fires only at zero, and then the timer is
    /// reset to 0.5.
    /// </summary>
    private float jumpTimer = 0.1f;

    /// <summary>
    /// The square from the previous Update, compared with the current square to detect stalls.
    /// </summary>
    private AStar.AStarGrid.GridSquare prevSquare = null;
    private bool stopAfterReach;
    private Vector2 destination;
    /// <summary>
    /// Position at the end of the last fixed step. Clients derive horizontal motion from the change
    /// since then.
    /// </summary>
    private Vector3 lastPos;

    private Transform transformFollowing;

    /// <summary>
    /// When set, the follow coroutine may teleport the NPC to its destination if it falls far
    /// behind.
    /// </summary>
    private bool allowJumpToPosition = false;

    /// <summary>
    /// Chooses between following at an offset of followDistance and following the transform's exact
    /// position.
    /// </summary>
    bool followAtDistance = false;

    Coroutine updateDestinationCoroutine;

    float originalUpperBodyPosition;
    float originalHeadPosition;

    float followDistance;

    /// <summary>
    /// Cleared before each FindPath request and set by PathCallback. Update's path logic runs only
    /// while it is true, unless inDimension holds.
    /// </summary>
    bool hasPath;

    public struct LastFailedAStarAttempt
    {
        public AStar.AStarGrid.GridSquare myGridSquare;
        public AStar.AStarGrid.GridSquare destGridSquare;

        public LastFailedAStarAttempt(AStar.AStarGrid.GridSquare myGridSquare,
                                      AStar.AStarGrid.GridSquare destGridSquare)
        {
            this.myGridSquare = myGridSquare;
            this.destGridSquare = destGridSquare;
        }
    }

    /// <summary>
    /// While either flag is set, Update returns before any input is computed, and FixedUpdate
    /// leaves gravityScale unchanged unless a ladder is touched.
    /// </summary>
    public bool moveLock { get {
            return atDinner || inScholarEncounter;
        }
    }

    /// <summary>
    /// True at a height of 165 or more while the health module is not dead. In this state Update
    /// ignores the policy and always walks right.
    /// </summary>
    public bool inDimension
    {
        get {
            return transform.position.y >= 165f
                && !GetComponent<NPC_Module_Health>().dead;
        }
    }

    /// <summary>
    /// Stops UpdateDestination along with any other coroutine started on this behaviour.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// The stored original heights are the baseline TryCrouch offsets from. If either transform is
    /// missing, both baselines stay 0.
    /// </summary>
    protected override void ModuleAwake()
    {
        blackboard.SetValue("inDimension", inDimension);

        rb = GetComponent<Rigidbody2D>();

        // Hashing once lets FixedUpdate set the Idle bool each step without a string lookup.
        animationIdleIndex = Animator.StringToHash("Idle");

        if (myUpperBody != null && myHead != null)
        {
            originalUpperBodyPosition = myUpperBody.localPosition.y;
            originalHeadPosition = myHead.localPosition.y;
        }
    }

    /// <summary>
    /// Called by AStar once a policy is ready. Update starts reading it on the next frame.
    /// </summary>
    private void PathCallback(AStar.Action[,] policy)
    {
        hasPath = true;
        myPolicy = policy;
    }

    /// <summary>
    /// Server only. Copies the order, restarts the follow coroutine if a transform is given, clears
    /// the old grid and policy, and requests a new path unless the order says to stop.
    /// </summary>
    protected override void ReceiveMoveData(NPC_ModuleController.MoveMessage message)
    {
        if (isServer)
        {

            allowJumpToPosition = message.allowJumpToPosition;
            stopMoving = message.stopMoving;
            destination = message.position;
            stopAfterReach = message.stopAfterReach;
            transformFollowing = message.transformToFollow;
            followAtDistance = message.followAtDistance;
            followDistance = message.followDistance;

            // Stopping the previous coroutine keeps a single follower writing destination.
            if (updateDestinationCoroutine != null)
            {
                StopCoroutine(updateDestinationCoroutine);
            }
            if (transformFollowing != null)
            {
                updateDestinationCoroutine = StartCoroutine(UpdateDestination());

                // StartCoroutine runs the coroutine's first pass before returning. This assignment
                // therefore replaces any offset point that pass picked, and the first path targets
                // the followed transform itself.
                destination = transformFollowing.position;
            }


            if (astar == null)
            {
                astar = GameControllerBehavior.Astar;
            }

            curGrid = null;
            myPolicy = null;

            if (!stopMoving)
            {
                hasPath = false;

                // The fourth argument is true below a height of 70. The fifth is true above 70
                // while AIDMBehavior.inCiv holds. At exactly 70 both are false.
                astar.FindPath(transform.position, destination, out curGrid,
                               transform.position.y < 70f,
                               transform.position.y > 70f && AIDMBehavior.inCiv,
                               out myPolicy, PathCallback);
            }
        }
    }

    private void Update()
    {
        blackboard.SetValue("inDimension", inDimension);

        if (moveLock)
        {
            return;
        }

        // Assigned only when the value changes, so the SyncVar is not rewritten every frame.
        if (isServer && myCrouchCheck.inCollision != crouching)
        {
            crouching = myCrouchCheck.inCollision;
        }

        // Runs on every peer, outside the server check, so clients pose the body from the synced
        // crouching flag.
        TryCrouch();

        if (isServer && (hasPath || inDimension))
        {
            bool wantToGoLeft = false;
            bool wantToGoRight = false;
            bool wantToGoUp = false;
            bool wantToGoDown = false;

            AStar.Action actionToTake = AStar.Action.None;

            if (hasPath && !inDimension)
            {

                bool stopMovingDebug = false;

                // With debugTarget set, the destination tracks that object and a path is requested
                // every frame, using the blackboard inCave flag instead of the height test.
                if (debugTarget != null)
                {
                    destination = debugTarget.transform.position;
                    astar = GameControllerBehavior.Astar;

					bool inCave;
					blackboard.GetValue("inCave", out inCave);

                    hasPath = false;

                    astar.FindPath(transform.position, destination, out curGrid, !inCave,
                                   transform.position.y > 70f && AIDMBehavior.inCiv,
                                   out myPolicy, PathCallback);

                    stopMoving = false;
                }

                AStar.AStarGrid.GridSquare curSquare = null;
                AStar.AStarGrid.GridSquare destSquare = null;

                // Reads the policy action at the current position. When the current and
                // destination squares share a position, reachedDestination is raised, and movement
                // stops if stopAfterReach is set.
                if (curGrid != null && myPolicy != null && !stopMoving)
                {
                    actionToTake = AStar.GetActionAtPoint(transform.position, curGrid, myPolicy);
                    curSquare = curGrid.GetSquare(transform.position);
                    destSquare = curGrid.GetSquare(destination);

                    if (destSquare != null && curSquare != null && curSquare.position.x == destSquare.position.x
                        && curSquare.position.y == destSquare.position.y)
                    {
                        if (stopAfterReach)
                        {
                            stopMoving = true;
                        }
                        blackboard.SetValue("reachedDestination", true);
                    }
                }

                // No action from the policy means no guidance here. A replan is made unless this
                // exact square pair already failed. For example, a None at (3,5)→(9,5) is stored;
                // the next frame at the same squares skips the replan, while moving to (4,5)
                // triggers one.
                if (!stopMoving && actionToTake == AStar.Action.None)
                {

                    if (curGrid != null)
                    {
                        curSquare = curGrid.GetSquare(transform.position);
                        destSquare = curGrid.GetSquare(destination);
                    }

                    if (destSquare != null &&
                        (lastFailedAttempt.myGridSquare == null ||
                         lastFailedAttempt.destGridSquare == null ||
                            curGrid == null || curSquare == null ||
                        (lastFailedAttempt.myGridSquare != null &&
                         lastFailedAttempt.destGridSquare != null &&
                        (lastFailedAttempt.myGridSquare.xIndex != curSquare.xIndex ||
                         lastFailedAttempt.myGridSquare.yIndex != curSquare.yIndex ||
                         lastFailedAttempt.destGridSquare.xIndex != destSquare.xIndex ||
                         lastFailedAttempt.destGridSquare.yIndex != destSquare.yIndex))))
                    {
                        hasPath = false;

                        astar.FindPath(transform.position, destination, out curGrid,
                                       transform.position.y < 70f,
                                       transform.position.y > 70f && AIDMBehavior.inCiv,
                                       out myPolicy, PathCallback);
                    }
                    else
                    {
                        // With no policy and no replan, this flag skips the forced-action and
                        // stall handling below for this frame.
                        if (myPolicy == null)
                        {
                            stopMovingDebug = true;
                        }
                    }

                    // Recorded whether or not a replan was made, so the next frame compares
                    // against the current pair.
                    lastFailedAttempt.myGridSquare = curSquare;
                    lastFailedAttempt.destGridSquare = destSquare;
                }

                if (debug)
                {
                    astar.DebugPolicy(myPolicy, curGrid);
                } else if (debugGrid)
                {
                    astar.DebugGrid(curGrid);
                }

                if (!stopMoving)
                {
                    // Do stuff to calculate next action

                    if (hasPath)
                    {
                        // Must get grid in order to get current grid square
                        AStar.AStarGrid.GridSquare myGridSquare = curGrid.GetSquare(transform.position);

                        // A null square, or a frame with no usable policy, skips the overrides,
                        // and the policy's own action stands.
                        if (!stopMovingDebug && myGridSquare != null)
                        {

                            // Squares marked ForcedAction override the policy's choice.
                            if (myGridSquare.GetBlockType() == AStar.AStarGrid.BlockType.ForcedAction &&
                                myGridSquare.ForcedAction != AStar.Action.None)
                            {
                                actionToTake = myGridSquare.ForcedAction;
                            }

                            // Still in the same square as last frame. Once the count reaches the
                            // limit, a random direction is picked every stalled frame, because the
                            // counter is not reset. The random move requires the destination to
                            // differ in both indices: at (4,2), a destination of (7,6) qualifies
                            // but (4,6) does not.
                            if (prevSquare != null && myGridSquare.xIndex == prevSquare.xIndex
                                                 && myGridSquare.yIndex == prevSquare.yIndex)
                            {
                                AStar.AStarGrid.GridSquare destGridSquare = curGrid.GetSquare(destination);
                                numFramesNotMoving++;

                                if (destGridSquare != null && numFramesNotMoving >= numFramesNotMovingUntilRandom &&
                                    destGridSquare.xIndex != myGridSquare.xIndex && destGridSquare.yIndex != myGridSquare.yIndex)
                                {
                                    // Four equal bands of Random.value, each mapped to one
                                    // cardinal action.
                                    float rand = Random.value;
                                    if (rand < 0.25f)
                                    {
                                        actionToTake = AStar.Action.Left;
                                    }
                                    else if (rand < 0.5f)
                                    {
                                        actionToTake = AStar.Action.Right;
                                    }
                                    else if (rand < 0.75f)
                                    {
                                        actionToTake = AStar.Action.Down;
                                    }
                                    else
                                    {
                                        actionToTake = AStar.Action.Up;
                                    }
                                }
                            }
                            else
                            {
                                numFramesNotMoving = 0;
                            }
                        }


                        // Updated even when the square is null, so a null followed by a real
                        // square is not treated as a stall.
                        prevSquare = myGridSquare;

                        // A horizontal move into a touching wall becomes a diagonal toward the
                        // destination's vertical side. The up half can then start a jump.
                        if (actionToTake == AStar.Action.Right && touchingWallRight)
                        {
                            if (destination.y > transform.position.y)
                            {
                                actionToTake = AStar.Action.UpRight;
                            }
                            else
                            {
                                actionToTake = AStar.Action.DownRight;
                            }
                        } else if (actionToTake == AStar.Action.Left && touchingWallLeft)
                        {
                            if (destination.y > transform.position.y)
                            {
                                actionToTake = AStar.Action.UpLeft;
                            }
                            else
                            {
                                actionToTake = AStar.Action.DownLeft;
                            }
                        }
                    }
                }
            }
            else if (inDimension)
            {
                actionToTake = AStar.Action.Right;
            }

            // Translates the single action into independent direction wishes. The two diagonal
            // cases set two wishes each.
            switch (actionToTake)
            {
                case AStar.Action.Down:
                    {
                        wantToGoDown = true;
                        break;
                    }
                case AStar.Action.DownLeft:
                    {
                        wantToGoDown = true;
                        wantToGoLeft = true;
                        break;
                    }
                case AStar.Action.DownRight:
                    {
                        wantToGoDown = true;
                        wantToGoRight = true;
                        break;
                    }
                case AStar.Action.Left:
                    {
                        wantToGoLeft = true;
                        break;
                    }
                case AStar.Action.Right:
                    {
                        wantToGoRight = true;
                        break;
                    }
                case AStar.Action.Up:
                    {
                        wantToGoUp = true;
                        break;
                    }
                case AStar.Action.UpLeft:
                    {
                        wantToGoUp = true;
                        wantToGoLeft = true;
                        break;
                    }
                case AStar.Action.UpRight:
                    {
                        wantToGoUp = true;
                        wantToGoRight = true;
                        break;
                    }
                case AStar.Action.None:
                    {
                        // With a grid but no action, down is pressed whenever the two GetSquare
                        // results are not the same object.
                        if (curGrid != null)
                        {
                            AStar.AStarGrid.GridSquare curGridSquare = curGrid.GetSquare(transform.position);
                            AStar.AStarGrid.GridSquare destGridSquare = curGrid.GetSquare(destination);

                            if (curGridSquare != destGridSquare)
                            {
                                wantToGoDown = true;
                            }
                        }

                        break;
                    }
                default:
                    break;
            }


            // In the destination's column, the vertical gap decides up or down. With the 0.15
            // threshold, y 2.0 against a destination y of 2.4 gives a gap of 0.4, so up is wanted;
            // against 2.1 nothing is added.
            if (!stopMoving && curGrid != null)
            {
                AStar.AStarGrid.GridSquare curGridSquare = curGrid.GetSquare(transform.position);
                AStar.AStarGrid.GridSquare destGridSquare = curGrid.GetSquare(destination);

                if (destGridSquare != null && curGridSquare != null && curGridSquare.xIndex == destGridSquare.xIndex)
                {
                    if (Mathf.Abs(transform.position.y - destination.y) > duck_jumpThreshold)
                    {
                        if (transform.position.y < destination.y)
                        {
                            wantToGoUp = true;
                        }
                        else
                        {
                            wantToGoDown = true;
                        }
                    }
                }
            }

            // Counted down here, every frame on the server; FixedUpdate reads it and resets it
            // after a jump.
            jumpTimer -= Time.deltaTime;

            if (jumpTimer < 0.0f)
            {
                jumpTimer = 0.0f;
            }

            // A jump is requested only for an up wish while grounded and off ladders. On a ladder,
            // the up wish climbs through inputVAxis instead.
            if (wantToGoUp && grounded && !touchingLadder)
            {
                jumping = true;
            }
            else
            {
                jumping = false;
            }
            MovementUpdate(wantToGoLeft, wantToGoRight, wantToGoUp, wantToGoDown);
        }
    }

    /// <summary>
    /// Coroutine that periodically samples the followed transform and updates our destination accordingly
    /// </summary>
    IEnumerator UpdateDestination()
    {
        // The loop ends once the followed transform is destroyed or cleared, which then resets
        // followingTransform.
        while (transformFollowing != null)
        {
            if (followAtDistance)
            {
                // A random viable neighbour at followDistance is picked. If curGrid is still null,
                // the list is empty and destination stays unchanged for this sample.
                List<Vector2> pointsAroundDest =
                        GetViableSurroundingPoints(transformFollowing.position, curGrid);

                if (pointsAroundDest.Count > 0)
                {
                    int randIndex = Random.Range(0, pointsAroundDest.Count);
                    destination = pointsAroundDest[randIndex];
                    followingTransform = true;
                    stopMoving = false;

                    if (curGrid != null)
                    {
                        // Any exception thrown in these square lookups is caught and ignored,
                        // leaving the picked destination as it is.
                        try
                        {
                            AStar.AStarGrid.GridSquare destSquare = curGrid.GetSquare(destination);
                            AStar.AStarGrid.GridSquare myGridSquare = curGrid.GetSquare(transform.position);

                            if (destSquare != null && destSquare.xIndex == myGridSquare.xIndex
                                                    && destSquare.yIndex == myGridSquare.yIndex)
                            {
                                blackboard.SetValue("reachedDestination", true);
                            }
                            else
                            {
                                blackboard.SetValue("reachedDestination", false);
                            }

                            // A destination inside a Block square, or in a BehindDoor square less
                            // than 0.5 above the floor, is raised by 0.25.
                            if (destSquare.GetBlockType() == AStar.AStarGrid.BlockType.Block
                                || (destSquare.GetBlockType() == AStar.AStarGrid.BlockType.BehindDoor
                                    && destSquare.distToFloor < 0.5f))
                            {
                                destination.y += 0.25f;
                            }
                        }
                        catch (System.Exception)
                        {

                        }

                    }
                }
            }

            else
            {
                destination = transformFollowing.position;
                followingTransform = true;
                stopMoving = false;

                if (curGrid != null)
                {
                    AStar.AStarGrid.GridSquare destSquare = curGrid.GetSquare(destination);

                    if (destSquare != null)
                    {
                        if (destSquare.GetBlockType() == AStar.AStarGrid.BlockType.Block
                            || (destSquare.GetBlockType() == AStar.AStarGrid.BlockType.BehindDoor
                                && destSquare.distToFloor < 0.5f))
                        {
                            destination.y += 0.25f;
                        }
                    }
                }
            }

            // Teleports when the squared distance exceeds 140, which is about 11.8 units, and the
            // destination lies on the grid.
            if (allowJumpToPosition)
            {
                if ((transform.position - transformFollowing.position).sqrMagnitude
                    > 140f && curGrid != null
                        && curGrid.GetSquare(destination) != null)
                {
                    transform.position = destination;
                }
            }

            yield return new WaitForSeconds(followSampleTime);
        }

        followingTransform = false;
    }

    /// <summary>
    /// Gets the points left, right, above and below pos whose squares exist and are not blocks
    /// </summary>
    List<Vector2> GetViableSurroundingPoints(Vector2 pos, AStar.AStarGrid grid)
    {
        List<Vector2> viablePoints = new List<Vector2>();

        if (grid == null)
        {
            return viablePoints;
        }

        Vector2 left = pos + new Vector2(-followDistance, 0.0f);
        Vector2 right = pos + new Vector2(followDistance, 0.0f);
        Vector2 down = pos + new Vector2(0.0f, -followDistance);
        Vector2 up = pos + new Vector2(0.0f, followDistance);

        AStar.AStarGrid.GridSquare leftSquare = grid.GetSquare(left);
        AStar.AStarGrid.GridSquare rightSquare = grid.GetSquare(right);
        AStar.AStarGrid.GridSquare downSquare = grid.GetSquare(down);
        AStar.AStarGrid.GridSquare upSquare = grid.GetSquare(up);

        if (leftSquare != null && leftSquare.GetBlockType() != AStar.AStarGrid.BlockType.Block)
        {
            viablePoints.Add(left);
        }

        if (rightSquare != null && rightSquare.GetBlockType() != AStar.AStarGrid.BlockType.Block)
        {
            viablePoints.Add(right);
        }

        if (upSquare != null && upSquare.GetBlockType() != AStar.AStarGrid.BlockType.Block)
        {
            viablePoints.Add(up);
        }

        if (downSquare != null && downSquare.GetBlockType() != AStar.AStarGrid.BlockType.Block)
        {
            viablePoints.Add(down);
        }

        return viablePoints;
    }

    /// <summary>
    /// Sets input axis variables
    /// </summary>
    private void MovementUpdate(bool left, bool right, bool up, bool down)
    {
        // Left takes priority over right, and up over down. Vertical input is kept only when
        // grounded or on a ladder, so it reads zero in mid-air.
        inputHAxis = 0.0f;
        inputVAxis = 0.0f;

        inputHAxis = left ? -1.0f : right ? 1.0f : 0.0f;

        if (grounded || touchingLadder)
        {
            inputVAxis = up ? 1.0f : down ? -1.0f : 0.0f;
        }

    }

    /// <summary>
    /// Actually does physics calculations
    /// </summary>
    private void FixedUpdate()
    {
        // Contacts are refreshed first, so gravity, the wall clamp, jumping and climbing all use
        // this step's state.
        CheckTouchingWallLeft();
        CheckTouchingWallRight();
        CheckTouchingGround();
        CheckTouchingLadder();



        // Gravity is off on ladders so the NPC can hold still there. Under moveLock off a ladder,
        // gravityScale is left as it was.
        if (touchingLadder)
        {
            rb.gravityScale = 0.0f;
        }
        else if (!moveLock)
        {
            rb.gravityScale = 1.0f;
        }

        float xModifier = 0.0f;

        // The server builds velocity from input. For example, full right input while crouched
        // gives 1 × 1.9 × 1.3 = 2.47.
        if (isServer)
        {
            if (crouching)
            {
                xModifier = inputHAxis * crouchSpeed * speedFactor;
            }
            else
            {
                xModifier = inputHAxis * moveSpeedScalar * speedFactor;
            }
        }
        else
        {
            // Clients use the per-step displacement instead. It only drives facing and the idle
            // flag, because velocity is written on the server alone.
            xModifier = transform.position.x - lastPos.x;
        }

        // Reverses motion into a touched wall with a small push back out. At the left wall, -4.55
        // becomes -4.55 + 4.5955 = 0.0455; at the right wall, 4.55 becomes -0.0455. When both
        // walls touch, only the left clamp applies.
        if (touchingWallLeft)
        {
            xModifier += Mathf.Abs(Mathf.Min(xModifier, 0f)) * 1.01f;
        }
        else if (touchingWallRight)
        {
            xModifier += -1.01f * Mathf.Max(xModifier, 0f);
        }

        if (isServer)
        {
            // Angular velocity and rotation are zeroed each step to keep the body upright.
            rb.velocity = new Vector2(xModifier, rb.velocity.y);
            rb.angularVelocity = 0.0f;
            rb.rotation = 0.0f;
        }

        // Mathf.Sign returns 1 for zero, so standing still counts as the positive direction. After
        // numFramesBeforeFlip idle steps, the renderer faces that way.
        if (Mathf.Sign(xModifier) != lastVelocityDirection)
        {
            numFramesSinceLastVelocityChange = 0;
        }
        else
        {
            numFramesSinceLastVelocityChange = Mathf.Min(numFramesSinceLastVelocityChange + 1,
                                                         numFramesBeforeFlip + 1);
        }

        lastVelocityDirection = Mathf.Sign(xModifier);

        if (numFramesSinceLastVelocityChange >= numFramesBeforeFlip)
        {
            // Keeps the scale's magnitude and changes only its sign, so repeated flips do not
            // shrink or grow the sprite.
            float absVal = Mathf.Abs(myRenderer.transform.localScale.x);
            float yscale = myRenderer.transform.localScale.y;

            myRenderer.transform.localScale = new Vector3(absVal * lastVelocityDirection, yscale);
        }

        // Idle is set only when the horizontal value is exactly zero. Any motion in either
        // direction clears it.
        if (xModifier > 0.0f)
        {
            myAnimator.SetBool(animationIdleIndex, false);
        }
        else if (xModifier < 0.0f)
        {
            myAnimator.SetBool(animationIdleIndex, false);
        }
        else
        {
            myAnimator.SetBool(animationIdleIndex, true);
        }

        if (isServer)
        {
            // The impulse follows the renderer's up axis. Resetting jumpTimer to 0.5 makes the
            // next jump wait for half a second of Update countdown.
            if (jumping && jumpTimer <= 0.0f)
            {
                rb.AddForce(myRenderer.transform.up * jumpForce, ForceMode2D.Impulse);
                jumpTimer = 0.5f;
            }

            // On ladders, vertical velocity is replaced directly by inputVAxis × 3.5, without
            // speedFactor.
            if (touchingLadder)
            {
                rb.velocity = new Vector2(rb.velocity.x, inputVAxis * moveSpeedScalar);
            }
        }

        // Stored every step, so the client delta above spans exactly one fixed step.
        lastPos = transform.position;
    }

    /// <summary>
    /// Speaks for itself
    /// </summary>
    private void CheckTouchingGround()
    {
        // Any collider on groundCheckLayers inside the area between the positions of blr and bul
        // counts as ground.
        Collider2D[] overLaps = Physics2D.OverlapAreaAll(blr.transform.position,
                                                         bul.transform.position, groundCheckLayers);

        grounded = overLaps.Length > 0;
    }

    /// <summary>
    /// Ditto
    /// </summary>
    private void CheckTouchingLadder()
    {

        // Uses the same area as the ground check, filtered to ladder layers instead.
        Collider2D[] overLaps = Physics2D.OverlapAreaAll(blr.transform.position, bul.transform.position, ladderCheckLayers);
        touchingLadder = overLaps.Length > 0;
    }

    /// <summary>
    /// Ditto
    /// </summary>
    private void CheckTouchingWallLeft()
    {
        // Any wallCheckLayers collider in the left area marks a left wall contact.
        Collider2D[] overLaps = Physics2D.OverlapAreaAll(lul.transform.position, llr.transform.position,
                                                         wallCheckLayers);

        touchingWallLeft = overLaps.Length > 0;
    }

    /// <summary>
    /// Ditto
    /// </summary>
    private void CheckTouchingWallRight()
    {
        // Same check on the right area, with the same layers.
        Collider2D[] overLaps = Physics2D.OverlapAreaAll(rul.transform.position, rlr.transform.position,
                                                         wallCheckLayers);

        touchingWallRight = overLaps.Length > 0;
    }

    /// <summary>
    /// Speaks for itself
    /// </summary>
    private void TryCrouch()
    {
        // Crouches for either the synced flag or the blackboard forcedDucking value. With
        // crouchDistance 0.25, the upper body drops 0.25 and the head 0.125. Positions are rebuilt
        // from the stored baselines every frame, so offsets never accumulate.
        bool forceCrouch;

        blackboard.GetValue("forcedDucking", out forceCrouch);

        if (crouching || forceCrouch)
        {
            myUpperBody.localPosition = new Vector2(myUpperBody.localPosition.x,
                                                    originalUpperBodyPosition - crouchDistance);
            myHead.localPosition = new Vector2(myHead.localPosition.x, originalHeadPosition
                                                                        - (crouchDistance / 2.0f));
        }
        else
        {
            myUpperBody.localPosition = new Vector2(myUpperBody.localPosition.x,
                                        originalUpperBodyPosition);
            myHead.localPosition = new Vector2(myHead.localPosition.x, originalHeadPosition);
        }
    }
}
