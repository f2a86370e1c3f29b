/*
 * Plans movement for a side-on walker over a grid of 0.25-unit squares covering one of three
 * areas, chosen by FindPath's flags. Each area's grid is built on its first request:
 * CheckAllCollisions queries physics layers to mark squares as block, ladder, ladder edge,
 * forced-direction or empty, then SetHeightFromGround gives each square its height above the floor
 * beneath. FindPath passes the search to GetPolicy on a thread-pool thread. GetPolicy expands
 * moves produced by TransitionFunction's jump, fall and ladder rules, and Backpath turns the
 * winning chain into a per-square Action table that goes to the callback and is read with
 * GetActionAtPoint.
 */
using System;
using UnityEngine;
using System.Threading;
using System.Collections;
using System.Collections.Generic;


public partial class AStar : MonoBehaviour {
	[Header("For debugging")]
	public LayerMask groundCheckLayers;
	public LayerMask ladderCheckLayers;
	public LayerMask forcedDirectionCheckLayers;

	// Debug Shit
	public Color none;
	public Color left;
	public Color right;
	public Color up;
	public Color down;
	public Color upleft;
	public Color upright;
	public Color downleft;
	public Color downright;
	public float resetHeight = 1;
	public float maxHeight = 2.5f;

	[Header("A* Options")]
	public static int peakHeight = 3;
	public static float standardHeightFromGround = 0.5f;
	public static int horizontalStepsUntilFalling = 8;
	public static float heuristicDivisionConstant = 1000000000;
    
    void Awake(){
		// Publishes this instance through GameControllerBehavior.Astar; the cached grids below
		// belong to this instance.
		GameControllerBehavior.Astar = this;
	}

    void Start() {
        NetworkManagerBehavior.LeaveCave += OnLeaveCave;
    }

    void OnDestroy() {
        // Pairs with the subscription in Start so a destroyed component is no longer called when
        // LeaveCave fires.
        NetworkManagerBehavior.LeaveCave -= OnLeaveCave;
    }

    void OnLeaveCave() {
        // Dropping the cave and civ grids makes the next FindPath for those areas rebuild them
        // from the current scene; the sub grid is kept.
        caveGrid = null;
        civGrid = null;
    }

	/// <summary>
	/// One cached grid per area; null means the next FindPath for that area builds it.
	/// </summary>
	public AStarGrid subGrid;
	/// <summary>
	/// Corner positions read from scene marker objects when a grid is built; they are only used as
	/// constructor input.
	/// </summary>
	private Vector2 topLeftSub;
	private Vector2 bottomRightSub;
	private Vector2 topLeftCave;
	private Vector2 bottomRightCave;
	private Vector2 topLeftCiv;
	private Vector2 bottomRightCiv;
	public AStarGrid caveGrid;
	public AStarGrid civGrid;

    /// <summary>
    /// The out policy is always null when this returns, and the table arrives only through
    /// callback. The callback runs synchronously on the early-exit paths and on a thread-pool
    /// thread otherwise. inSub takes precedence over inCiv.
    /// </summary>
    public void FindPath(Vector2 start, Vector2 end, out AStarGrid grid, bool inSub, bool inCiv, out Action[,] policy, PathfindingCallback callback) {
        grid = null;
        policy = null;
		//Find the grid that owns our start and end points.
		//Make sure both the start and end are defined in our grid, otherwise no path!
		if(inSub){
			grid = subGrid;
		}
		else if(!inCiv){
			grid = caveGrid;
		}
		else{
			grid = civGrid;
		}
		// Lazy build: the marker objects must exist in the scene. Collision marking must come
		// before heights, because SetHeightFromGround reads the block types it sets.
		if(grid == null){
			Vector2 topLeft;
			Vector2 bottomRight;
			if(inSub){
				topLeftSub = GameObject.Find("TopLeftSubInterior").transform.position;
				bottomRightSub = GameObject.Find("BottomRightSubInterior").transform.position;
				topLeft = topLeftSub;
				bottomRight = bottomRightSub;
			}
			else if(!inCiv){
				topLeftCave = GameObject.Find("CaveUpperLeft").transform.position;
				bottomRightCave = GameObject.Find("CaveLowerRight").transform.position;
				topLeft = topLeftCave;
				bottomRight = bottomRightCave;
			}
			else{
				topLeftCiv = GameObject.Find("CivUpperLeft").transform.position;
				bottomRightCiv = GameObject.Find("CivLowerRight").transform.position;
				topLeft = topLeftCiv;
				bottomRight = bottomRightCiv;
			}
			grid = new AStarGrid(topLeft, bottomRight);
			CheckAllCollisions(grid);
			SetHeightFromGround(grid);
			if(inSub){
				subGrid = grid;
			}
			else if(!inCiv){
				caveGrid = grid;
			}
			else {
				civGrid = grid;
			}
		}
		// Points in either rejected region end the request at once, with callback receiving null.
		if (BadPoint(start) || BadPoint(end)) {
			callback(policy);
			return;
		}
		AStarGrid.GridSquare destSquare = grid.GetSquare(end);
		if (destSquare != null) {
			// A target hanging between resetHeight and maxHeight above the floor is lowered to
			// resetHeight; e.g. with resetHeight 1 and distToFloor 1.75, end.y drops by 0.75.
			// Squares with no floor below hold float.MaxValue and are left alone.
			if (destSquare.distToFloor > resetHeight && destSquare.GetBlockType() != AStarGrid.BlockType.Ladder && destSquare.distToFloor < maxHeight) {
				end.y += resetHeight - destSquare.distToFloor;
			}
			// A target under 0.25 above the floor, including block squares at 0, is raised 0.3, a
			// little over one square. GetPolicy looks the adjusted end up again.
			if (destSquare.distToFloor < 0.25f && destSquare.GetBlockType() != AStarGrid.BlockType.Ladder) {
				end.y += 0.3f;
			}
			policy = null;
			// GridState packs the request for the worker thread.
			GridState gs = new GridState(start, end, grid, ref policy, callback);
			ThreadPool.QueueUserWorkItem(GetPolicy, gs);
		}
		else {
			policy = null;
			callback(policy);
		}
	}

