// Stand-in for the A* Pathfinding Project's Path: only the link that LockFreeStack chains paths with.
namespace Pathfinding
{
    public class Path
    {
        public Path next;
    }
}
