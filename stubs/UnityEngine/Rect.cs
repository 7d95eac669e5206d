using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { }
		public float height { get; set; }
	}
}