    /// <summary>
    /// True for points left of x -40 and above y 195, or left of x -20 and below y 70.
    /// </summary>
    bool BadPoint(Vector2 pt) {
        if (pt.x < -40 && pt.y > 195) return true;
        if (pt.x < -20 && pt.y < 70) return true;
        return false;
    }

	/// <summary>
	/// Reads the planned move for the square under position. Points outside the grid, or a missing
	/// grid or policy, give Action.None, so callers get None both for no plan and for stand still.
	/// </summary>
	public static Action GetActionAtPoint(Vector2 position, AStarGrid grid, Action[,] policy){
		if(grid == null || policy == null){
			return Action.None;
		}
		AStarGrid.GridSquare square = grid.GetSquare(position);
		if(square != null){
			return policy[square.xIndex, square.yIndex];
		}
		else {
			return Action.None;
		}
	}
	
	//Just use Debug.DrawLine to see where our walls are.
	public void DebugGrid(AStarGrid grid){
		if(grid == null) return;
		float beginX, endX, beginY, endY;
		float halfXDimension = AStarGrid.gridXDimension / 2f;
		float halfYDimension = AStarGrid.gridYDimension / 2f;
		float maxDistance = 4f;
		AStarGrid.GridSquare curSquare;
		AStarGrid.GridSquare[,] squareGrid = grid.grid;
		int xLength = squareGrid.GetLength(0);
		int yLength = squareGrid.GetLength(1);

		for(int i = 0; i < xLength; i++){
			for(int j = 0; j < yLength; j++){
				curSquare = squareGrid[i, j];
				float redComponent = curSquare.distToFloor / maxDistance;
				Color debugColor = new Color(redComponent, 0f, 0f);
				if(curSquare.distToFloor == float.MaxValue){
					debugColor = Color.green;
				}
				beginX = curSquare.position.x - halfXDimension;
				endX = curSquare.position.x + halfXDimension;
				endY = curSquare.position.y + halfYDimension;
				beginY = curSquare.position.y - halfYDimension;
				Debug.DrawLine(new Vector3(beginX, curSquare.position.y), new Vector3(endX, curSquare.position.y), debugColor);
				Debug.DrawLine(new Vector3(curSquare.position.x, beginY), new Vector3(curSquare.position.x, endY), debugColor);
			}
		}
	}

