/*
 * Per-chunk visual layer. LateUpdate scales the number display from a zoom factor and eases the
 * chunk color toward a target. Other methods run the appear/disappear, ice overlay, bonus glow and
 * number tweens. Colors come from the GameLevelConfig set through colorsConfig, which removeFire,
 * refresh, disappear and removeBonusOnChunk all read. A bonus is attached by addBonus, fired by
 * activateBonuses and detached by removeBonusOnChunk. Much of the work is deferred through Invoke,
 * coroutines and iTween, so scheduled calls can run after the starting method returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChunkAdditions : MonoBehaviour {
	public Chunk parentChunk;
	public ChunkNumber chunkNumber;
	public Animator chunkNumberAnimator;
	public Animator effectsAnimator;
	Animator chunkAnimator;

	/// <summary>
	/// Holds the ice overlay instance. isOnFire says whether it is currently shown.
	/// </summary>
	GameObject fire;
	public bool isOnFire;
	public bool rotated;
	public bool coloring = false;

	public Bonus bonus;

	public ChunkShadowScript shadow;

	/// <summary>
	/// Multiplies the target alpha in LateUpdate. It is set to the bonus alpha while a bonus is
	/// held and to the default otherwise.
	/// </summary>
	float alpha;

	GameLevelConfig config;

	/// <summary>
	/// Starts at 0, so the number stays at zero scale until a zoom tween or zoomNumber sets it.
	/// </summary>
	public float numberZooming;
	public Vector2 scaleFactor = Vector2.one;

	/// <summary>
	/// A random per-chunk multiplier between 0.75 and 1.1, so numbers differ slightly in size.
	/// </summary>
	float personalScaleCoef = 1;

	void Start() {
		alpha = Globals.Instance.defaultChunkAlpha;
		// Only this component is removed. The rest of Start still runs in this call.
		if (!parentChunk.isActiveAndEnabled) {
			Destroy(this);
		}
		transform.localScale = Vector3.zero;

		personalScaleCoef = Random.Range(0.75f, 1.1f);
	}

	Color currentChunkColor = new Color(0,0,0);
	Color targetColor = new Color(0,0,0);
	/// <summary>
	/// The divisor of the color easing. Each frame closes 1/smooth of the remaining gap, so 30
	/// closes about 3.3% per frame.
	/// </summary>
	public float smooth = 30f;
	public float approximateRadius = 1;
	float _roundingFactor = 1;
	public float roundingFactor {
		get {
			return _roundingFactor;
		}
		set {
			_roundingFactor = value;
		}
	}
	void LateUpdate() {
		if (parentChunk==null)
			return;
		// The radius is capped at 5. Example: scale (1,1), zoom 1, radius 8 gives 5/4 = 1.25, and
		// with a coefficient of 0.9 the scale is 1.125.
		var v = new Vector3(scaleFactor.x, scaleFactor.y)*numberZooming* (Mathf.Min (5, approximateRadius)/4f)*personalScaleCoef;
		transform.localScale = v;
		if (coloring) {
			// Easing that slows down as it nears the target: from r 0 toward r 1 with smooth 10,
			// the value goes 0.1, then 0.19. The alpha target is scaled by the alpha field.
			currentChunkColor += new Color(
				(targetColor.r - currentChunkColor.r)/(smooth),
				(targetColor.g - currentChunkColor.g)/(smooth),
				(targetColor.b - currentChunkColor.b)/(smooth),
				(targetColor.a*alpha - currentChunkColor.a)/(smooth)
				);
			parentChunk.color = currentChunkColor;
		}
	}

	public void appearDelayed(float delay) {
		parentChunk.transform.localScale = Vector3.zero;
		
		Invoke("appear", delay);
	}
	public void appear() {
		float y = parentChunk.transform.localPosition.y;
		// The start delay grows with height. On a 1000-pixel screen, y = 0 gives 500/2000 = 0.25s,
		// and y = 500 gives 0.5s.
		float yFactor = (Screen.height/2f + y)/2000f;
		float delay = yFactor;

		parentChunk.transform.localScale = Vector3.zero;
		iTween.ScaleTo(parentChunk.gameObject, iTween.Hash("scale", Vector3.one, "delay", delay, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
	}
	public void planColoring() {
		float number = chunkNumber.number;
		// Number 4 starts coloring after 0.2 + 0.25 = 0.45s, and number 20 after 1.05s. Until then
		// LateUpdate leaves the chunk color alone.
		Invoke("setColoringTrue", number/20f + 1/number); 
	}
	void setColoringTrue() {
		coloring = true;
	}

	public void setNumber (int num, bool animated = false) {
		chunkNumber.setNumber(num);
		if (animated) {
			chunkNumberAnimator.Play("Show");
		}
		// Any new number marks the chunk as not correct.
		parentChunk.correct = false;
	}
	public void addFire() {
		if (isOnFire)
			return;
		if (fire!=null) {
			removeFire();
		}
		// Ice prefab plus a separate frozen animation. Two queues follow: an aggressive tint after
		// 0.3s, then a neutral one delayed 10000s.
		fire = Prefabs.addPrefab("Prefabs/ChunkIce", parentChunk.transform, Vector3.back/2f);
		var script = fire.GetComponent<ChunkIceScrpit>();
		script.parentChunk = parentChunk;
		script.iceAnimation = Prefabs.addPrefab("Prefabs/Gameplay/Effects/Frozen", parentChunk.transform, new Vector3(0, 0, -1), 2);
		fire.transform.forward = parentChunk.transform.forward;
		fire.name = "Fire";
		isOnFire = true;
		ChunkColorModificator.CreateChunkAndNumberColoringQueueTo(parentChunk, new Color(0.725f, 0.972f, 1), new Color(0.431f, 0.811f, 0.847f) , ChunkColorModificator.ModType.agressive, 5, 0.3f);
		ChunkColorModificator.CreateChunkAndNumberColoringQueueTo(parentChunk, new Color(0.725f, 0.972f, 1), new Color(0.431f, 0.811f, 0.847f) , ChunkColorModificator.ModType.neutral, 5, 10000f);
	}
	public void removeFire() {
		if (!isOnFire)
			return;
		// Reads config, so colorsConfig must be set first.
		ChunkColorModificator.CreateChunkAndNumberColoringQueueTo(parentChunk, config.chunkmainColor, config.chunknumberColor, ChunkColorModificator.ModType.agressive, 5, 0);
		var iceAnim = fire.GetComponent<ChunkIceScrpit>().iceAnimation.GetComponent<Animator>();
		iceAnim.Play("Out");
		// The ice animation plays Out and gets an AutoDestroy, while the ice object itself is
		// destroyed right away.
		iceAnim.gameObject.AddComponent<AutoDestroy>();
		Destroy(fire.gameObject);
		fire = null;
		isOnFire = false;
	}

	public Color color {
		get {
			return currentChunkColor;
		}
		set {
			currentChunkColor = value;
		}
	}

	public void ColorTo(Color col, float _smooth = 10) {
		// A smooth of 0 keeps the current easing speed.
		if (_smooth!=0)
			smooth = _smooth;
		targetColor = col;
	}

	public void showNumberDelayed(float delay) {
		// Cancels first, so repeated calls keep only the latest schedule.
		CancelInvoke("showNumber");
		Invoke("showNumber", delay);
	}
	public void showNumber() {
		chunkNumberAnimator.Play("Show");
	}

	public void refresh(ChunkColorModificator.ModType modType, float delay = 0) {
		fadeToColorAndReturnDefault(colorsConfig.chunkcomboColor, 2, modType, delay);
	}

	public void fadeToColorAndReturnDefault(Color col1, float sm1, ChunkColorModificator.ModType modType1, float delay1 = 0) {
		if (!parentChunk.isActiveAndEnabled) {
			return;
		}
		// The chunk returns to the main color one second after the flash: a delay of 0.5 gives the
		// flash at 0.5s and the return at 1.5s.
		ChunkColorModificator.CreateColoringQueueTo(parentChunk, col1, modType1, sm1, delay1);
		ChunkColorModificator.CreateColoringQueueTo(parentChunk, colorsConfig.chunkmainColor, ChunkColorModificator.ModType.neutral, 50, delay1+1);
	}

	public GameLevelConfig colorsConfig {
		get {
			return config;
		} set {
			config = value;
			// Fades in from transparent by lowering the current alpha by 1. Smooth takes the
			// chunk's number, so chunk 10 closes 10% per frame and higher numbers ease more
			// slowly.
			targetColor = config.chunkmainColor;
			currentChunkColor -= new Color(0,0,0,1);
			smooth = parentChunk.number;
			setNumberColor(config.chunknumberColor);
		}
	}

	public void disappear(float delay = 0, bool increasingNumber = false) {
		stop();
		// Fades to fully transparent at the current hue. Smooth is random 4–10 plus number/1.5, so
		// number 6 gives 8–14.
		targetColor = currentChunkColor-new Color(0,0,0,1);
		smooth = Random.Range(4f, 10f) + chunkNumber.number/1.5f;
		if (increasingNumber) {
			chunkNumberAnimator.Play("Increase");
			// Increase plays first, so the number hides 0.5s after the given delay.
			Invoke("hideNumber", delay+0.5f);
			chunkNumberAnimator.speed = 1;
		} else {
			Invoke("hideNumber", delay);
			chunkNumberAnimator.speed = 1f;
		}

		ChunkColorModificator.CreateColoringQueueTo(parentChunk, targetColor, ChunkColorModificator.ModType.agressive, smooth, (chunkNumber.number)/30f);

		if (shadow!=null) {
			// Started by name with a delay of 0, so the shadow fades through the coroutine rather
			// than in this call.
			StartCoroutine("disappearShadowDelayed", 0);
		}

		if (bonus!=null) {
			// The bonus and ice are cleared before the final transparent queue below, and both
			// read config.
			removeBonusOnChunk();
		}
		if (isOnFire) {
			removeFire();
		}

		ChunkColorModificator.CreateColoringQueueTo(parentChunk, config.chunkmainColor-new Color(0,0,0,1), ChunkColorModificator.ModType.agressive, 5, 0);

		if (effectsAnimator!=null) {
			Destroy(effectsAnimator.gameObject);
		}
	}

	IEnumerator disappearShadowDelayed(float delay) {
		yield return new WaitForSeconds(delay);
		shadow.disappear();
	}

	void hideNumber() {
		chunkNumberAnimator.Play("Hide");
	}

	/// <summary>
	/// Only one bonus per chunk; later calls do nothing while one is held. SuperTime has no bonus
	/// of its own, so it adds nothing.
	/// </summary>
	public void addBonus(Bonus.BonusType type) {
		if (bonus==null && type != Bonus.BonusType.SuperTime) {
			// The higher bonus alpha takes effect through the alpha target in LateUpdate.
			alpha = Globals.Instance.bonusChunkAlpha;
			GameObject emptyGameObject = new GameObject(type.ToString());

			switch (type) {
				case Bonus.BonusType.ShowNextPrev:
					// The bonus object sits under the field, not under the chunk, so it outlives
					// the chunk's visuals.
					bonus = emptyGameObject.AddComponent<BonusNextPrev>();
					break;
				case Bonus.BonusType.FreezeTime:
					bonus = emptyGameObject.AddComponent<BonusTimeFreeze>();
					break;
			}
			bonus.scene = Globals.Instance.scenesSwitcher.gameplayScene;
			bonus.transform.parent = Globals.Instance.scenesSwitcher.gameplayScene.field.transform;
			bonus.transform.localPosition = new Vector3(0, 70, -50);
			bonus.transform.localScale = Vector3.zero;
			bonus.transform.forward = transform.forward;
			
			Debug.Log("add bonus chunkAnimator " + chunkAnimator);
			// Started by name so removeBonusOnChunk can stop it by name.
			StartCoroutine("RecolorShadow");
			roundingFactor = 2;
		}
	}
	IEnumerator RecolorShadow() {
		// Dividing by 255 also divides alpha, which is why alpha is set back to 1 below.
		Color color1 = new Color(255, 40, 166) / 255;
		Color color2 = new Color(255, 252, 0) / 255;
		Color color3 = new Color(0, 255, 144) / 255;
		Color color4 = new Color(0, 252, 255) / 255;
		Color color5 = new Color(0, 126, 255) / 255;
		Color color6 = new Color(153, 62, 255) / 255;

		Color[] colors = new Color[] { color1, color2, color3, color4, color5, color6 };

		Color col = colors[Random.Range(0, colors.Length)];
		col.a = 1;

		if (shadow!=null) {
			shadow.targetColor = col;
			shadow.transform.localScale = Vector3.one * 1.05f;

			iTween.PunchScale(shadow.gameObject, Vector3.one / 20f, 1.5f);

			shadow.offsetNulify();
		}
		yield return new WaitForSeconds(1);
		// Restarts itself each second with a new random color and punch, until it is stopped by
		// name.
		StartCoroutine("RecolorShadow");
	}

	public void stop() {
		foreach (var modificator in GetComponentsInChildren<ChunkColorModificator>()) {
			modificator.stop();
		}
	}

	public void removeBonusOnChunk() {
		bonus = null;
		StopCoroutine("RecolorShadow");
		StopCoroutine("slowlyReturnColor");
		alpha = Globals.Instance.defaultChunkAlpha;

		// Needs colorsConfig to be set.
		setNumberColor(colorsConfig.chunknumberColor);
		if (shadow!=null) {
			shadow.targetColor = colorsConfig.shadowColor;
			shadow.transform.localScale = Vector3.one;
			shadow.offsetReset();
		}

		Debug.Log("REMOVE BONUS");


		roundingFactor = 1;
	}

	public void setNumberColor(Color col) {
		chunkNumber.color = col;
	}

	public void playEffect(string animName) {
		effectsAnimator.Play(animName);
	}

	IEnumerator comboRoutine(int combo) {
		yield return new WaitForEndOfFrame();
		var parentTransform = Globals.Instance.scenesSwitcher.gameplayScene.transform;
		var parentPos = new Vector3(parentChunk.transform.localPosition.x, parentChunk.transform.localPosition.y, 0);
		var circle = Prefabs.addPrefab("Prefabs/Gameplay/Circle", parentTransform, new Vector3(parentPos.x, parentPos.y, -10), 1, true);
		circle.GetComponent<SpriteRenderer>().color = config.chunknumberColor;
	}
	public void addComboCircle(int combo) {
		StartCoroutine(comboRoutine(combo));
	}
	public void zoomNumber(float toFactor = 1, float fromFactor = 0, float delay = 0, bool killingTween = true) {
		if (delay == 0) {
			// With no delay the value jumps to fromFactor at once; otherwise the current zoom
			// holds until the tween starts.
			numberZooming = fromFactor;
		}
		if (killingTween) {
			// Stops every tween on this object, not just earlier zooms.
			iTween.Stop(gameObject);
		}
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", fromFactor,
			"to", toFactor,
			"time", 0.3f,
			"delay", delay,
			"onstart", "onZoomingStarted",
			"onstarttarget", gameObject,
			"onupdate", "onZoomingNumberUpdated",
			"onupdatetarget", gameObject,
			"oncomplete", "onZoomingCompleted",
			"oncompletetarget", gameObject,
			"easetype", iTween.EaseType.easeInOutSine
			));
	}

	void onZoomingNumberUpdated(float value) {
		numberZooming = value;
	}
	Color targetNumberColor = Color.white;

	public void colorNumberTo(Color target, float delay = 0, float time = 0.5f, bool killingTween = true) {
		if (killingTween) {
			iTween.Stop(chunkNumber.gameObject);
		}
		targetNumberColor = target;
		iTween.ValueTo(chunkNumber.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", time,
			"delay", delay,
			"onupdate", "onNumberColoringUpdated",
			"onupdatetarget", gameObject,
			"easetype", iTween.EaseType.easeInOutSine
			));
	}

	void onNumberColoringUpdated(float value) {
		Color myColor = chunkNumber.color;
		// Each update moves the current color by value times the remaining gap, so the change
		// compounds. Going 0→1 with updates 0.2 and then 0.4 gives 0.2, then 0.52. At value 1 it
		// lands exactly on the target.
		Color mulColor = (targetNumberColor-myColor)*value;
		Color result = myColor + mulColor;
		setNumberColor(result);
	}

	public void activateBonuses(int number, int numbers) {
		if (bonus!=null) {
			// Ice is cleared before activation. Afterwards the bonus is only detached from the
			// chunk: a time freeze keeps running on its own object.
			removeFire();
			bonus.lastClickedChunk = parentChunk;
			bonus.Activate(number, numbers);
			removeBonusOnChunk();
		}
	}			
}
