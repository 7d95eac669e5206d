// Stand-in for iTween, the tweening library for Unity: each call adds an iTween component to the
// target GameObject that runs the tween frame by frame in its Update (ValueTo sends the eased value
// to a callback; ScaleTo/ScaleFrom/PunchScale/ShakeScale change transform.localScale) and sends the
// onstart/onupdate/oncomplete callbacks by name with SendMessage.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// The easing curves, in families of three (in, out, in-out) and then linear.
	/// </summary>
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear,
	}

	enum Kind { Value, Scale, Punch, Shake }

	const EaseType defaultEase = EaseType.easeOutExpo;
	const float defaultTime = 1f;

	Kind kind;
	Hashtable args;
	float delay;
	float time;
	EaseType easeType;
	bool ignoreTimeScale;
	float fromValue, toValue;
	Vector3 fromScale, toScale, amount;
	float clock;
	bool started;
	bool stopped;

	/// <summary>Pairs of key and value; null (and an error) for an odd count.</summary>
	public static Hashtable Hash(params object[] args) {
		if (args.Length % 2 != 0) {
			Debug.LogError("iTween.Hash needs key, value pairs: got " + args.Length + " arguments");
			return null;
		}
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Tweens a number from "from" to "to" and sends each value to the "onupdate" method.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args) {
		iTween tween = launch(target, args, Kind.Value);
		if (tween == null) {
			return;
		}
		if (!tween.args.ContainsKey("from") || !tween.args.ContainsKey("to")) {
			Debug.LogError("iTween.ValueTo needs 'from' and 'to'");
			tween.stop();
			return;
		}
		try {
			tween.fromValue = Convert.ToSingle(tween.args["from"], CultureInfo.InvariantCulture);
			tween.toValue = Convert.ToSingle(tween.args["to"], CultureInfo.InvariantCulture);
		} catch (Exception e) when (e is InvalidCastException || e is FormatException) {
			Debug.LogError("iTween.ValueTo tweens numbers only: from " + tween.args["from"] + " to " + tween.args["to"]);
			tween.stop();
		}
	}

	/// <summary>Removes every tween of that object; none of them calls back again.</summary>
	public static void Stop(GameObject target) {
		Stop(target, "");
	}

	/// <summary>Removes the tweens of that type ("value", "scale", "punch", "shake"; "" for all) of that object.</summary>
	public static void Stop(GameObject target, string type) {
		if (!target) {
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>()) {
			if (tween.kind.ToString().StartsWith(type, StringComparison.OrdinalIgnoreCase)) {
				tween.stop();
			}
		}
	}

	/// <summary>Scale swings by about amount and comes back to where it was.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time) {
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	public static void PunchScale(GameObject target, Hashtable args) {
		iTween tween = launch(target, args, Kind.Punch);
		if (tween != null) {
			tween.amount = tween.vector("amount");
		}
	}

	/// <summary>Scale jitters randomly within amount, less and less, and comes back to where it was.</summary>
	public static void ShakeScale(GameObject target, Vector3 amount, float time) {
		iTween tween = launch(target, Hash("amount", amount, "time", time), Kind.Shake);
		if (tween != null) {
			tween.amount = amount;
		}
	}

	/// <summary>Sets the scale at once, then tweens back to the scale the object had.</summary>
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) {
		if (!target) {
			return;
		}
		Vector3 original = target.transform.localScale;
		target.transform.localScale = scale;
		ScaleTo(target, original, time);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	/// <summary>Tweens localScale from its value when the tween starts (after the delay) to "scale".</summary>
	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween tween = launch(target, args, Kind.Scale);
		if (tween != null) {
			tween.toScale = tween.vector("scale");
		}
	}

	static iTween launch(GameObject target, Hashtable args, Kind kind) {
		if (!target || args == null) {
			return null;
		}
		// Keys are read case-insensitively.
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry entry in args) {
			table[entry.Key.ToString()] = entry.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = table;
		tween.time = tween.number("time", defaultTime);
		tween.delay = tween.number("delay", 0);
		tween.easeType = tween.readEase();
		tween.ignoreTimeScale = table["ignoretimescale"] is bool ignore && ignore;
		return tween;
	}

	float number(string key, float fallback) {
		object value = args[key];
		return value == null ? fallback : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	Vector3 vector(string key) {
		object value = args[key];
		if (value is Vector3 v) {
			return v;
		}
		if (value is Vector2 v2) {
			return v2;
		}
		Debug.LogError("iTween: '" + key + "' needs a Vector3, got " + value);
		stop();
		return Vector3.zero;
	}

	EaseType readEase() {
		object value = args["easetype"];
		if (value is EaseType e) {
			return e;
		}
		EaseType parsed;
		if (value is string s && Enum.TryParse(s, true, out parsed)) {
			return parsed;
		}
		return defaultEase;
	}

	void stop() {
		if (stopped) {
			return;
		}
		stopped = true;
		Destroy(this);
	}

	void Update() {
		if (stopped) {
			return;
		}
		clock += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started) {
			if (clock < delay) {
				return;
			}
			begin();
			if (stopped) {
				return;
			}
		}
		float t = time <= 0 ? 1 : Math.Min(1, (clock - delay) / time);
		apply(t);
		if (t >= 1 && !stopped) {
			stop();
			callBack("oncomplete", null);
		}
	}

	/// <summary>The delay is over: take the starting scale and send onstart.</summary>
	void begin() {
		started = true;
		fromScale = transform.localScale;
		if (kind == Kind.Punch || kind == Kind.Shake) {
			// A punch or shake cut short by this one hands on the scale it was to come back to.
			foreach (iTween other in gameObject.GetComponents<iTween>()) {
				if (other != this && other.started && !other.stopped && (other.kind == Kind.Punch || other.kind == Kind.Shake)) {
					fromScale = other.fromScale;
					other.stop();
				}
			}
		}
		callBack("onstart", null);
	}

	void apply(float t) {
		switch (kind) {
			case Kind.Value:
				callBack("onupdate", fromValue + (toValue - fromValue) * curve(easeType, t));
				return;
			case Kind.Scale:
				transform.localScale = fromScale + (toScale - fromScale) * curve(easeType, t);
				break;
			case Kind.Punch:
				transform.localScale = fromScale + amount * punch(t);
				break;
			case Kind.Shake:
				float left = 1 - t;
				transform.localScale = fromScale + new Vector3(
					amount.x * UnityEngine.Random.Range(-1f, 1f) * left,
					amount.y * UnityEngine.Random.Range(-1f, 1f) * left,
					amount.z * UnityEngine.Random.Range(-1f, 1f) * left);
				break;
		}
		callBack("onupdate", null);
	}

	/// <summary>
	/// Sends "&lt;name&gt;" to "&lt;name&gt;target" (default: the tweened object) with
	/// "&lt;name&gt;params" if given, else with the value (if any).
	/// </summary>
	void callBack(string name, object value) {
		string method = args[name] as string;
		if (string.IsNullOrEmpty(method)) {
			return;
		}
		GameObject target = args[name + "target"] as GameObject;
		if (target == null) {
			target = gameObject;
		}
		if (!target) {
			return;
		}
		object parameter = args.ContainsKey(name + "params") ? args[name + "params"] : value;
		if (parameter == null) {
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Damped swing: 0 at both ends, first peak about 0.6 early on.</summary>
	static float punch(float t) {
		if (t <= 0 || t >= 1) {
			return 0;
		}
		return (float)(Math.Pow(2, -10 * t) * Math.Sin(t * 2 * Math.PI / 0.3));
	}

	/// <summary>Progress along the curve for t in [0, 1] (Robert Penner's easing equations).</summary>
	static float curve(EaseType type, float t) {
		if (type == EaseType.linear) {
			return t;
		}
		int family = (int)type / 3;
		switch ((int)type % 3) {
			case 0:
				return easeIn(family, t);
			case 1:
				return 1 - easeIn(family, 1 - t);
			default:
				return t < 0.5f ? easeIn(family, 2 * t) / 2 : 1 - easeIn(family, 2 - 2 * t) / 2;
		}
	}

	/// <summary>The "in" curve of each family, in the order of EaseType.</summary>
	static float easeIn(int family, float t) {
		switch (family) {
			case 0: return t * t;
			case 1: return t * t * t;
			case 2: return (float)(1 - Math.Cos(t * Math.PI / 2));
			case 3: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
			default: return (float)(1 - Math.Sqrt(Math.Max(0, 1 - t * t)));
		}
	}
}
