// Stands in for the A* Pathfinding Project's Seeker component, Path and OnPathDelegate: the stand-in world has no obstacles, so a path goes straight from start to end.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
    }

    public class Seeker : MonoBehaviour
    {
        // Answers at once: the callback gets the finished path before StartPath returns.
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            Path path = new Path();
            path.vectorPath.Add(start);
            path.vectorPath.Add(end);
            if (callback != null)
            {
                callback(path);
            }
            return path;
        }
    }
}
