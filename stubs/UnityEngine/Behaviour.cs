using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Behaviour : UnityEngine.Component
	{
		public bool enabled { get; set; }
		public bool isActiveAndEnabled { get; set; }
	}
}
