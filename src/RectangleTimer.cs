/*
 * Drives a rectangular countdown outline around the gameplay camera view, drawn by two mirrored
 * RectangleTimerHalf objects. Each frame it eases its own percent and colour toward their targets
 * and pushes both to the halves and to the two materials. show tweens a border offset that sets
 * the outline's size relative to the camera bounds. The blinking property runs a self-restarting
 * coroutine that pulses the colour and plays a heartbeat.
 */
using UnityEngine;
using System.Collections;

public class RectangleTimer : MonoBehaviour
{
	public float targetPercent;
	public float currentPercent;

	/// <summary>
	/// Offset added to the camera bounds to size the outline; show tweens it toward -10 when shown
	/// and 30 when hidden.
	/// </summary>
	private float border = -10f;
	private Bounds bounds;
	public Vector2 size = Vector2.zero;

    [SerializeField]
    private RectangleTimerHalf right;
    [SerializeField]
    private RectangleTimerHalf left;

	[SerializeField]
	private Material sharedMaterial;

    [SerializeField]
    private Material coverMaterial;

    public bool freeSmooth = false;

    [SerializeField]
    private GameFill fill;

	private Color targetColor = Color.black;
	private Color currentColor = Color.black;

    private float smooth = 20;
    private float mult = 1f;

    private bool _blinking = false;

    private bool toshow = true;

    void Start()
	{
        bounds = Globals.Instance.cameras.gameplayCamera.GetComponent<Camera>().OrthographicBounds();
        sizeReset();
        // Applies a border of 10, so the outline starts 10 units larger than the camera view on
        // each axis.
        onScaleUpdated(-border);
    }

    public void sizeReset()
    {
        gameObject.SetActive(true);
        size = new Vector2(bounds.size.x - border, bounds.size.y - border);
    }

	public float targetWidth
	{
		set
		{
            left.targetWidth = right.targetWidth = value;
		}
	}

	void Update()
	{
        // With freeSmooth the divisor follows progress: at currentPercent 0.5 it is 5, so each
        // frame closes a fifth of the gap.
        if (freeSmooth)
            smooth = currentPercent*10;
        else
            smooth = 10;

        // A target below 0.1, or a zero divisor, sets the divisor to 1, so the value reaches the
        // target in a single frame.
        if (targetPercent < 0.1f || smooth == 0)
        {
            smooth = 1;
        } 

        if (targetPercent < 0)
        {
            targetPercent = 0;
        }

        // Closes a fixed fraction of the remaining gap each frame: with divisor 10, current 0.5
        // and target 1, the result is 0.55.
        currentPercent += (targetPercent - currentPercent) / smooth;

        left.percent = right.percent = currentPercent;

        // The colour is read back from the shared material, so any other write to that material
        // changes the easing's starting point.
        currentColor = sharedMaterial.color;
		currentColor += new Color(
			(targetColor.r * mult - currentColor.r) / smooth,
			(targetColor.g * mult - currentColor.g) / smooth,
			(targetColor.b * mult - currentColor.b) / smooth,
			1f
			);

		sharedMaterial.color = coverMaterial.color = currentColor;

        left.updateColor(currentColor);
        right.updateColor(currentColor);
    }

    public bool blinking {
		get
		{
			return _blinking;
		}
		set
        {
            // Acts only when the state changes, so setting the same value twice neither starts a
            // second coroutine nor switches the mixer again.
            if (value && _blinking == false)
            {
                StartCoroutine("blink");

                Globals.Instance.audio.highPass(Audio.MixerModes.lowTimeMode);
            }
            if (value == false && _blinking == true)
            {
                StopCoroutine("blink");
                mult = 1;

                Globals.Instance.audio.highPass(Audio.MixerModes.defaultMode);
            }
            _blinking = value;
		}
	}

	private IEnumerator blink()
	{
        // Toggles mult between 1 and 1.5, so the eased target colour alternates between normal and
        // 1.5 times brighter every 2 seconds.
        mult = 2.5f - mult;
        if (targetPercent > 0.01f) {
            NNAudio.playAudioOn("Audio/SFX/Events/HeartBeat", gameObject, Vector3.zero, 0.1f, 1f, 1f, 0f);
        }
        else
        {
            Globals.Instance.audio.highPass(Audio.MixerModes.defaultMode);
        }
            yield return new WaitForSeconds(2f);
        // Restarts itself by name instead of looping, so StopCoroutine with the name "blink" in
        // the setter ends the chain.
        StartCoroutine("blink");
    }

    public void show(bool _toshow = true, float delay = 0)
    {
        toshow = _toshow;

        iTween.Stop(gameObject);
        // The tween starts from the current border, so a reversed call continues smoothly; -10
        // draws the outline 10 units smaller than the camera bounds, and 30 draws it 30 units
        // larger.
        iTween.ValueTo(gameObject, iTween.Hash("from", border, "to", toshow ? -10f : 30f, "delay", delay, "time", 0.5f,
                "onstart", "onScaleStarted", "onstarttarget", gameObject,
                "onupdate", "onScaleUpdated", "onupdatetarget", gameObject,
                "oncomplete", "onScaleCompleted", "oncompletetarget", gameObject,
                "easetype", iTween.EaseType.easeInOutCubic));
    }

    private void onScaleStarted()
    {
        
    }

    private void onScaleUpdated(float value)
    {
        border = value;
        size = new Vector2(bounds.size.x + value, bounds.size.y + value);

        left.size = right.size = size;
    }

    private void onScaleCompleted() {  }


    /// <summary>
    /// Applied gradually by Update and multiplied by mult while blinking.
    /// </summary>
    public void setColor(Color col)
    {
        targetColor = col;
    }

    public void setColorInstantly(Color col)
    {
        // Update reads the current colour back from the shared material, so it is set there too.
        targetColor = currentColor = sharedMaterial.color = col;
    }
}
