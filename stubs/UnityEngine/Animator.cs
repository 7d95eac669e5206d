using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public class Animator : UnityEngine.Behaviour
	{
		public float speed { get; set; }
		public void Play(string stateName) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void CrossFade(string stateName, float transitionDuration) { }
	}
}
