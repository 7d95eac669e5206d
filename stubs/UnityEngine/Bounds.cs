using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 extents { get; set; }
		public Vector3 size { get; set; }
	}
}
