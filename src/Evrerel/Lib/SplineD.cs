/*
 * Double-precision form of the adaptive Hermite spline. Knot values are cached per index and
 * halving level, and the spacing is halved until the segment's midpoint matches CalcVal; the
 * segment is then reused until a query leaves it. Here tangents are per unit of the argument, and
 * the accuracy test is applied per component at 0.1%.
 */
using System;
using System.Collections.Generic;

namespace Evrerel.Lib
{
	public class SplinePointD
	{
		public Vector3D val;
		public Vector3D dir;


	}

	public class SplineD
	{
		public delegate Vector3D CalcValDelegate(double arg);
		public CalcValDelegate CalcVal;
		public delegate string GetNameDelegate();
		public GetNameDelegate GetName;

		double _step = 0;
		double _lastStep;
		int _stepLevel;

		SplinePointD _lastSplineT0;
		SplinePointD _lastSplineT1;

		Dictionary<KeyValuePair<long, int>, SplinePointD> _hashPositions = new Dictionary<KeyValuePair<long, int>, SplinePointD>();

		long _lastSplineN = -1;

		bool _firstCall = true;

		private static int _hashLimit = 5000;

		public double Step
		{
			get
			{
				return _step;
			}
			set
			{
				_step = value;
				_lastStep = _step;
				_stepLevel = 1;
				// Knots and the last segment of the old step no longer hold.
				_hashPositions.Clear();
				_firstCall = true;
			}
		}

		static Vector3D GetHermiteInternal(SplinePointD t0, SplinePointD t1, double t, double dt)
		{
			double factor1 = t * t;
			double factor2 = factor1 * t;
			double factor0 = 3.0d * factor1 - 2.0d * factor2;
			double factor3 = 1.0d - factor0;
			// Multiplying the tangent terms by dt turns tangents per unit of argument into
			// tangents per segment, matching the division by _lastStep where they are made.
			double factor4 = (factor2 - 2.0d * factor1 + t) * dt;
			double factor5 = (factor2 - factor1) * dt;

			Vector3D vector;
			vector = new Vector3D();
			vector.x += factor3 * t0.val.x + factor0 * t1.val.x + factor4 * t0.dir.x + factor5 * t1.dir.x;
			vector.y += factor3 * t0.val.y + factor0 * t1.val.y + factor4 * t0.dir.y + factor5 * t1.dir.y;
			vector.z += factor3 * t0.val.z + factor0 * t1.val.z + factor4 * t0.dir.z + factor5 * t1.dir.z;
			return vector;
		}

		private SplinePointD FindSplinePoint(long ijd)
		{
			// The level in the key stands for the spacing _step / 2^(level−1), which stays
			// consistent because the Step setter clears the cache whenever the step changes.
			var position = new KeyValuePair<long, int>(ijd, _stepLevel);
			if (_hashPositions.ContainsKey(position))
			{
				return _hashPositions[position];
			}
			else
			{
				if (_hashPositions.Count > _hashLimit)
					_hashPositions.Clear();
				var pos = new SplinePointD();
				pos.val = CalcVal(ijd * _lastStep);
				_hashPositions.Add(position, pos);
				return pos;
			}
		}

		public Vector3D GetValue(double jd)
		{
			// With no step the value is constant: CalcVal(0).
			if (_step == 0)
				return FindSplinePoint(0).val;

			double jdat = jd / _lastStep;
			long jdi = (long)Math.Floor(jdat);
			double t = jdat - jdi;// × продвижение между jdi и jdi+1; 0..1
			if (_firstCall || _lastSplineN != jdi)
			{
				_firstCall = false;
				_lastStep = _step;
				_stepLevel = 1;

				// Halving stops on success, or once the level exceeds 5 and the spacing falls
				// below 0.01.
				while (_stepLevel <= 5 || _lastStep >= 0.01)
				{
					jdat = jd / _lastStep;
					jdi = (long)Math.Floor(jdat);
					t = jdat - jdi;
					_lastSplineN = jdi;
					_lastSplineT0 = FindSplinePoint(jdi);
					_lastSplineT1 = FindSplinePoint(jdi + 1);

					if (_lastSplineT0.dir == Vector3D.zero)
					{
						var preLast = FindSplinePoint(jdi - 1);
						// This is a central difference, (next − previous) / (2 · spacing); a zero
						// tangent means the tangent has not been computed yet.
						_lastSplineT0.dir = (_lastSplineT1.val - preLast.val) * 0.5d / _lastStep;
					}
					if (_lastSplineT1.dir == Vector3D.zero)
					{
						var postNext = FindSplinePoint(jdi + 2);
						_lastSplineT1.dir = (postNext.val - _lastSplineT0.val) * 0.5d / _lastStep;
					}

					var hp = GetHermiteInternal(_lastSplineT0, _lastSplineT1, 0.5d, _lastStep);
					var ap = CalcVal((jdi + 0.5d) * _lastStep);
					Vector3D outerr = ap - hp;
					// Each component's error is taken relative to its true magnitude, with
					// 0.000005 keeping zero components finite; the largest error must be below
					// 0.001 for the spacing to be accepted.
					outerr.x /= Math.Abs(ap.x) + 0.000005d;
					outerr.y /= Math.Abs(ap.y) + 0.000005d;
					outerr.z /= Math.Abs(ap.z) + 0.000005d;
					double outerl = Math.Max(Math.Max(Math.Abs(outerr.x), Math.Abs(outerr.y)), Math.Abs(outerr.z));
					if (outerl < 0.001)
						break;
					_lastStep /= 2;
					_stepLevel++;
				}
			}
			return GetHermiteInternal(_lastSplineT0, _lastSplineT1, t, _lastStep);
		}
	}
}
