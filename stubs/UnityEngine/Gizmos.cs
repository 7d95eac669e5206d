// Stand-in for the Unity engine's Gizmos: editor-only debug drawing. Nothing is drawn or kept
// (only the current colour, as the engine reports it back).
namespace UnityEngine
{
	public class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}


		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

	}
}
