/*
 * Collects every DecorMovable and AudioSource under this object into public lists when Init is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegendStage : MonoBehaviour
{

	public List<DecorMovable> decors = new List<DecorMovable>();
	public List<AudioSource> audioSources = new List<AudioSource>();

	void Start(){
	}

	/// <summary>
	/// Appends without clearing, so calling Init twice lists each child twice.
	/// </summary>
	public void Init(){
		foreach(DecorMovable _decor in GetComponentsInChildren<DecorMovable>()){
			decors.Add(_decor);
		}
		foreach(AudioSource _source in GetComponentsInChildren<AudioSource>()){
			audioSources.Add(_source);
		}
	}
	void Update(){
	}
}