	/// <summary>
	/// Draws the same crosses as DebugGrid but coloured by each square's action, using the
	/// inspector colours with alpha set to 1. It has no null checks, so grid and policy must be
	/// non-null and the policy must match the grid's dimensions.
	/// </summary>
	public void DebugPolicy(Action[,] policy, AStarGrid grid){
		float beginX, endX, beginY, endY;
		float halfXDimension = AStarGrid.gridXDimension / 2f;
		float halfYDimension = AStarGrid.gridYDimension / 2f;
		AStarGrid.GridSquare curSquare;
		AStarGrid.GridSquare[,] squareGrid = grid.grid;
		int xLength = squareGrid.GetLength(0);
		int yLength = squareGrid.GetLength(1);

		for(int i = 0; i < xLength; i++){
			for(int j = 0; j < yLength; j++){
				curSquare = squareGrid[i, j];
				Color actionColor;
				switch(policy[curSquare.xIndex, curSquare.yIndex]){
					case Action.Down:
					actionColor = new Color(down.r, down.g, down.b);
					break;
					case Action.DownLeft:
					actionColor = new Color(downleft.r, downleft.g, downleft.b);
					break;
					case Action.DownRight:
					actionColor = new Color(downright.r, downright.g, downright.b);
					break;
					case Action.Left:
					actionColor = new Color(left.r, left.g, left.b);
					break;
					case Action.None:
					actionColor = new Color(none.r, none.g, none.b);
					break;
					case Action.Right:
					actionColor = new Color(right.r, right.g, right.b);
					break;
					case Action.Up:
					actionColor = new Color(up.r, up.g, up.b);
					break;
					case Action.UpLeft:
					actionColor = new Color(upleft.r, upleft.g, upleft.b);
					break;
					case Action.UpRight:
					actionColor = new Color(upright.r, upright.g, upright.b);
					break;
					default:
					actionColor = Color.black;
					break;
				}
				
				beginX = curSquare.position.x - halfXDimension;
				endX = curSquare.position.x + halfXDimension;
				endY = curSquare.position.y + halfYDimension;
				beginY = curSquare.position.y - halfYDimension;
				Debug.DrawLine(new Vector3(beginX, curSquare.position.y), new Vector3(endX, curSquare.position.y), actionColor);
				Debug.DrawLine(new Vector3(curSquare.position.x, beginY), new Vector3(curSquare.position.x, endY), actionColor);
			}
		}
	}

	private partial class GridState {
        public Vector2 start;
        public Vector2 end;
        public AStarGrid grid;
		public Action[,] retPolicy;
        public PathfindingCallback callback;
		/// <summary>
		/// retPolicy is copied into the field; a later assignment to it does not reach the caller's
		/// variable, so results travel only through callback.
		/// </summary>
		public GridState(Vector2 start, Vector2 end, AStarGrid grid, ref Action[,] retPolicy, PathfindingCallback callback){
			this.start = start;
			this.end = end;
			this.grid = grid;
			this.retPolicy = retPolicy;
            this.callback = callback;
		}
	};
	
	/// <summary>
	/// None must stay first: it is the zero value, so a new Action[,] starts all None, which
	/// GetPolicy's fallback table relies on. GetPolicy also tries the members in this order.
	/// </summary>
	public enum Action {
		None,
		Left,
        Right,
		Up,
		Down,
        UpLeft,
		UpRight,
        DownLeft,
        DownRight,
	};

	/// <summary>
	/// A search node: a square, the cost so far, the node it came from and the action taken from
	/// there. Equality and hashing use only the square, so the queue treats two nodes for the same
	/// square as one regardless of cost or jump state; ordering uses cost alone.
	/// </summary>
	private class GridAndCost : IComparable {
		public AStarGrid.GridSquare block;
		public float cost;
		public GridAndCost prev;
		
		public Action action;
		//  0 = not in jump
		// >0 = in jump + time
		public int jumpState; 
		public GridAndCost(AStarGrid.GridSquare block, float cost, GridAndCost prev, Action action, int jumpState = 0) {
			this.block = block;
			this.cost = cost;
			this.prev = prev;
			this.action = action;
			this.jumpState = jumpState;
		}
		public int CompareTo(object obj) {
			GridAndCost o = (GridAndCost)obj;
			return cost.CompareTo(o.cost);
		}
		
		/// <summary>
		/// Null-aware wrappers over Equals, so comparing nodes by square never dereferences null.
		/// </summary>
		public static bool operator ==(GridAndCost o1, GridAndCost o2) {
			if (ReferenceEquals(o1, null)) {
				if (ReferenceEquals(o2, null))
					return true;
				return false;
			}
			if (ReferenceEquals(o2, null))
				return false;
			return o1.Equals(o2);
		}
		
		public static bool operator !=(GridAndCost o1, GridAndCost o2) {
			if (ReferenceEquals(o1, null)) {
				if (ReferenceEquals(o2, null))
					return false;
				return true;
			}
			if (ReferenceEquals(o2, null))
				return true;
			return !o1.Equals(o2);
		}
		
