// Stand-in for the Unity engine (UnityEngine): random numbers.
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random Source = new System.Random();

        // Integers: max is exclusive (returns min when max <= min).
        public static int Range(int min, int max)
        {
            return max <= min ? min : Source.Next(min, max);
        }

        // Floats: both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value => (float)Source.NextDouble();

        public static void InitState(int seed)
        {
            Source = new System.Random(seed);
        }
    }
}
