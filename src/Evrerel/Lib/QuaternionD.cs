/*
 * Double-precision rotation quaternion with factories for axis-angle, look, from-to and
 * single-axis rotations, plus conversions to and from Unity's float Quaternion. Slerp, SetVertical
 * and SetUp are built from these factories and the product operator, which composes rotations.
 * Euler-angle access and Rh2Lh go through Unity's Quaternion, so they work at float precision.
 */
using System;
using UnityEngine;

namespace Evrerel.Lib
{
	public struct QuaternionD
	{
		public double x;
		public double y;
		public double z;
		public double w;

		public QuaternionD(double x, double y, double z, double w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		static QuaternionD QQProduct = identity;
		public static QuaternionD identity { get { return new QuaternionD(0, 0, 0, 1); } }


		public QuaternionD normalized {
			get {
				// quaternion normalization is the same as vector's
				double sqrt = Math.Sqrt(w * w + x * x + y * y + z * z);
				// A zero quaternion gives an infinite factor and NaN components.
				double factor = 1 / sqrt;
				return this * factor;
			}
		}

		public static double Dot(QuaternionD a, QuaternionD b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }


		/// <summary>
		///   <para>Returns the angle in radians between two rotations /a/ and /b/.</para>
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static double Angle(QuaternionD a, QuaternionD b) {
			double dot = Dot(a, b);
			// The absolute dot treats q and -q as one rotation, and clamping to 1 keeps Acos
			// defined under rounding. Example: identity against a 90° turn about Y gives dot ≈
			// 0.7071, Acos gives π/4, and doubling gives π/2 before MathEx.toPI.
			return MathEx.toPI(Math.Acos(Math.Min(Math.Abs(dot), 1.0)) * 2.0);
		}

		/// <summary>
		///   <para>Creates a rotation which rotates /angle/ radians around /axis/.</para>
		/// </summary>
		/// <param name="angle"></param>
		/// <param name="axis"></param>
		public static QuaternionD AngleAxis(double angle, Vector3D axis) {
			double len = axis.magnitude;
			QuaternionD quat = identity;
			// A zero axis yields identity; otherwise the axis is normalized, so any length works.
			// Example: angle π about (0,0,2) gives (0, 0, 1, 0).
			if (len > 0) {
				double cos = Math.Cos(angle / 2);
				double sin = Math.Sin(angle / 2);
				quat.x = axis.x / len * sin;
				quat.y = axis.y / len * sin;
				quat.z = axis.z / len * sin;
				quat.w = cos;
			}
			return quat;
		}

		public void GetAxisAngle(out Vector3D axis, out double angle) {
			double sqrMagnitude = x * x + y * y + z * z;
			if (sqrMagnitude > 0) {
				axis = new Vector3D(x, y, z) / Math.Sqrt(sqrMagnitude);
				// For a unit quaternion w is cos(angle/2); a w at or past ±1, which rounding can
				// produce, is taken as no rotation so Acos never returns NaN.
				angle = (w <= -1 || w >= 1) ? 0 : Math.Acos(w) * 2;
				angle = MathEx.toPI(angle);
			} else {
				axis = Vector3D.forward;
				angle = 0;
			}
		}

		/// <summary>
		/// Builds the rotation matrix from right = up x forward, up' = forward x right, and the
		/// forward row, then converts it to a quaternion, picking the branch by the largest
		/// diagonal to avoid dividing by a small root. The forward vector is normalized first, so
		/// the matrix is orthonormal.
		/// </summary>
		public static QuaternionD LookRotation(Vector3D forward, Vector3D up)
		{
			forward = forward.normalized;
			Vector3D right = Vector3D.Cross(up, forward).normalized;
			Vector3D trueUp = Vector3D.Cross(forward, right);
			double m00 = right.x;
			double m01 = right.y;
			double m02 = right.z;
			double m10 = trueUp.x;
			double m11 = trueUp.y;
			double m12 = trueUp.z;
			double m20 = forward.x;
			double m21 = forward.y;
			double m22 = forward.z;
			double trace = m00 + m11 + m22;
			QuaternionD quaternion = identity;
			// Example: forward (0,0,1) and up (0,1,0) give right (1,0,0) and trueUp (0,1,0), so
			// the trace is 3 and s = 2, giving w = 1 and x, y, z = 0, the identity.
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1);
				quaternion.w = s * 0.5;
				s = 0.5 / s;
				quaternion.x = (m12 - m21) * s;
				quaternion.y = (m20 - m02) * s;
				quaternion.z = (m01 - m10) * s;
				return quaternion;
			}
			if ((m00 >= m11) && (m00 >= m22))
			{
				double rootX = Math.Sqrt(((1 + m00) - m11) - m22);
				double factorX = 0.5 / rootX;
				quaternion.x = 0.5 * rootX;
				quaternion.y = (m01 + m10) * factorX;
				quaternion.z = (m02 + m20) * factorX;
				quaternion.w = (m12 - m21) * factorX;
				return quaternion;
			}
			if (m11 > m22)
			{
				double rootY = Math.Sqrt(((1 + m11) - m00) - m22);
				double factorY = 0.5 / rootY;
				quaternion.x = (m10 + m01) * factorY;
				quaternion.y = 0.5 * rootY;
				quaternion.z = (m21 + m12) * factorY;
				quaternion.w = (m20 - m02) * factorY;
				return quaternion;
			}
			double rootZ = Math.Sqrt(((1 + m22) - m00) - m11);
			double factorZ = 0.5 / rootZ;
			quaternion.x = (m20 + m02) * factorZ;
			quaternion.y = (m21 + m12) * factorZ;
			quaternion.z = 0.5 * rootZ;
			quaternion.w = (m01 - m10) * factorZ;
			return quaternion;
		}
		public static QuaternionD LookRotation(Vector3D forward) { return LookRotation(forward, Vector3D.up); }


