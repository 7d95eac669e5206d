using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public struct HSBColor
{
	public HSBColor(float h, float s, float b, float a) { }
	public static Color ToColor(HSBColor hsbColor) => default;
}
