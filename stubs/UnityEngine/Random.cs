// Stand-in for Unity's Random (UnityEngine core module).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        // Inclusive at both ends.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Max is exclusive; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_Random.Next(minInclusive, maxExclusive);
        }

        public static float value
        {
            get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                // Uniform direction: z uniform in [-1, 1], angle uniform around Z.
                double z = s_Random.NextDouble() * 2.0 - 1.0;
                double phi = s_Random.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(phi)), (float)(r * Math.Sin(phi)), (float)z);
            }
        }
    }
}