		public override bool Equals(object obj) {
			if (ReferenceEquals(obj, null))
				return false;	
			GridAndCost g = (GridAndCost) obj;
			return this.block.Equals(g.block);
		}
		
		public override int GetHashCode() {
			return this.block.GetHashCode();
		}
	}

	public partial class AStarGrid {
		/// <summary>
		/// Indexed [column, row]: column 0 sits at upperLeft.x and row 0 at lowerRight.y, so rows
		/// count upward.
		/// </summary>
		public GridSquare[,] grid;
		public Vector2 upperLeft;
		public Vector2 lowerRight;
		/// <summary>
		/// Square size in world units; square positions, bounds and distToFloor steps all use it.
		/// </summary>
		public const float gridXDimension = 0.25f;
		public const float gridYDimension = 0.25f;
		private float maxX;
		private float maxY;
		/// <summary>
		/// Holds one more square than the span needs in each direction: a 10-unit width gives
		/// ceil(10/0.25)+1 = 41 columns. maxX and maxY mark the far edge of the last square and
		/// serve as exclusive bounds in GetSquare.
		/// </summary>
		public AStarGrid(Vector2 upperLeft, Vector2 lowerRight) {
			this.upperLeft = upperLeft;
			this.lowerRight = lowerRight;
			int xLength = Mathf.CeilToInt((lowerRight.x - upperLeft.x)/gridXDimension);
			int yLength = Mathf.CeilToInt((upperLeft.y - lowerRight.y)/gridYDimension);
			grid = new GridSquare[xLength+1, yLength+1];
			for(int i = 0; i < grid.GetLength(1); i++){
				for(int j = 0; j < grid.GetLength(0); j++){
					Vector2 pos;
					pos.x = upperLeft.x + j*gridXDimension;
					pos.y = lowerRight.y + i*gridYDimension;
					grid[j,i] = new GridSquare(pos, j, i);
				}
			}
			maxX = upperLeft.x + (gridXDimension * grid.GetLength(0));
			maxY = lowerRight.y + (gridYDimension * grid.GetLength(1));
		}

		/// <summary>
		/// Only Block, Ladder, LadderSide and ForcedAction are stored as bits. Empty, BehindDoor
		/// and None set nothing, and a square with no bits reads as Empty.
		/// </summary>
		public enum BlockType {
			Empty,
			Block,
			Ladder,
			LadderSide,
			ForcedAction,
			BehindDoor,
			None
		};
		
		public GridSquare GetSquare(Vector2 position) {
			return GetSquare(position.x, position.y);
		}

		/// <summary>
		/// Floors the offset from the lower-left origin, so a square covers from its position to
		/// one square size beyond; e.g. x = upperLeft.x + 0.3 gives column floor(1.2) = 1. Points
		/// outside return null.
		/// </summary>
		public GridSquare GetSquare(float xx, float yy){
			if (xx >= maxX || xx < upperLeft.x || yy >= maxY || yy < lowerRight.y) {
				return null;
			}
			int xPos = Mathf.FloorToInt((xx - upperLeft.x)/gridXDimension);
			int yPos = Mathf.FloorToInt((yy - lowerRight.y)/gridYDimension);
			return grid[xPos, yPos];
		}

		public partial class GridSquare {
			/// <summary>
			/// Bit flags set by SetType; nothing here clears them.
			/// </summary>
			public byte type;
			public Vector2 position;
			/// <summary>
			/// Holds float.MaxValue until SetHeightFromGround runs, and afterwards for squares with
			/// no floor anywhere below.
			/// </summary>
			public float distToFloor;
			public Action ForcedAction;
			public int xIndex;
			public int yIndex;
			public GridSquare(Vector2 pos, int xIndex, int yIndex){
				distToFloor = float.MaxValue;
				position = pos;
				this.xIndex = xIndex;
				this.yIndex = yIndex;
			}
			/// <summary>
			/// Sets the forced-direction bit only; GetBlockType still reports Block or a ladder
			/// kind if one of those bits is also set.
			/// </summary>
			public void SetForcedAction(Action a){
				ForcedAction = a;
				SetType(BlockType.ForcedAction);
			}
			/// <summary>
			/// ORs in the bit, so a square can carry several types at once.
			/// </summary>
			public void SetType(BlockType Btype){
				switch (Btype){
					case BlockType.Block:
						type |= 0x01;
						break;
					case BlockType.Ladder:
						type |= 0x02;
						break;
					case BlockType.LadderSide:
						type |= 0x04;
						break;
					case BlockType.ForcedAction:
						type |= 0x08;
						break;
				}
			}
			/// <summary>
			/// Resolves combined bits by priority Block, Ladder, LadderSide, ForcedAction; e.g.
			/// type 0x0A (Ladder plus ForcedAction) reads as Ladder.
			/// </summary>
			public BlockType GetBlockType(){
				if((type & 0x01) > 0){
					return BlockType.Block;
				}
				else if((type & 0x02) > 0){
					return BlockType.Ladder;
				}
				else if((type & 0x04) > 0){
					return BlockType.LadderSide;
				}
				else if((type & 0x08) > 0){
					return BlockType.ForcedAction;
				}
				else {
					return BlockType.Empty;
				}
			}
		};
	}

