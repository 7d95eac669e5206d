using UnityEngine;
using System;

public class Weighted : MonoBehaviour
{
#region Private fields
	/// <summary>
	/// Chunks with the same weight will be combined into one
	/// </summary>
	private float PreviousWeight;
#endregion
#region Public fields
	/// <summary>
	/// The weight of the Chunk. Every move combines weights of
	/// all Chunks. If weights are equal - Chunks become one
	/// </summary>
	public float Weight;

	/// <summary>
	/// Final weight of the Chunk. And the weight of clean
	/// instance of this kind of Chunk
	/// </summary>
	public float TargetWeight;
	
	/// <summary>
	/// The speed of the weight change over time
	/// </summary>
	public float WeightSpeed;
	
	/// <summary>
	/// The Chunk object contains game logic for numbers
	/// </summary>
	public Chunk chunk;
#endregion

#region Events
	/// Weight was changed. Used for UI purposes. Needed to redraw
	/// digits
	public Action<GameObject> WeightChanged;
#endregion

#region Animation
	private float bzdynkTime;
	private bool bzdynkAnimation;
	
	private float deleteTime;
	private bool deleteAnimation;


	/// <summary>
	/// Use initial values instead of changing. Needed for cancelling
	/// animation. Will trigger WeightChanged event
	/// </summary>
	/// <param name="w">The weight</param>
	public void SetWeight(float w)
	{
		// All three weights become equal and a running animation stops, so no pending change
		// remains.
		Weight = PreviousWeight = TargetWeight = w;
		bzdynkAnimation = deleteAnimation = false;
		if (WeightChanged != null)
		{
			WeightChanged(gameObject);
		}
	}
#endregion

	void Start () 
	{
		chunk = gameObject.GetComponent<Chunk>();
	}

	public bool IsAnimation
	{
		get
		{
			return bzdynkAnimation || deleteAnimation;
		}
	}

	void Update () 
	{
		// Update does nothing until Start has found a Chunk on this object.
		if (chunk == null)
		{
			return;
		}
		// Time is remapped to t in 0..3 over BzdynkTimeLimit. The first two thirds swell and
		// return, and the last third dips slightly below TargetWeight.
		if (bzdynkAnimation)
		{
			// Bzdynk animation - a bit pounce
			float t = Mathf.Clamp(3 * bzdynkTime / chunk.manager.BzdynkTimeLimit, 0, 3);
			float animationParam = 0;
			if (t <= 2)
			{
				// Hermite approximation
				float xt = Mathf.Clamp01(t < 1 ? t : 2 - t);
				// Smoothstep 3x²-2x³ peaks at 1 when t=1, so the peak Weight is
				// TargetWeight*(1+BzdynkCoef). Halfway up (xt=0.5) it gives 0.5.
				animationParam = -2 * xt * xt * xt + 3 * xt * xt;
			}
			// At t=2 both branches run, but sin(π)=0, so the wave starts without a jump. Its
			// deepest dip is 1/8 of BzdynkCoef*TargetWeight.
			if (t >= 2)
			{
				// Wave
				float x = 3 - t;
				animationParam -= Math.Abs((float)Math.Sin(x*Math.PI)/8);
			}
			// Changing weight
			Weight = TargetWeight + chunk.manager.BzdynkCoef * animationParam *
				TargetWeight;

			bzdynkTime += Time.deltaTime;
			// Snapping to TargetWeight on the last frame removes any overshoot left from the
			// clamp.
			if (bzdynkTime >= chunk.manager.BzdynkTimeLimit)
			{
				bzdynkAnimation = false;
				Weight = TargetWeight;
			}
			// Notify UI
			WeightChanged(gameObject);
		}

		// The Chunks already added to the cell are being destroyed
		if (deleteAnimation)
		{
			float t = Mathf.Clamp(deleteTime/chunk.manager.DeleteTimeLimit, 
				0, 1);
			Weight = (1 - t) * TargetWeight;
			deleteTime += Time.deltaTime;
			if (deleteTime >= chunk.manager.DeleteTimeLimit)
			{
				deleteAnimation = false;
				Weight = 0;
			}
			WeightChanged(gameObject);
		}
	}

	public void Bzdynk()
	{
		// A call while the animation runs is ignored rather than restarting it.
		if (bzdynkAnimation)
			return;
		bzdynkTime = 0;
		bzdynkAnimation = true;
	}

	public void Delete()
	{
		if (deleteAnimation)
			return;
		deleteTime = 0;
		deleteAnimation = true;
	}
}
