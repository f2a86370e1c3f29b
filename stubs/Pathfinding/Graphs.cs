// Stands in for the A* Pathfinding Project's graph types that PointGraph.cs and AStarFollowLevelGenerator.cs use: NavGraph, GridGraph, GraphNode, PointNode, NNConstraint and the JsonOptIn attribute.
using System;
using UnityEngine;

namespace Pathfinding
{
    public abstract class NavGraph
    {
    }

    // A grid of width x depth square nodes of nodeSize world units around center.
    public class GridGraph : NavGraph
    {
        public Vector3 center;
        public int width = 100;
        public int depth = 100;
        public float nodeSize = 1f;
        public Vector2 unclampedSize = new Vector2(100f, 100f);

        public void UpdateSizeFromWidthDepth()
        {
            unclampedSize = new Vector2(width * nodeSize, depth * nodeSize);
        }
    }

    public abstract class GraphNode
    {
        public Int3 position;
    }

    // Nodes at the same Int3 position are chained through next.
    public class PointNode : GraphNode
    {
        public PointNode next;
    }

    public class NNConstraint
    {
        public virtual bool Suitable(GraphNode node)
        {
            return node != null;
        }
    }
}

namespace Pathfinding.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class JsonOptInAttribute : Attribute
    {
    }
}
