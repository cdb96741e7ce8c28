// Plain stand-in for the A* pathfinding package (AstarData), not the real package: holds the one
// grid graph.
namespace Pathfinding
{
    public class AstarData
    {
        public GridGraph gridGraph = new GridGraph();
    }
}
