// Stand-in for UnityEngine.Random: a fixed-seed generator, so every run draws the same numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random(12345);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        /// A float between min and max.
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        /// An int in [min, max); min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
