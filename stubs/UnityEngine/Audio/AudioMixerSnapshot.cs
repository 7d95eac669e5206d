using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : UnityEngine.Object
	{
		public void TransitionTo(float timeToReach) { }
	}
}
