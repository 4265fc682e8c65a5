// Stand-in for Unity's engine: Random (only the members the game's scripts and the stand-in engine call).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        // Uniform in [0, 1], both ends included.
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float min, float max) => min + (max - min) * value;

        // max is excluded; if max < min the result lies in (max, min]; if they are equal min is returned.
        public static int Range(int min, int max)
        {
            if (max > min) return min + (int)(rng.NextInt64((long)max - min));
            if (max < min) return min - (int)(rng.NextInt64((long)min - max));
            return min;
        }
    }
}
