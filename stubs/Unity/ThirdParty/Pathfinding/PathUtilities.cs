// Stand-in for the A* Pathfinding Project's PathUtilities: whether a path joins all the given nodes.
using System.Collections.Generic;

namespace Pathfinding
{
    public static class PathUtilities
    {
        /// <summary>True when every node is walkable and all lie in one area.</summary>
        public static bool IsPathPossible(List<GraphNode> nodes)
        {
            if (nodes.Count == 0)
                return true;
            uint area = nodes[0].Area;
            foreach (GraphNode node in nodes)
                if (!node.Walkable || node.Area != area)
                    return false;
            return true;
        }
    }
}
