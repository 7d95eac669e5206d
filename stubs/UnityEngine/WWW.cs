using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url) { }
		public string text { get; set; }
		public string error { get; set; }
		public Texture2D texture { get; set; }
		public void LoadImageIntoTexture(Texture2D tex) { }
	}
}
