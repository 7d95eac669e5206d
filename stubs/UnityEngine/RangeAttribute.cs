using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class RangeAttribute : UnityEngine.PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