    /// <summary>
    /// Receives the finished table, or null when no search ran; it may be invoked on a thread-pool
    /// thread.
    /// </summary>
    public delegate void PathfindingCallback(Action[,] policy);

    /// <summary>
    /// Search ordered by accumulated step cost. The distance term is divided by 1e9, so it only
    /// separates near-equal costs. Each square is expanded once, on its first pop, whatever its
    /// jump state. Reaching the end square hands the node chain to Backpath. If the queue empties
    /// first, the callback gets an all-None table rather than null.
    /// </summary>
    public static void GetPolicy(object state) {
        GridState gridState = (GridState)state;
        Vector2 start = gridState.start;
        Vector2 end = gridState.end;
        AStarGrid grid = gridState.grid;
        Action[,] retPolicy = gridState.retPolicy;
        PathfindingCallback callback = gridState.callback;

		// Never written; it serves only as the all-None result when the end is unreachable.
		Action[,] policy = new Action[grid.grid.GetLength(0), grid.grid.GetLength(1)];
		SortedList<float, GridAndCost> backlog = new SortedList<float, GridAndCost>();
		PriorityQueue<GridAndCost> pq = new PriorityQueue<GridAndCost>();
        // Find start and end squares, throw backing out if start and end aren't defined.
        AStarGrid.GridSquare startSquare = grid.GetSquare(start);
        AStarGrid.GridSquare endSquare = grid.GetSquare(end);
        if (startSquare == null || endSquare == null) {
            retPolicy = null;
            callback(retPolicy);
            return;
        }

        HashSet<AStarGrid.GridSquare> visitedSquares = new HashSet<AStarGrid.GridSquare>();
		pq.Add(new GridAndCost(startSquare, 0, null, Action.None, 0));
        while (pq.Count > 0) {
            GridAndCost gs = pq.PopMin();
			// A square's first pop fixes its path and jump state; later pops of the same square
			// are skipped.
			if(!visitedSquares.Contains(gs.block)) {

				visitedSquares.Add(gs.block);
				// Reference comparison works because GetSquare returns the grid's own square
				// objects.
				if (gs.block == endSquare) {
					retPolicy = Backpath(gs, visitedSquares, grid);
                    callback(retPolicy);
                    return;
				}
				// None is tried too: it keeps the square unless a jump or fall moves it.
				foreach (Action action in Enum.GetValues(typeof(Action))) {
					Action a = action;
					//Check if we're in the middle of a jump
					if(gs.jumpState > 0){
						//Little hacky here.
						//We cut down a distance for part of the jump, then the rest we let it fall.
						if(gs.jumpState < horizontalStepsUntilFalling) {
							if(a != Action.Up && a != Action.UpLeft && a != Action.UpRight) {
								continue;
							}
						}
						else if(a != Action.Down && a != Action.DownLeft && a != Action.DownRight) {
							continue;
						}
					}
					//determine if we are on a forced path and overwrite any other actions with our forced action if so.
					bool isForcedAction = false;
					// A forced square replaces the action being tried with its own, and the break
					// below stops the loop, so the forced move is its only successor.
					if(gs.block.GetBlockType() == AStarGrid.BlockType.ForcedAction && (gs.block.ForcedAction != Action.None)){
						a = gs.block.ForcedAction;
						isForcedAction = true;
					}
					//Check our actions
					GridAndCost ga = TransitionFunction(gs, a, endSquare, grid);
			        // Step cost is 1 for straight moves and 3 for diagonals, plus 10 when leaving
			        // a square strictly between 0 and standardHeightFromGround above the floor;
			        // e.g. an UpRight from a square at 0.25 costs 13.
			        float diagonalWeightIncrease = 1;
			        if(a == Action.UpLeft || a == Action.UpRight || a == Action.DownLeft || a == Action.DownRight){
			          diagonalWeightIncrease = 3;
			        }
			        if(gs.block.distToFloor > 0 && gs.block.distToFloor < standardHeightFromGround){
			          diagonalWeightIncrease += 10;
			        }
			        GridAndCost newState = new GridAndCost(ga.block, gs.cost + diagonalWeightIncrease, gs, a, ga.jumpState);
			        // Each node also adds the scaled Manhattan distance to the end. Because cost
			        // carries forward, these small terms add up along the path.
			        newState.cost += Mathf.Abs(newState.block.position.x - endSquare.position.x)/heuristicDivisionConstant + Mathf.Abs(newState.block.position.y - endSquare.position.y)/heuristicDivisionConstant;
			        // Contains and GetObject match by square through GridAndCost.Equals. A cheaper
			        // route overwrites the queued node's fields in place and passes it to Replace.
			        if (!pq.Contains(newState)) {
			          pq.Add(newState);
			        }
			        else if (newState.cost < pq.GetObject(newState).cost) {
			          GridAndCost obj = pq.GetObject(newState);
			          obj.action = a;
			          obj.cost = newState.cost;
			          obj.prev = newState.prev;
					  obj.jumpState = newState.jumpState;
			          pq.Replace(obj);
			        }
					//If we're executing a forced action, there's no need to go past taking our first action
					if(isForcedAction){
						break;
					}
				}
			}
		}
		retPolicy  = policy;
        callback(retPolicy);
	}

