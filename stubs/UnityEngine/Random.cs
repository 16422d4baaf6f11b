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

        /// A float in [0, 1].
        public static float value => (float)rng.NextDouble();

        /// A float between min and max.
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        /// An int in [min, max); min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = insideUnitSphere;
                    float sqr = v.sqrMagnitude;
                    if (sqr > 1e-4f)
                    {
                        return v / Mathf.Sqrt(sqr);
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
