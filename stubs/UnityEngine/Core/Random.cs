// Stands in for UnityEngine.Random: seedable random numbers (Engine.Reset sets the seed).
namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random rng = new System.Random(0);

		internal static void Seed(int seed) { rng = new System.Random(seed); }

		public static float value { get { return (float)rng.NextDouble(); } }

		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

		// max is exclusive; an empty range gives min
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
