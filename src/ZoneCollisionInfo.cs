using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of a cut zone with the runs of the other zone's vertices that join its start and end,
/// and the indices of those runs.
/// </summary>
public class ZoneCollisionInfo
{
    public List<Vector2> Points { get; private set; }
    public List<Vector2> StartPoints { get; private set; }
    public int StartIndex { get; private set; }
    public List<Vector2> EndPoints { get; private set; }
    public int EndIndex { get; private set; }

    public ZoneCollisionInfo(List<Vector2> points, List<Vector2> startPoints, int startIndex, List<Vector2> endPoints, int endIndex)
    {
        Points = points;
        StartPoints = startPoints;
        StartIndex = startIndex;
        EndPoints = endPoints;
        EndIndex = endIndex;
    }
}
