// Stand-in for the Unity engine's RequireComponent attribute: names the components a script needs on
// its object (the engine adds them with it).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
