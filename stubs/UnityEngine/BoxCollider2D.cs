using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class BoxCollider2D : UnityEngine.Collider2D
	{
		public Vector2 size { get; set; }
		public Vector2 offset { get; set; }
	}
}
