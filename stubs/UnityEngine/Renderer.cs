using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Renderer : UnityEngine.Component
	{
		public bool enabled { get; set; }
		public Material material { get; set; }
		public string sortingLayerName { get; set; }
	}
}
