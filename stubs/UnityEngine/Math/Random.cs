// Stand-in for UnityEngine.Random (Unity's engine is not available here): only the members the project and the stand-in call.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;

        public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }
        public static int seed { get { return s_Seed; } set { InitState(value); } }

        // 0..1, both ends included.
        public static float value { get { return (float)(s_Rng.Next(0, 0x1000001) / (double)0x1000000); } }

        // min included, max excluded; min when the range is empty; (max, min] when max < min.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            if (min > max) return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
            return min;
        }
        // min and max both included.
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