	/// <summary>
	/// Returns a node for the square reached by action a from gs, with the updated jump counter;
	/// cost, prev and action are left for the caller. Moves leaving the grid, or blocked both
	/// diagonally and straight up or down, return the current square.
	/// </summary>
	private static GridAndCost TransitionFunction(GridAndCost gs, Action a, AStarGrid.GridSquare destination, AStarGrid grid) {
		int xx = gs.block.xIndex;
		int yy = gs.block.yIndex;
		int newJumpState = gs.jumpState;
		bool jumping = false;

		// These states describe the square being left. A Ladder square (distToFloor 0) counts as
		// both on ladder and on ground, while a LadderSide square is never on the ground or
		// falling.
		bool onLadder = gs.block.GetBlockType() == AStarGrid.BlockType.Ladder;
		bool onLadderTop = gs.block.GetBlockType() == AStarGrid.BlockType.LadderSide;
		bool onGround = (gs.block.distToFloor <= standardHeightFromGround && !onLadderTop);
		bool falling = gs.block.distToFloor > standardHeightFromGround && !onLadder && !onLadderTop;

		//Reset out jump if we happen to be somewhere like a ladder where a jump is impossible.
		//Don't reset jump counter if it's just standard height from ground.
		if(onLadder || onLadderTop || (onGround && newJumpState > 1)) {
			newJumpState = 0;
		}
		//Reset that our state is "starting" a jump if we're already free falling.
		if(newJumpState == 0 && falling && !onLadder && !onLadderTop){
			// Walking off an edge sets the counter to 9 with the defaults, so after the increment
			// below every step drops one row.
			newJumpState = horizontalStepsUntilFalling + 1;
		}
		switch (a) {
			case Action.Left:
			xx--;
			break;

			case Action.Right:
			xx++;
			break;

			// On a ladder, Up climbs one row. Ladder squares also count as ground, so jumping is
			// set too: the counter becomes 1 and yy is forced one row up, which carries a climb
			// off the top into a jump.
			case Action.Up:
			//Can only go up if we're on a ladder
			if(onLadder){
				newJumpState = 0;
				yy++;
				//This is what allows us to get off the ladder
				if(onGround){
					jumping = true;
				}
			}
			//You can also jump off the ground when not on the ladder!
			else if(onGround && !onLadderTop){
				jumping = true;
				yy++;
			}
			break;

			case Action.Down:
			//Begin a fall if we're not already doing so OR about to do so.
			//Decrement our Y axis if we're going down from a ladder
			if((newJumpState == 0 || onLadder) && !onLadderTop) {
				yy--;
			}
			break;

			case Action.UpLeft:
			// The sideways step always applies; the rise happens only from the ground, otherwise
			// the jump block decides yy.
			if(onGround){
				yy++;
				jumping = true;
			}
			xx--;
			break;

			case Action.UpRight:
			if(onGround){
				yy++;
				jumping = true;
			}
			xx++;
			break;

			case Action.DownLeft:
			xx--;
			if((newJumpState == 0 || onLadder) && !onLadderTop) {
				yy--;
			}
			break;

			case Action.DownRight:
			xx++;
			if((newJumpState == 0 || onLadder) && !onLadderTop) {
				yy--;
			}
			break;

			case Action.None:
			break;

		}
		//Check our jump state and determine how we appropriately adjust the Y axis
		if(newJumpState > 0 || jumping){
			newJumpState++;
			//From the Y-axis continue going up "peakHeight" number of squares, and then coast out of the jump.
			if(newJumpState <= peakHeight){
				yy = gs.block.yIndex + 1;
			}
			//Tapper off the jump until we've gone "horizontalStepsUntilFalling" amount of times
			else if(newJumpState <= horizontalStepsUntilFalling){
				yy = gs.block.yIndex;
			}
			//Start a fall
			else {
				yy = gs.block.yIndex -1;
			}
		}
		// Invalid point, so those null should never be returned
		if (yy < 0 || yy >= grid.grid.GetLength(1) || xx < 0 || xx >= grid.grid.GetLength(0)) {
			return new GridAndCost(gs.block, 0, null, Action.None, newJumpState);
    	}
		// If the target is a block but the square at the target row in the current column is free,
		// the sideways part is dropped; e.g. UpRight into a wall rises straight up. Otherwise the
		// move is cancelled.
		if (grid.grid[xx, yy].GetBlockType() == AStarGrid.BlockType.Block) {
			if (grid.grid[gs.block.xIndex, yy].GetBlockType() != AStarGrid.BlockType.Block) {
				xx = gs.block.xIndex;
			} else {
				return new GridAndCost(gs.block, 0, null, Action.None, newJumpState);
			}
		}
    	return new GridAndCost(grid.grid[xx, yy], 0, null, Action.None, newJumpState);
	}

