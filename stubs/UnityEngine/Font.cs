using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class Font : UnityEngine.Object
	{
		public Material material { get; set; }
	}
}
