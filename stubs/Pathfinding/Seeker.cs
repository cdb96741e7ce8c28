// Plain stand-in for the A* pathfinding package (Seeker), not the real package: computes paths on
// AstarPath.active's grid graph synchronously.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        /// <summary>
        /// Computes the path at once, calls the callback, and returns it. With no way through,
        /// the path has error set and an empty vectorPath.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path();
            List<Vector3> points = AstarPath.active.data.gridGraph.FindPath(start, end);
            if (points == null)
            {
                path.error = true;
            }
            else
            {
                path.vectorPath = points;
            }
            if (callback != null)
            {
                callback(path);
            }
            return path;
        }
    }
}