	/// <summary>
	/// Walks the prev chain back from the end node and writes on each predecessor's square the
	/// action that left it. Squares off the path, and the end square itself, stay None.
	/// </summary>
	private static Action[,] Backpath(GridAndCost end, HashSet<AStarGrid.GridSquare> visited, AStarGrid grid) {
		Action[,] policy = new Action[grid.grid.GetLength(0), grid.grid.GetLength(1)];
		for (int y = 0; y < policy.GetLength(1); y++) {
			for (int x = 0; x < policy.GetLength(0); x++) {
				policy[x,y] = Action.None;
			}
		}
		for (GridAndCost gs = end; gs.prev != null; gs = gs.prev) {
			policy[gs.prev.block.xIndex, gs.prev.block.yIndex] = gs.action;
		}
		return policy;
	}

    /// <summary>
    /// Checks a square-sized box centred on each square's position against three layer masks and
    /// records one type per square in terrain. A second pass, which can see neighbours, writes the
    /// types into the grid. Forced-direction layers are checked first, a ground hit then overrides
    /// to Block, and ladder layers are checked only when neither applied.
    /// </summary>
    private void CheckAllCollisions(AStarGrid grid) {

        Vector2 square = new Vector2();
        Vector2 halfSquare = new Vector2();
        // Block type grid
        AStarGrid.BlockType[,] terrain = new AStarGrid.BlockType[grid.grid.GetLength(0),grid.grid.GetLength(1)];
        // i = vertical
        for (int i = 0; i < grid.grid.GetLength(1); i++) {
            // j = horizontal
            for (int j = 0; j < grid.grid.GetLength(0); j++) {
                float halfXDimension = (AStarGrid.gridXDimension / 2);
                float halfYDimension = (AStarGrid.gridYDimension / 2);
                // The box spans half a square either side of the position, from position - 0.125
                // to position + 0.125 with the default size.
                float minX = grid.upperLeft.x + (j * AStarGrid.gridXDimension) - halfXDimension;
                float maxX = grid.upperLeft.x + (j * AStarGrid.gridXDimension) + halfXDimension;
                float minY = grid.lowerRight.y + (i * AStarGrid.gridYDimension) - halfYDimension;
                float maxY = grid.lowerRight.y + (i * AStarGrid.gridYDimension) + halfYDimension;

                square.x = minX;
                square.y = minY;
                halfSquare.x = maxX;
                halfSquare.y = maxY;

				Collider2D[] forcedActionCol = Physics2D.OverlapAreaAll(square, halfSquare, forcedDirectionCheckLayers);
				bool onForcedAction = false;
				if(forcedActionCol.Length > 0){
					// Only the first collider's ForcedAStarDirection is used; a collider without
					// one leaves the square unforced.
					ForcedAStarDirection fAD = forcedActionCol[0].gameObject.GetComponent<ForcedAStarDirection>();
					//Make sure this object is not null. Heavy investigation into this.
					if(fAD != null){
						AStarGrid.GridSquare g = grid.GetSquare(minX + halfXDimension, minY + halfYDimension);
						terrain[g.xIndex,g.yIndex] = AStarGrid.BlockType.ForcedAction;
						g.SetForcedAction(fAD.direction);
						onForcedAction = true;
					}
				}

                Collider2D[] squareCol = Physics2D.OverlapAreaAll(square, halfSquare, groundCheckLayers);
                // Only the first ground collider is inspected: if its name contains "Spine", the
                // square is not ground, even when another ground collider overlaps it.
                if (squareCol.Length > 0 && !squareCol[0].gameObject.name.Contains("Spine")) {
                    AStarGrid.GridSquare g = grid.GetSquare(minX + halfXDimension, minY + halfYDimension);
                    terrain[g.xIndex,g.yIndex] = AStarGrid.BlockType.Block;
                }
				else if(!onForcedAction) {
					Collider2D[] ladderCheck = Physics2D.OverlapAreaAll(square, halfSquare, ladderCheckLayers);
					if(ladderCheck.Length > 0) {
						AStarGrid.GridSquare g = grid.GetSquare(minX + halfXDimension, minY + halfYDimension);
						terrain[g.xIndex,g.yIndex] = AStarGrid.BlockType.Ladder;
					}
					else {
						AStarGrid.GridSquare g = grid.GetSquare(minX + halfXDimension, minY + halfYDimension);
						terrain[g.xIndex,g.yIndex] = AStarGrid.BlockType.Empty;
					}
                }
            }
        }

        // A ladder square with an Empty or Block neighbour on either side becomes LadderSide,
        // otherwise Ladder; e.g. a three-wide ladder has LadderSide edges and a Ladder middle, and
        // a one-wide ladder is all LadderSide. ForcedAction and ladder neighbours do not count.
        for (int y = 0; y < terrain.GetLength(1); y++) {
            for (int x = 0; x < terrain.GetLength(0); x++) {
                if (terrain[x,y] == AStarGrid.BlockType.Ladder) {
                    if ((x > 0 && (terrain[x-1,y] == AStarGrid.BlockType.Empty || terrain[x-1,y] == AStarGrid.BlockType.Block)) ||
                        (x < terrain.GetLength(0) - 1 && (terrain[x+1,y] == AStarGrid.BlockType.Empty || terrain[x+1,y] == AStarGrid.BlockType.Block))) {
                        grid.grid[x,y].SetType(AStarGrid.BlockType.LadderSide);
                    } else {
                        grid.grid[x,y].SetType(AStarGrid.BlockType.Ladder);
                    }
                } else {
                    // Empty sets no bit; ForcedAction sets the same bit SetForcedAction already
                    // set.
                    grid.grid[x,y].SetType(terrain[x,y]);
                }
            }
        }
    }

