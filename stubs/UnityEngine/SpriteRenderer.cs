using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class SpriteRenderer : UnityEngine.Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; }
	}
}
