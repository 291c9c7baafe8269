// Stand-in for Unity's Random: one shared pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>A number in [0, 1].</summary>
        public static float value
        {
            get { lock (source) return (float)source.NextDouble(); }
        }

        /// <summary>An int in [min, max); min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            lock (source) return source.Next(min, max);
        }

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
