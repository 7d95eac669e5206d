using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class AudioClip : UnityEngine.Object
	{
		public float length { get; set; }
	}
}
