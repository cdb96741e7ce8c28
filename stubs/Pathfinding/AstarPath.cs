// Plain stand-in for the A* pathfinding package (AstarPath), not the real package: one grid graph
// that the game rescans.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData data = new AstarData();

    private void Awake()
    {
        active = this;
    }

    /// <summary>Re-checks the nodes inside the bounds.</summary>
    public void UpdateGraphs(Bounds bounds)
    {
        data.gridGraph.UpdateNodes(bounds);
    }

    /// <summary>Checks every node.</summary>
    public void Scan()
    {
        data.gridGraph.ScanAll();
    }
}
