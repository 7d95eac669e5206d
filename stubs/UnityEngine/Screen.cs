// Stand-in for the Unity engine's Screen: the size of the screen in pixels, 1080 x 1920 unless the host sets it.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;

	}
}
