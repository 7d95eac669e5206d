// Stand-in for the Unity engine's RangeAttribute: the editor's slider limits of a number field.
namespace UnityEngine
{
	public sealed class RangeAttribute : UnityEngine.PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
