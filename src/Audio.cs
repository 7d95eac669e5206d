/*
 * Switches the audio mixer between four snapshots chosen by MixerModes, and holds references to
 * the legend and gameplay music faders.
 */
using UnityEngine;
using UnityEngine.Audio;


public class Audio : MonoBehaviour
{
	public AudioFader musicLegend;
	public AudioFader musicGameplay;

  public AudioMixerSnapshot defaultMixer;
  public AudioMixerSnapshot pausedMixer;
  public AudioMixerSnapshot scoreMixer;
  public AudioMixerSnapshot lowTimeMixer;

  public enum MixerModes
  {
    defaultMode,
    pauseMode,
    scoreMode,
    lowTimeMode
  }

  void Start ()
  {

  }

  void Update ()
  {

  }

  /// <summary>
  /// Each mode blends to its own snapshot over one second, except lowTimeMode, which switches in
  /// 0.2 seconds.
  /// </summary>
  public void highPass (MixerModes mode)
  {
    if (mode == MixerModes.defaultMode)
    {
      defaultMixer.TransitionTo (1);
    }

    if (mode == MixerModes.pauseMode)
    {
      pausedMixer.TransitionTo (1f);
    }

    if (mode == MixerModes.scoreMode)
    {
      scoreMixer.TransitionTo (1f);
    }

    if (mode == MixerModes.lowTimeMode)
    {
      lowTimeMixer.TransitionTo (.2f);
    }
  }
}
