// Stand-in for the Unity engine's Random: one seeded generator; Range(int, int) excludes the
// maximum, Range(float, float) and value include both ends; points on and in the unit sphere.
// InitState reseeds it (tests).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value => (float)(generator.Next(int.MaxValue) / (double)(int.MaxValue - 1));

        // A point spread evenly over the surface of the sphere of radius 1.
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(Mathf.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        // A point spread evenly through the ball of radius 1.
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(value);

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return minInclusive + (int)(generator.NextInt64((long)maxExclusive - minInclusive));
            }
            if (minInclusive > maxExclusive)
            {
                // Reversed bounds: the engine answers from (max, min].
                return minInclusive - (int)(generator.NextInt64((long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }
    }
}
