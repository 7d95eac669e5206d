// Stand-in for the Unity engine's TextureFormat: the pixel formats the game and the stand-in ask for,
// with the engine's values.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4,
		DXT5 = 12
	}
}
