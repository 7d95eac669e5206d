using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ScreenOverlay : UnityEngine.MonoBehaviour
	{
		public float intensity;
	}
}
