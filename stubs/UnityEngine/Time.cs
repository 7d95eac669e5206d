// Stand-in for the Unity engine's Time: game time advanced by the frame loop (Host.Step), frameTime seconds
// a frame, scaled by timeScale; the unscaled and real-time values count the same frames unscaled.
namespace UnityEngine
{
	public class Time
	{
		static double scaled, unscaled;

		public static float time => (float)scaled;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float frameTime)
		{
			frameCount++;
			unscaledDeltaTime = frameTime;
			unscaled += frameTime;
			deltaTime = frameTime * timeScale;
			scaled += deltaTime;
		}

		internal static void Reset()
		{
			scaled = unscaled = 0;
			deltaTime = unscaledDeltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
