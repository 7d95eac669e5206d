using System;

namespace Evrerel.Lib
{
	public static class MathEx
	{
		/// <summary>
		/// The same angle in radians, brought into (-PI, PI].
		/// </summary>
		public static double toPI(double angle)
		{
			angle = angle % (2 * Math.PI);
			if (angle > Math.PI)
				angle -= 2 * Math.PI;
			else if (angle <= -Math.PI)
				angle += 2 * Math.PI;
			return angle;
		}
	}
}
