using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Collider : UnityEngine.Component
	{
		public bool enabled { get; set; }
	}
}
