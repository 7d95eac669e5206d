using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class Camera : UnityEngine.Behaviour
	{
		public float orthographicSize { get; set; }
		public int pixelWidth { get; set; }
		public int pixelHeight { get; set; }
		public Rect pixelRect { get; set; }
		public Vector3 ViewportToWorldPoint(Vector3 position) => default;
		public Vector3 WorldToScreenPoint(Vector3 position) => default;
		public Vector3 ScreenToViewportPoint(Vector3 position) => default;
	}
}
