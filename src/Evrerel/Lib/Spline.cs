/*
 * Approximates CalcVal by cubic Hermite interpolation between knots, halving the knot spacing
 * until the curve's midpoint on the current segment is within 1% relative error of CalcVal. Knot
 * values are cached per knot index and halving level, and a segment is reused until a query leaves
 * it. Step must be set before GetValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.Lib
{
	public class SplinePoint
	{
		public Vector3 val;
		public Vector3 dir;


	}

	public class Spline
	{
		public delegate Vector3 CalcValDelegate(double arg);
		public CalcValDelegate CalcVal;
		public delegate string GetNameDelegate();
		public GetNameDelegate GetName;

		double _step = 0;
		double _lastStep;
		int _stepLevel;

		SplinePoint _lastSplineT0;
		SplinePoint _lastSplineT1;

		Dictionary<KeyValuePair<long, int>, SplinePoint> _hashPositions = new Dictionary<KeyValuePair<long, int>, SplinePoint>();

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

		static Vector3 GetHermiteInternal(SplinePoint t0, SplinePoint t1, float t)
		{
			// In this Hermite basis, factor3 and factor0 weight the end values and factor4 and
			// factor5 weight the tangents; at t = 0.5 they are 0.5, 0.5, 0.125 and −0.125.
			float factor1 = t * t;
			float factor2 = factor1 * t;
			float factor0 = 3.0f * factor1 - 2.0f * factor2;
			float factor3 = 1.0f - factor0;
			float factor4 = factor2 - 2.0f * factor1 + t;
			float factor5 = factor2 - factor1;

			return factor3 * t0.val + factor0 * t1.val + factor4 * t0.dir + factor5 * t1.dir;
		}

		private SplinePoint FindSplinePoint(long ijd)
		{
			var position = new KeyValuePair<long, int>(ijd, _stepLevel);
			if (_hashPositions.ContainsKey(position))
			{
				return _hashPositions[position];
			}
			else
			{
				// Past the limit the whole cache is dropped, but points already held in the
				// last-segment fields stay usable.
				if (_hashPositions.Count > _hashLimit)
					_hashPositions.Clear();
				var pos = new SplinePoint();
				pos.val = CalcVal(ijd * _lastStep);
				_hashPositions.Add(position, pos);
				return pos;
			}
		}

		public Vector3 GetValue(double jd)
		{
			// With no step the result is the constant CalcVal(0), because knot index 0 times any
			// spacing is 0.
			if (_step == 0)
				return FindSplinePoint(0).val;

			double jdat = jd / _lastStep;
			long jdi = (long)Math.Floor(jdat);
			float t = (float)(jdat - jdi);// × продвижение между jdi и jdi+1; 0..1
			if (_firstCall || _lastSplineN != jdi)
			{
				_firstCall = false;
				_lastStep = _step;
				_stepLevel = 1;


				// The loop ends on success, or once the level exceeds 5 and the spacing is below
				// 0.01; with Step = 1 it tries spacings 1, 0.5, … down to 0.015625.
				while (_stepLevel <= 5 || _lastStep >= 0.01f)
				{
					jdat = jd / _lastStep;
					jdi = (long)Math.Floor(jdat);
					t = (float)(jdat - jdi);
					_lastSplineN = jdi;
					_lastSplineT0 = FindSplinePoint(jdi);
					_lastSplineT1 = FindSplinePoint(jdi + 1);



					// A zero tangent marks one not yet computed; it becomes half the difference of
					// the neighbouring knots and is stored on the cached point.
					if (_lastSplineT0.dir == Vector3.zero)
					{
						var preLast = FindSplinePoint(jdi - 1);
						_lastSplineT0.dir = (_lastSplineT1.val - preLast.val) * 0.5f;
					}
					if (_lastSplineT1.dir == Vector3.zero)
					{
						var postNext = FindSplinePoint(jdi + 2);
						_lastSplineT1.dir = (postNext.val - _lastSplineT0.val) * 0.5f;
					}

					var hp = GetHermiteInternal(_lastSplineT0, _lastSplineT1, 0.5f);
					var ap = CalcVal((jdi + 0.5) * _lastStep);
					// Adding 0.000005 keeps the ratio finite when the true value is near the
					// origin.
					float error = (hp - ap).magnitude / (ap.magnitude + 0.000005f);
					if (error < 0.01f)
						break;
					_lastStep /= 2;
					_stepLevel++;
				}

			}
			return GetHermiteInternal(_lastSplineT0, _lastSplineT1, t);
		}
	}
}
