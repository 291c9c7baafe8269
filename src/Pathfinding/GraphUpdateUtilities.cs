using System.Collections.Generic;
using Pathfinding.Util;

namespace Pathfinding {
	#region GraphUtilities

	public static class GraphUpdateUtilities
	{
		/// <summary>
		/// Wraps the two nodes in a pooled list and returns that list to the pool once the check
		/// has finished.
		/// </summary>
		public static bool UpdateGraphsNoBlock (GraphUpdateObject guo, GraphNode node1, GraphNode node2, bool alwaysRevert = false)
		{
			var listTemp = Util.ListPool<GraphNode>.Claim ();
			listTemp.Add (node1);
			listTemp.Add (node2);

			bool worked = UpdateGraphsNoBlock(guo, listTemp, alwaysRevert);
			Util.ListPool<GraphNode>.Release(listTemp);
			return worked;
		}

		public static bool UpdateGraphsNoBlock (GraphUpdateObject guo, List<GraphNode> nodes, bool alwaysRevert = false)
		{
			//First, we check if all nodes are walkable
			//If they are not, the (node,node) function would fail anyway
			//so there is no use continuing if we find a node which is not walkable
			for (int i=0;i<nodes.Count;i++) {
				if (!nodes[i].Walkable) {
					return false;
				}
			}

			// Changed nodes must be tracked so that RevertFromBackup can restore them if the
			// update has to be undone.
			guo.trackChangedNodes = true;

			bool worked = true;

			AstarPath.RegisterSafeUpdate (delegate() {
				AstarPath.active.UpdateGraphs (guo);
				AstarPath.active.FlushGraphUpdates ();

				// Only the given nodes are tested, so the update is kept when they stay connected
				// to each other.
				worked = worked && PathUtilities.IsPathPossible (nodes);

				if (!worked || alwaysRevert) {
					//Revert changes
					guo.RevertFromBackup ();

					//Some path requests have been blocked
					//We need to make sure those paths are recalculated
					AstarPath.active.FloodFill ();
				}
			});
			// Forces the queued delegate to run now, so that 'worked' holds the result of the path
			// check when it is returned below.
			AstarPath.active.FlushThreadSafeCallbacks ();

			guo.trackChangedNodes = false;

			return worked;
		}
	}
	#endregion
}
