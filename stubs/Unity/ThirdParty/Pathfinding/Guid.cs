// Stand-in for the A* Pathfinding Project's Guid: a fresh random 128-bit id written as hex.
namespace Pathfinding.Util
{
    public struct Guid
    {
        private readonly System.Guid value;

        private Guid(System.Guid value)
        {
            this.value = value;
        }

        public static Guid NewGuid()
        {
            return new Guid(System.Guid.NewGuid());
        }

        public override string ToString()
        {
            return value.ToString("N");
        }
    }
}
