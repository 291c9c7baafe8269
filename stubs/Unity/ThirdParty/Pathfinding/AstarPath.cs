// Stand-in for the A* Pathfinding Project's AstarPath: holds one plain graph (its nodes, joined
// with GraphNode.Connect), queues safe updates and graph updates and applies them when flushed,
// and flood-fills the areas of walkable connected nodes. Constructing one makes it the active one.
using System;
using System.Collections.Generic;
using Pathfinding;

public class AstarPath
{
    public static AstarPath active;

    /// <summary>The graph's nodes.</summary>
    public readonly List<GraphNode> nodes = new List<GraphNode>();

    private readonly List<Action> safeUpdates = new List<Action>();
    private readonly List<GraphUpdateObject> graphUpdates = new List<GraphUpdateObject>();

    public AstarPath()
    {
        active = this;
    }

    /// <summary>Queues a callback on the active AstarPath, to run at FlushThreadSafeCallbacks.</summary>
    public static void RegisterSafeUpdate(Action callback)
    {
        active.safeUpdates.Add(callback);
    }

    public void FlushThreadSafeCallbacks()
    {
        Action[] callbacks = safeUpdates.ToArray();
        safeUpdates.Clear();
        foreach (Action callback in callbacks)
            callback();
    }

    /// <summary>Queues the update, to be applied at FlushGraphUpdates.</summary>
    public void UpdateGraphs(GraphUpdateObject ob)
    {
        graphUpdates.Add(ob);
    }

    /// <summary>Applies the queued updates, then recomputes the areas.</summary>
    public void FlushGraphUpdates()
    {
        GraphUpdateObject[] updates = graphUpdates.ToArray();
        graphUpdates.Clear();
        foreach (GraphUpdateObject update in updates)
            update.Apply();
        FloodFill();
    }

    /// <summary>Gives every set of walkable nodes connected through walkable nodes its own area
    /// (1, 2, ...); unwalkable nodes get area 0.</summary>
    public void FloodFill()
    {
        foreach (GraphNode node in nodes)
            node.Area = 0;
        uint area = 0;
        Stack<GraphNode> stack = new Stack<GraphNode>();
        foreach (GraphNode start in nodes)
        {
            if (!start.Walkable || start.Area != 0)
                continue;
            area++;
            start.Area = area;
            stack.Push(start);
            while (stack.Count > 0)
                foreach (GraphNode next in stack.Pop().connections)
                    if (next.Walkable && next.Area != area)
                    {
                        next.Area = area;
                        stack.Push(next);
                    }
        }
    }
}
