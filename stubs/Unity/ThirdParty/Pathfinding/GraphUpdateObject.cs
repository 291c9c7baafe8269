// Stand-in for the A* Pathfinding Project's GraphUpdateObject: the nodes an update touches and
// the walkability it sets; with trackChangedNodes it keeps what it changed so that
// RevertFromBackup can restore it.
using System.Collections.Generic;

namespace Pathfinding
{
    public class GraphUpdateObject
    {
        public bool setWalkability;
        public bool trackChangedNodes;

        private readonly List<GraphNode> nodes;
        private readonly List<KeyValuePair<GraphNode, bool>> backup = new List<KeyValuePair<GraphNode, bool>>();

        public GraphUpdateObject(params GraphNode[] nodes)
        {
            this.nodes = new List<GraphNode>(nodes);
        }

        internal void Apply()
        {
            foreach (GraphNode node in nodes)
            {
                if (trackChangedNodes)
                    backup.Add(new KeyValuePair<GraphNode, bool>(node, node.Walkable));
                node.Walkable = setWalkability;
            }
        }

        /// <summary>Restores the walkability of the nodes changed while trackChangedNodes was on.</summary>
        public void RevertFromBackup()
        {
            for (int i = backup.Count - 1; i >= 0; i--)
                backup[i].Key.Walkable = backup[i].Value;
            backup.Clear();
        }
    }
}
