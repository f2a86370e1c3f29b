// Stands in for the A* Pathfinding Project's AstarPath component and its AstarData: the active instance and the graphs a scene configured.
using System;
using UnityEngine;
using Pathfinding;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData astarData = new AstarData();

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        UnityStandIn.PlayerLoop.Resetting += () => active = null;
    }

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    // The stand-in world has no colliders, so a scan finds no obstacle and leaves every graph as it is.
    public void Scan()
    {
    }
}

namespace Pathfinding
{
    public class AstarData
    {
        // Filled by the scene (the inspector in Unity).
        public NavGraph[] graphs = new NavGraph[0];

        public NavGraph FindGraphOfType(Type type)
        {
            foreach (NavGraph graph in graphs)
            {
                if (graph != null && graph.GetType() == type)
                {
                    return graph;
                }
            }
            return null;
        }
    }
}
