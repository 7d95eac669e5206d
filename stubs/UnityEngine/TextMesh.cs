using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class TextMesh : UnityEngine.Component
	{
		public string text { get; set; }
		public Color color { get; set; }
		public Font font { get; set; }
	}
}
