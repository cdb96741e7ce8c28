// Plain stand-in for the A* pathfinding package (Path), not the real package: a path computed at
// once by Seeker.StartPath.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();

        public bool error;

        /// <summary>Returns at once: the path is already computed when StartPath returns.</summary>
        public void BlockUntilCalculated()
        {
        }
    }
}
