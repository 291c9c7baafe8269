// Stand-in for the A* Pathfinding Project's GraphNode: a node of a plain graph with its
// walkability, its area (set by AstarPath.FloodFill) and its connections to neighbour nodes.
using System.Collections.Generic;

namespace Pathfinding
{
    public class GraphNode
    {
        internal readonly List<GraphNode> connections = new List<GraphNode>();

        public bool Walkable { get; set; } = true;

        public uint Area { get; internal set; }

        /// <summary>Connects the two nodes both ways.</summary>
        public void Connect(GraphNode other)
        {
            if (!connections.Contains(other))
                connections.Add(other);
            if (!other.connections.Contains(this))
                other.connections.Add(this);
        }
    }
}
