using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class iTween : UnityEngine.MonoBehaviour
{
	public static Hashtable Hash(params object[] args) => default;
	public static void ValueTo(GameObject target, Hashtable args) { }
	public static void Stop(GameObject target) { }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { }
	public static void PunchScale(GameObject target, Hashtable args) { }
	public static void ShakeScale(GameObject target, Vector3 amount, float time) { }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { }
	public static void ScaleTo(GameObject target, Hashtable args) { }
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInOutCubic,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInOutCirc,
		linear,
	}
}
