/*
 * Checks that AnimatedFloat eases from its start value to its target over the given time, that
 * OnFinish fires only once, one update after the target is reached, and that a zero time jumps
 * straight to the target.
 */
using System.Collections.Generic;
using Xunit;

public class AnimatedFloatTests
{
	[Fact]
	public void EasesFromSourceToTargetThenFinishesOnTheNextUpdate()
	{
		AnimatedFloat value = new AnimatedFloat();
		int finished = 0;
		value.OnFinish = () => finished++;
		value.StartAnimation(10, 0, Curve.NonLinear, 0.5f);
		Assert.True(value.Processing);

		// A quarter of the way: the cosine ease gives 0.146 of the distance.
		Assert.Equal(1.464f, value.Update(0.125f), 2);
		List<float> values = new List<float>();
		// Four updates of 0.125 s cover the full 0.5 s, so the last one returns exactly 10, yet
		// OnFinish still waits for one more update.
		for (int i = 0; i < 3; i++)
			values.Add(value.Update(0.125f));
		Assert.Equal(10f, values[2]);
		Assert.Equal(0, finished);
		value.Update(0.125f);
		Assert.Equal(1, finished);
		Assert.False(value.Processing);
	}

	[Fact]
	public void LinearCurveAndZeroTime()
	{
		AnimatedFloat value = new AnimatedFloat();
		value.StartAnimation(4, 2, Curve.Linear, 1);
		// The first argument is the target: going linearly from 2 to 4 over 1 s, a quarter second
		// gives 2 + 0.25 × 2 = 2.5.
		Assert.Equal(2.5f, value.Update(0.25f), 4);
		Assert.Equal(0.25f, value.PartElapsed, 4);

		int finished = 0;
		value.OnFinish = () => finished++;
		value.StartAnimation(7, 1, Curve.Linear, 0);
		Assert.Equal(1, finished);
		Assert.Equal(7f, value.Current);
	}
}
