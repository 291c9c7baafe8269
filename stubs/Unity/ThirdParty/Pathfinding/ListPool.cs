// Stand-in for the A* Pathfinding Project's ListPool: lists handed out and taken back for reuse.
using System.Collections.Generic;

namespace Pathfinding.Util
{
    public static class ListPool<T>
    {
        private static readonly Stack<List<T>> pool = new Stack<List<T>>();

        /// <summary>An empty list, reused from the pool when there is one.</summary>
        public static List<T> Claim()
        {
            lock (pool)
                return pool.Count > 0 ? pool.Pop() : new List<T>();
        }

        /// <summary>Empties the list and puts it back into the pool.</summary>
        public static void Release(List<T> list)
        {
            list.Clear();
            lock (pool)
                pool.Push(list);
        }
    }
}
