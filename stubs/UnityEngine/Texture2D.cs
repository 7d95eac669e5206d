using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class Texture2D : UnityEngine.Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
	}
}
