using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class WaitForSeconds : UnityEngine.YieldInstruction
	{
		public WaitForSeconds(float seconds) { }
	}
}
