// Helper of the engine stand-in (not engine API): vector and rotation arithmetic done on the public fields of
// Vector2/Vector3/Quaternion, so that Transform and Camera do not depend on how those structs implement it.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Builds vectors and quaternions through their public fields and composes rotations from them.
	/// An all-zero quaternion is read as the identity before multiplying, inverting or rotating.
	/// Div gives 0 for any component whose divisor is zero. Euler turns each angle into half-angle
	/// radians (PI/360 per degree) and multiplies y by x by z. LookRotation returns the identity
	/// for a zero forward and uses the x axis when up is parallel to forward.
	/// </summary>
	internal static class EM
	{
		public static Vector3 V3(float x, float y, float z) => new Vector3 { x = x, y = y, z = z };
		public static Vector2 V2(float x, float y) => new Vector2 { x = x, y = y };
		public static Quaternion Q(float x, float y, float z, float w) => new Quaternion { x = x, y = y, z = z, w = w };
		public static Quaternion Identity => Q(0, 0, 0, 1);
		public static Vector3 Add(Vector3 a, Vector3 b) => V3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 Sub(Vector3 a, Vector3 b) => V3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 Mul(Vector3 a, Vector3 b) => V3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Div(Vector3 a, Vector3 b) => V3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		public static Vector3 Scale(Vector3 a, float s) => V3(a.x * s, a.y * s, a.z * s);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => V3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Length(Vector3 a) => (float)Math.Sqrt(Dot(a, a));
		public static Vector3 Normalize(Vector3 a) { float l = Length(a); return l > 1e-6f ? Scale(a, 1 / l) : V3(0, 0, 0); }
		public static bool IsZeroQ(Quaternion q) => q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0;
		// default(Quaternion) is all zero; it is treated as the identity, as the engine does for rotations.
		public static Quaternion Fix(Quaternion q) => IsZeroQ(q) ? Identity : q;

		public static Quaternion Mul(Quaternion a, Quaternion b)
		{
			a = Fix(a); b = Fix(b);
			return Q(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Quaternion Inverse(Quaternion q)
		{
			q = Fix(q);
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return Q(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			q = Fix(q);
			Vector3 u = V3(q.x, q.y, q.z);
			Vector3 t = Scale(Cross(u, v), 2);
			return Add(Add(v, Scale(t, q.w)), Cross(u, t));
		}
		// Degrees, applied z, then x, then y, as the engine's Euler angles are.
		public static Quaternion Euler(float x, float y, float z)
		{
			double d = Math.PI / 360;
			Quaternion qx = Q((float)Math.Sin(x * d), 0, 0, (float)Math.Cos(x * d));
			Quaternion qy = Q(0, (float)Math.Sin(y * d), 0, (float)Math.Cos(y * d));
			Quaternion qz = Q(0, 0, (float)Math.Sin(z * d), (float)Math.Cos(z * d));
			return Mul(Mul(qy, qx), qz);
		}
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = Normalize(forward);
			if (Length(f) == 0) return Identity;
			Vector3 r = Normalize(Cross(up, f));
			if (Length(r) == 0) r = V3(1, 0, 0);
			Vector3 u = Cross(f, r);
			// rotation matrix columns r, u, f
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			if (tr > 0)
			{
				float s = (float)Math.Sqrt(tr + 1) * 2;
				return Q((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
				return Q(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
				return Q((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
			}
			float s2 = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
			return Q((m02 + m20) / s2, (m12 + m21) / s2, s2 / 4, (m10 - m01) / s2);
		}
	}
}
