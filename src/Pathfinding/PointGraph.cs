using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization;

namespace Pathfinding {
	[JsonOptIn]
	public partial class PointGraph : NavGraph {
		/// <summary>Info about a structure used to speed up GetNearest queries</summary>
		private partial struct GetNearestHelper {
			/// <summary>Initializes a new instance of the <see cref="Pathfinding.PointGraph.GetNearestHelper"/> struct</summary>
			public GetNearestHelper(Vector3 position, float maxDistSqr, NNConstraint constraint, Dictionary<Int3, PointNode> nodeLookup) {
				this.position = position;
				this.maxDistSqr = maxDistSqr;
				this.constraint = constraint;
				this.nodeLookup = nodeLookup;
				// Starting at infinity lets the first node searched always win. The minimums stay
				// infinite and their nodes stay null if nothing is found.
				this.minDist = float.PositiveInfinity;
				this.minConstDist = float.PositiveInfinity;
				this.minNode = minConstNode = null;
			}

			/// <summary>
			/// Update the nearest node and distance with possibly better values.
			/// Search all nodes with the specified Int3 position.
			///
			/// Note that there may be multiple nodes which have the exact same position.
			///
			/// This method may update the <see cref="minConstDist"/>, <see cref="minConstNode"/>, <see cref="minDist"/> and <see cref="minNode"/> fields.
			/// </summary>
			public void Search (Int3 p) {
				PointNode candidateNode;

				// Nodes sharing one Int3 key are chained through next.
				if (nodeLookup.TryGetValue(p, out candidateNode)) {
					//Traverse all nodes at that position and find the closest one
					for (var node = candidateNode; node != null; node = node.next) {
						// Calculate the distance to the node
						float dist = (position - (Vector3)node.position).sqrMagnitude;

						// The unconstrained nearest ignores maxDistSqr and the constraint.
						if (dist < minDist) {
							minDist = dist;
							minNode = node;
						}

						// A node counts for the constrained result only if it lies strictly inside
						// maxDistSqr and passes the constraint. A null constraint accepts every
						// node. Both comparisons use squared distances.
						if (dist < minConstDist && dist < maxDistSqr && (constraint == null || constraint.Suitable(node))) {
							minConstDist = dist;
							minConstNode = node;
						}
					}
				}
			}
		}
	}
}
