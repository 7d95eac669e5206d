// Stand-in for the Unity engine's KeyCode: the keys the game reads, with the engine's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		R = 114
	}
}
