using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Evrerel.Lib
{
	public static class MathEx
	{
		public static double toPI(double angle) => default;
	}
}
