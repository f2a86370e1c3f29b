/*
 * Groups the state of one nearest-node lookup on a point graph: query position, distance bounds,
 * two candidate nodes, constraint and an Int3-keyed node table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
	public partial class PointGraph {
		private partial struct GetNearestHelper {
			public Vector3 position;
			public float minConstDist, minDist, maxDistSqr;
			public PointNode minConstNode, minNode;
			NNConstraint constraint;
			Dictionary<Int3, PointNode> nodeLookup;
		}
	}
}
