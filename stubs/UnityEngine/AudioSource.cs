// Stand-in for the Unity engine's AudioSource: keeps clip, volume, pitch and the other settings, and the
// play state (playing from Play/PlayDelayed until the clip's length has passed in game time; a looping
// source plays on); makes no sound. PlayClipAtPoint keeps and logs the clips it played.
// A source with a clip and playOnAwake (on unless the layout turns it off) plays when its object becomes live.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : UnityEngine.AudioBehaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] float m_SpatialBlend;
		[SerializeField] float m_MaxDistance = 500f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_StartTime;

		// every clip PlayClipAtPoint played, in order
		public static readonly List<AudioClip> clipsPlayedAtPoint = new List<AudioClip>();

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Clip == null)
					return false;
				float elapsed = Time.time - m_StartTime;
				if (elapsed < 0f)
					return false;
				if (m_Loop)
					return true;
				if (m_Pitch == 0f)
					return true;
				return elapsed < m_Clip.length / Math.Abs(m_Pitch);
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			m_Playing = true;
			m_StartTime = Time.time + delay;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
				return;
			clipsPlayedAtPoint.Add(clip);
			Debug.Log("PlayClipAtPoint " + clip.name + " at " + position + " volume " + volume);
		}
	}
}
