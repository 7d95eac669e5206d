using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class AsyncOperation : UnityEngine.YieldInstruction
	{
		public float progress { get; set; }
	}
}