		/// <summary>
		///   <para>Creates a rotation which rotates from /fromDirection/ to /toDirection/.</para>
		/// </summary>
		/// <param name="u"></param>
		/// <param name="v"></param>
		public static QuaternionD FromToRotation(Vector3D u, Vector3D v)
		{
			// For unit u and v at angle θ, (u×v, 1+u·v) is 2cos(θ/2) times the rotation
			// quaternion, so dividing by its length gives that rotation; inputs must be unit
			// length. Example: (1,0,0) to (0,1,0) gives n = √2 and (0, 0, 0.707, 0.707). Opposite
			// vectors make n zero and return identity.
			Vector3D w = Vector3D.Cross(u, v);
			double d = 1 + Vector3D.Dot(u, v);

			double x = w.x;
			double y = w.y;
			double z = w.z;
			double n = Math.Sqrt(x * x + y * y + z * z + d * d);
			if (n > 0)
				return new QuaternionD(x / n, y / n, z / n, d / n);
			return identity;
		}

		public static QuaternionD Slerp(QuaternionD qa, QuaternionD qb, double t) {
			// This is the rotation taking qa to qb; its angle is scaled by t and applied after qa,
			// so t = 0 gives qa and t = 1 gives qb for unit inputs.
			QuaternionD diff = Inverse(qa) * qb;
			double angle = 0;
			Vector3D axis = Vector3D.forward;
			diff.GetAxisAngle(out axis, out angle);
			return qa * AngleAxis(angle * t, axis) ;
		}

		public static QuaternionD Inverse(QuaternionD q)
		{
			// Negating the vector part inverts only unit quaternions; Conjugate below uses the
			// same formula.
			return new QuaternionD(-q.x, -q.y, -q.z, q.w);
		}

		public static QuaternionD Conjugate(QuaternionD q)
		{
			return new QuaternionD(-q.x, -q.y, -q.z, q.w);
		}

		/// <summary>
		/// Both directions convert through Unity's float Quaternion, so values lose double
		/// precision and angles use Unity's degree convention.
		/// </summary>
		public Vector3D eulerAngles { get { return (Vector3D)((Quaternion)this).eulerAngles; } set { var q = Quaternion.identity; q.eulerAngles = (Vector3)value; x = q.x; y = q.y; z = q.z; w = q.w; } }

