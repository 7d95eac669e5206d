using System;
using Evrerel.Lib;
using Xunit;

// The maths library Evrerel.Lib as the game's field code uses it.
public class MathLibTests
{
	[Fact]
	public void VectorsMeasureAnglesCrossingsAndSegmentDistances()
	{
		Assert.Equal(Math.PI / 2, Vector2D.Angle(new Vector2D(1, 0), new Vector2D(0, 3)), 9);
		Assert.Equal(Math.PI, Vector2D.Angle(new Vector2D(1, 0.1), new Vector2D(-1, -0.1)), 6);
		Assert.Equal(1, Vector2D.Cross(new Vector2D(1, 0), new Vector2D(0, 1)), 9);
		// Before the start, along the segment, and past the end.
		Assert.Equal(1, Vector2D.DistanceToSegment(new Vector2D(-1, 0), Vector2D.zero, new Vector2D(4, 0)), 9);
		Assert.Equal(2, Vector2D.DistanceToSegment(new Vector2D(2, 2), Vector2D.zero, new Vector2D(4, 0)), 9);
		Assert.Equal(5, Vector2D.DistanceToSegment(new Vector2D(7, 4), Vector2D.zero, new Vector2D(4, 0)), 9);

		Vector3D cross = Vector3D.Cross(Vector3D.right, Vector3D.up);
		Assert.Equal(1, Math.Abs(cross.z), 9);
		Assert.Equal(Math.PI, Vector3D.Angle(Vector3D.right, Vector3D.left), 6);
		Assert.Equal(Math.PI, Vector3D.Angle(new Vector3D(1, 1, 1), new Vector3D(-1, -1, -1)), 6);
		Assert.Equal(1, Vector3D.Normalize(new Vector3D(0, 0, 9)).magnitude, 9);
	}

	[Fact]
	public void QuaternionRotatesAndReportsItsAngleWithinPlusMinusPi()
	{
		QuaternionD quarter = QuaternionD.AngleAxis(Math.PI / 2, new Vector3D(0, 0, 2));
		Vector3D turned = quarter * Vector3D.right;
		Assert.Equal(0, turned.x, 9);
		Assert.Equal(1, turned.y, 9);
		Assert.Equal(Math.PI / 2, QuaternionD.Angle(QuaternionD.identity, quarter), 6);

		// Three quarters of a turn reads back as a quarter turn the other way.
		Vector3D axis;
		double angle;
		QuaternionD.AngleAxis(Math.PI * 1.5, Vector3D.forward).GetAxisAngle(out axis, out angle);
		Assert.Equal(-Math.PI / 2, angle, 6);

		// No rotation: the placeholder axis and a zero angle.
		QuaternionD.identity.GetAxisAngle(out axis, out angle);
		Assert.Equal(0, angle);

		// Looking along a vector of any length: a unit quaternion that turns forward onto it.
		QuaternionD look = QuaternionD.LookRotation(new Vector3D(3, 0, 0), Vector3D.up);
		Assert.Equal(1, Math.Sqrt(look.x * look.x + look.y * look.y + look.z * look.z + look.w * look.w), 9);
		Vector3D ahead = look * Vector3D.forward;
		Assert.Equal(1, ahead.x, 9);
		Assert.Equal(0, ahead.z, 9);
	}

	[Fact]
	public void SplineFollowsTheFunctionItSamples()
	{
		SplineD spline = new SplineD();
		spline.CalcVal = t => new Vector3D(Math.Sin(t), t * t, 2 * t + 1);
		spline.Step = 0.5;
		foreach (double t in new[] { 0.1, 0.77, 1.3, 2.9 }) {
			Vector3D v = spline.GetValue(t);
			Assert.Equal(Math.Sin(t), v.x, 2);
			Assert.Equal(t * t, v.y, 2);
			Assert.Equal(2 * t + 1, v.z, 2);
		}

		// A new step after use: the values are the function's, not those of the old step's knots.
		SplineD line = new SplineD();
		line.CalcVal = t => new Vector3D(t, 2 * t, 3 * t);
		line.Step = 1;
		Assert.Equal(2.5, line.GetValue(2.5).x, 6);
		line.Step = 0.9;
		Assert.Equal(2, line.GetValue(2).x, 6);
	}

	[Fact]
	public void FloatSplineFollowsTheFunctionItSamples()
	{
		Spline spline = new Spline();
		spline.CalcVal = t => new UnityEngine.Vector3((float)Math.Sin(t), (float)(t * t), (float)(2 * t + 1));
		spline.Step = 0.5;
		foreach (double t in new[] { 0.1, 1.3, 2.9 }) {
			UnityEngine.Vector3 v = spline.GetValue(t);
			Assert.Equal(Math.Sin(t), v.x, 2);
			Assert.Equal(t * t, v.y, 2);
		}

		Spline line = new Spline();
		line.CalcVal = t => new UnityEngine.Vector3((float)t, 2 * (float)t, 3 * (float)t);
		line.Step = 1;
		Assert.Equal(2.5, line.GetValue(2.5).x, 5);
		line.Step = 0.9;
		Assert.Equal(2, line.GetValue(2).x, 5);
	}

	[Fact]
	public void NormalRandomHasZeroMeanAndTheAskedVariance()
	{
		NormalRandom random = new NormalRandom(7);
		double sum = 0, squares = 0;
		const int n = 20000;
		for (int i = 0; i < n; i++) {
			double x = random.Next(4);
			sum += x;
			squares += x * x;
		}
		Assert.InRange(sum / n, -0.1, 0.1);
		Assert.InRange(squares / n, 3.8, 4.2);
		Assert.Equal(new NormalRandom(3).Next(1), new NormalRandom(3).Next(1));
	}
}
