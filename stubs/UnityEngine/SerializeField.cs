// Stand-in for the Unity engine's SerializeField attribute: marks a non-public field that the engine
// saves, loads from a layout and copies on Instantiate.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