		/// <summary>
		///   <para>Creates a rotation which rotates /radians/ around the X axis.</para>
		/// </summary>
		/// <param name="radians"></param>
		public static QuaternionD XRotation(double radians) {
			double halfRadians = radians * 0.5;
			return new QuaternionD(Math.Sin(halfRadians), 0.0d, 0.0d, Math.Cos(halfRadians));
		}

		public static QuaternionD YRotation(double radians) {
			double halfRadians = radians * 0.5d;
			return new QuaternionD(0.0d, Math.Sin(halfRadians), 0.0d, Math.Cos(halfRadians));
		}

		public static QuaternionD ZRotation(double radians) {
			double halfRadians = radians * 0.5d;
			return new QuaternionD(0.0d, 0.0d, Math.Sin(halfRadians), Math.Cos(halfRadians));
		}

		public static QuaternionD Rh2Lh(QuaternionD q)
		{
			Vector3D euler = q.eulerAngles;
			euler.y = -euler.y;
			euler.z = -euler.z;
			// Mirrors by negating the Y and Z Euler angles and rebuilds through Unity, so the
			// result has float precision.
			return (QuaternionD)Quaternion.Euler((Vector3)euler);
		}

		public static QuaternionD Rh2Lh2(QuaternionD q)
		{
			QuaternionD newq = q;
			// Negates y and z directly with no Euler round-trip, which keeps double precision.
			newq.z = -newq.z;
			newq.y = -newq.y;
			return newq;
		}

		/// <summary>
		/// Вращает кватернион для того чтобы его вертикаль совпала с UP
		/// </summary>
		public static QuaternionD SetVertical(QuaternionD q, Vector3D UP)
		{
			var up = q * Vector3D.up;
			var fwd = q * Vector3D.forward;
			// UP minus its component along the rotated forward lies in the plane perpendicular to
			// forward. Up lies in that plane as well, so the delta's axis is parallel to forward
			// and forward is left unchanged.
			var newUp = (UP - fwd * Vector3D.Dot(fwd, UP)).normalized;
			// Flipping up when it points away keeps the delta within 90°, so the result's up may
			// end up along the opposite of newUp.
			var from = up * (Vector3D.Dot(up, newUp) > 0 ? 1.0d : -1.0d);
			var delta = FromToRotation(from, newUp);
			return delta * q;
		}

		public static QuaternionD SetUp(QuaternionD q, Vector3D up)
		{
			// Keeps q's forward direction and lets LookRotation rebuild the rest from the new up.
			return LookRotation(q * Vector3D.forward, up);
		}

		public override string ToString()
		{
			return string.Format("({0:F4}, {1:F4}, {2:F4}, {3:F4})", x, y, z, w);
		}

		// Overrides.

		// Fast Quaternion Product as described in 
		// http://www.euclideanspace.com/maths/algebra/realNormedAlgebra/quaternions/code/index.htm
		public static QuaternionD operator *(QuaternionD q, QuaternionD q1)
		{
			// This is the Hamilton product: for rotations, q * q1 applies q1 first and then q.
			QQProduct.w = q.w * q1.w - q.x * q1.x - q.y * q1.y - q.z * q1.z;

			QQProduct.x = (q.w * q1.x) + (q.x * q1.w) + (q.y * q1.z) - (q.z * q1.y);
			QQProduct.y = (q.w * q1.y) + (q.y * q1.w) + (q.z * q1.x) - (q.x * q1.z);
			QQProduct.z = (q.w * q1.z) + (q.z * q1.w) + (q.x * q1.y) - (q.y * q1.x);
			return QQProduct;
		}

		public static QuaternionD operator +(QuaternionD a, QuaternionD b)
		{
			return new QuaternionD(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
		}

		public static QuaternionD operator -(QuaternionD a, QuaternionD b)
		{
			return new QuaternionD(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
		}

		public static QuaternionD operator *(QuaternionD a, double d) { return new QuaternionD(a.x * d, a.y * d, a.z * d, a.w * d); }

		public static QuaternionD operator *(double d, QuaternionD a) { return a * d; }

		public static explicit operator Quaternion(QuaternionD q) { return new Quaternion((float)q.x, (float)q.y, (float)q.z, (float)q.w); }

		public static implicit operator QuaternionD(Quaternion q) { return new QuaternionD(q.x, q.y, q.z, q.w); }
	}
}
