using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Voronoi
{
	public class Point
	{
		public float x;
		public float y;
		public int algorithmID;
		public Vector3 ToVector3() => default;
	}
}
