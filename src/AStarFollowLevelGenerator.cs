/*
 * Keeps the active A* grid graph at the same height as this object, which moves in steps of 200
 * units, and rescans the graph after each move. Start records the parent's position, registers
 * this component on GameControllerBehavior and subscribes ResetGridPosition to the exterior-level
 * reset event; OnDisable removes that subscription. Each move method looks up the grid graph,
 * changes this transform's y, and recenters the graph at graphPosition's x and z with the new y.
 * It then recomputes the graph size and starts a coroutine that scans all graphs three frames
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

public partial class AStarFollowLevelGenerator : MonoBehaviour {
	private AstarPath myAStar;
	private Matrix4x4 originalMatrix;
	private Vector3 originalPosition;
	public Vector3 graphPosition;

	// Use this for initialization
	void Start () {
		originalPosition = transform.parent.position;
		GameControllerBehavior.aStarGenerator = this;
		ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ResetGridPosition;
	}

	void OnDisable() {
		ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ResetGridPosition;
	}

	private void ResetGridPosition() {
		GridGraph aStarGrid = (Pathfinding.GridGraph)AstarPath.active.astarData.FindGraphOfType (typeof(GridGraph));
		// Puts this object back at the world position its parent had in Start, which undoes any
		// earlier up or down moves before the graph is recentered.
		transform.position = originalPosition;

		Vector3 position = new Vector3 (graphPosition.x, transform.position.y, graphPosition.z);
		aStarGrid.center = position;
		aStarGrid.UpdateSizeFromWidthDepth ();
		StartCoroutine (WaitThenScanGridGraph ());
	}

	public void MoveGraphDown() {
		Debug.Log ("Grid graph moved down");
		GridGraph aStarGrid = (Pathfinding.GridGraph)AstarPath.active.astarData.FindGraphOfType (typeof(GridGraph));
		// Each call lowers the graph by a fixed 200 units. Starting from y 0, two calls leave it
		// at -400, and the graph center follows that y.
		transform.position = new Vector3 (transform.position.x, transform.position.y - 200f, transform.position.z);
		Vector3 position = new Vector3 (graphPosition.x, transform.position.y, graphPosition.z);
		aStarGrid.center = position;
		aStarGrid.UpdateSizeFromWidthDepth ();
		StartCoroutine (WaitThenScanGridGraph ());
	}

	public void MoveGraphUp() {
		GridGraph aStarGrid = (Pathfinding.GridGraph)AstarPath.active.astarData.FindGraphOfType (typeof(GridGraph));
		transform.position = new Vector3 (transform.position.x, transform.position.y + 200f, transform.position.z);
		Vector3 position = new Vector3 (graphPosition.x, transform.position.y, graphPosition.z);
		aStarGrid.center = position;
		aStarGrid.UpdateSizeFromWidthDepth ();
		StartCoroutine (WaitThenScanGridGraph ());
	}

	/// <summary>
	/// Every move starts its own coroutine, so two moves made within three frames cause two full
	/// scans.
	/// </summary>
	private IEnumerator WaitThenScanGridGraph () {
		yield return null;
		yield return null;
		yield return null;
		ScanGridGraph ();
	}

	private void ScanGridGraph () {
		AstarPath.active.Scan ();
	}
}
