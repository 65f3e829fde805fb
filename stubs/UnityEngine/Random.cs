// Stand-in for UnityEngine.Random (Unity engine): random numbers backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        /// <summary>
        /// The value is never 1 here, because NextDouble stays below 1, while Unity's Random.value
        /// includes 1.
        /// </summary>
        public static float value
        {
            get { return (float)s_Random.NextDouble(); }
        }

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_Random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
