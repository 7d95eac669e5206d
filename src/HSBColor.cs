/*
 * Converts a colour held as hue, saturation, brightness and alpha into a Unity Color by the usual
 * six-sector HSV formula.
 */
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and brightness, each from 0 to 1, with alpha.
/// </summary>
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static Color ToColor(HSBColor hsbColor)
	{
		float v = hsbColor.b;
		// Zero or negative saturation gives a grey at brightness b, whatever the hue.
		if (hsbColor.s <= 0)
			return new Color(v, v, v, hsbColor.a);
		// Hue wraps into [0,1) and picks a sector: h=0.25 gives sector 1.5, i=1, f=0.5, so with
		// s=b=1 the result is (0.5, 1, 0).
		float sector = (hsbColor.h - Mathf.Floor(hsbColor.h)) * 6;
		int i = (int)sector;
		float f = sector - i;
		float p = v * (1 - hsbColor.s);
		float q = v * (1 - hsbColor.s * f);
		float t = v * (1 - hsbColor.s * (1 - f));
		switch (i) {
			case 0: return new Color(v, t, p, hsbColor.a);
			case 1: return new Color(q, v, p, hsbColor.a);
			case 2: return new Color(p, v, t, hsbColor.a);
			case 3: return new Color(p, q, v, hsbColor.a);
			case 4: return new Color(t, p, v, hsbColor.a);
			default: return new Color(v, p, q, hsbColor.a);
		}
	}
}
