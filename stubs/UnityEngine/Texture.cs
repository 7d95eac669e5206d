using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Texture : UnityEngine.Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}