    /// <summary>
    /// Rows are walked bottom-up inside each column, which GetDistToGround depends on: each square
    /// reads the finished value of the square beneath it.
    /// </summary>
    private void SetHeightFromGround(AStarGrid grid) {
        AStarGrid.GridSquare[,] squareGrid = grid.grid;
        int xLength = squareGrid.GetLength(0);
        int yLength = squareGrid.GetLength(1);

        AStarGrid.GridSquare curSquare;
        for (int i = 0; i < xLength; i++) {
            for (int j = 0; j < yLength; j++) {
                curSquare = squareGrid[i, j];
                // Blocks and inner ladders are floors at 0; LadderSide is not, so its height
                // counts up from whatever lies below.
                if (curSquare.GetBlockType() == AStarGrid.BlockType.Block || curSquare.GetBlockType() == AStarGrid.BlockType.Ladder) {
                    curSquare.distToFloor = 0;
                }
                else{
                    curSquare.distToFloor = GetDistToGround(grid, curSquare);
                }
            }
        }
    }

    /// <summary>
    /// One square above a floor gives 0.25, two give 0.5, and so on. A bottom-row square, or one
    /// whose column never meets a floor below, gets float.MaxValue.
    /// </summary>
    private float GetDistToGround(AStarGrid grid, AStarGrid.GridSquare square) {
        AStarGrid.BlockType type = square.GetBlockType();
        if (type == AStarGrid.BlockType.Block || type == AStarGrid.BlockType.Ladder){
            return 0;
        }
        else if (square.yIndex > 0) {
            float dist = grid.grid[square.xIndex, square.yIndex - 1].distToFloor;
            if (dist < float.MaxValue) {
                return dist + AStarGrid.gridYDimension;
            }
        }
        return float.MaxValue;
    }
}
