using System;
using UnityEngine;

namespace Evrerel.Lib
{
	public struct Vector2D
	{
		public double x;
		public double y;

		public Vector2D(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Shared static buffers for the conversions; each conversion returns its buffer by value.
		/// </summary>
		static Vector2 vector2 = Vector2.zero;
		static Vector2D vector2D = zero;

		public double magnitude
		{
			get
			{
				return Magnitude(this);
			}
		}

		public double sqrMagnitude
		{
			get
			{
				return SqrMagnitude(this);
			}
		}

		public Vector2D normalized
		{
			get
			{
				double sqrt = Math.Sqrt(x * x + y * y);
				if (sqrt > 0)
					return new Vector2D(x / sqrt, y / sqrt);
				else
					return this;
			}
		}

		/// <summary>
		/// Rotates the vector by 90 degrees clockwise: (1,0) becomes (0,-1).
		/// </summary>
		public Vector2D orthogonal
		{
			get
			{
				return new Vector2D(y, -x);
			}
		}

		public static double Dot(Vector2D lhs, Vector2D rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y;
		}

		public static double Cross(Vector2D lhs, Vector2D rhs)
		{
			return lhs.x * rhs.y - lhs.y * rhs.x;
		}

		public static Vector2D Normalize(Vector2D value)
		{
			double mag = Magnitude(value);
			if (mag > 0)
				return value / mag;
			return value;
		}

		public static double Magnitude(Vector2D a)
		{
			return Math.Sqrt(Dot(a, a));
		}

		/// <summary>
		/// Return square magnitude of the vector
		/// </summary>
		public static double SqrMagnitude(Vector2D a)
		{
			return Dot(a, a);
		}

		/// <summary>
		/// Return square distance between points
		/// </summary>
		public static double SqrDistance(ref Vector2D a, ref Vector2D b)
		{
			double x = a.x - b.x;
			double y = a.y - b.y;
			return x * x + y * y;
		}

		/// <summary>
		/// Return square distance between points
		/// </summary>
		public static double SqrDistance(Vector2D a, Vector2D b)
		{
			return SqrDistance(ref a, ref b);
		}
 
		/// <summary>
		/// Return distance between points
		/// </summary>
		public static double Distance(ref Vector2D a, ref Vector2D b)
		{
			return Math.Sqrt(SqrDistance(ref a, ref b));
		}

		/// <summary>
		/// Return distance between points
		/// </summary>
		public static double Distance(Vector2D a, Vector2D b)
		{
			return Distance(ref a, ref b);
		}

		/// <summary>
		/// Return angle in radians
		/// </summary>
		public static double Angle(Vector2D from, Vector2D to)
		{
			double fromMag = from.magnitude;
			double toMag = to.magnitude;
			if (fromMag == 0 || toMag == 0)
				return 0;
			Vector2D nfrom = from / fromMag;
			Vector2D nto = to / toMag;
			double chord = Distance(ref nfrom, ref nto);
			// For close directions the chord form 2*asin(d/2) keeps precision where Acos of a dot
			// near 1 loses it; for example d = 0.1 gives about 0.1000 rad.
			if (chord < 0.5)
				return Math.Asin(chord / 2) * 2.0f;
			// Clamped: rounding can put the dot of opposite unit vectors just past -1.
			return Math.Acos(Math.Max(-1, Math.Min(1, Dot(nfrom, nto))));
		}

		public static double DistanceToSegment(Vector2D vert, Vector2D vert1, Vector2D vert2)
		{
			Vector2D con = vert2 - vert1;
			double sql = Vector2D.Dot(con, con);
			Vector2D cur = vert - vert1;
			double dot = Vector2D.Dot(cur, con);
			// Projections before the start keep the distance to vert1; those past the end use the
			// distance to vert2.
			if (dot < sql)
			{
				if (dot > 0)
					cur = cur - con * dot / sql;
			}
			else
				cur = vert - vert2;
			return cur.magnitude;
		}

		/// <summary>
		/// Returns true if object is a vector with the same coordinates as this vector
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj is Vector2D) && ((Vector2D)obj == this);
		}

		public override int GetHashCode()
		{
			// XOR hashing gives (a,b) and (b,a) the same hash.
			return x.GetHashCode() ^ y.GetHashCode();
		}

		/// <summary>
		/// Return formated string
		/// </summary>
		public string ToString(string format)
		{
			return string.Format("({0}, {1})", x.ToString(format), y.ToString(format));
		}

		public override string ToString()
		{
			return string.Format("({0:F4}, {1:F4})", x, y);
		}

		/// <summary>
		/// Shortcut for vector with x = 1.0, y = 1.0
		/// </summary>
		public static Vector2D one { get { return new Vector2D(1.0, 1.0); } }

		/// <summary>
		/// Shortcut for vector with x = 1.0, y = 0.0
		/// </summary>
		public static Vector2D right { get { return new Vector2D(1.0, 0.0); } }

		/// <summary>
		/// Shortcut for vector with x = 0.0, y = 0.0
		/// </summary>
		public static Vector2D zero { get { return new Vector2D(0.0, 0.0); } }

		// Overrides.
		public static Vector2D operator +(Vector2D a, Vector2D b)
		{
			return new Vector2D(a.x + b.x, a.y + b.y);
		}

		public static Vector2D operator *(Vector2D a, double d)
		{
			return new Vector2D(a.x * d, a.y * d);
		}

		public static Vector2D operator *(double d, Vector2D a)
		{
			return a * d;
		}

		public static Vector2D operator /(Vector2D a, double d)
		{
			return a * (1.0d / d);
		}

		public static Vector2D operator -(Vector2D a, Vector2D b)
		{
			return new Vector2D(a.x - b.x, a.y - b.y);
		}

		public static Vector2D operator -(Vector2D a)
		{
			return new Vector2D(-a.x, -a.y);
		}

		public static bool operator ==(Vector2D lhs, Vector2D rhs)
		{
			// Tolerant equality: points closer than about 1e-5 compare equal, so == is not
			// transitive and does not match GetHashCode.
			return SqrDistance(ref lhs, ref rhs) < 9.999999439624929e-11;
		}

		public static bool operator !=(Vector2D lhs, Vector2D rhs)
		{
			return SqrDistance(ref lhs, ref rhs) >= 9.999999439624929e-11;
		}

		public static explicit operator Vector2(Vector2D v)
		{
			vector2.x = (float)v.x;
			vector2.y = (float)v.y;
			return vector2;
		}

		public static implicit operator Vector2D(Vector2 v)
		{
			vector2D.x = v.x;
			vector2D.y = v.y;
			return vector2D;
		}
	}
}
