// Stand-in for the Unity engine's Compass (Input.compass): there is no compass; it only keeps `enabled`.
namespace UnityEngine
{
	public class Compass
	{
		public bool enabled { get; set; }
	}
}
