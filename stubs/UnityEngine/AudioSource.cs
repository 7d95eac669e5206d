using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityEngine
{
	public sealed class AudioSource : UnityEngine.AudioBehaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public float spatialBlend { get; set; }
		public float maxDistance { get; set; }
		public void Play() { }
		public void PlayDelayed(float delay) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
