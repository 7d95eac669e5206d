using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class Canvas : UnityEngine.Behaviour
	{
		public float scaleFactor { get; set; }
		public Rect pixelRect { get; set; }
		public Camera worldCamera { get; set; }
	}
}
