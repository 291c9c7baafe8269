// Stand-in for the A* Pathfinding Project's PathUtilities: whether a path joins all the given nodes.
using System.Collections.Generic;

namespace Pathfinding
{
    public static class PathUtilities
    {
        /// <summary>True when every node is walkable and all lie in one area.</summary>
        public static bool IsPathPossible(List<GraphNode> nodes)
        {
            return nodes.TrueForAll(node => node.Walkable && node.Area == nodes[0].Area);
        }
    }
}
