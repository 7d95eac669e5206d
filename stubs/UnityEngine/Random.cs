// Stand-in for the Unity engine's Random: one System.Random, seedable with InitState. Range(int, int) excludes
// the top, Range(float, float) and value include both ends.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();
		const int Steps = 1 << 24;

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// A float in [0, 1], both ends included.
		public static float value => rng.Next(0, Steps + 1) / (float)Steps;

		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

	}
}
