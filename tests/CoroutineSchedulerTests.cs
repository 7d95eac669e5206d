using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using ServerEngine;
using Xunit;

public class CoroutineSchedulerTests
{
	List<string> log = new List<string>();

	IEnumerator Steps(string name, int count)
	{
		for (int i = 0; i < count; i++) {
			log.Add(name + i);
			yield return null;
		}
		yield return true;
		log.Add(name + " after end");
	}

	IEnumerator Parent()
	{
		log.Add("parent");
		yield return Steps("child", 2);
		log.Add("parent again");
		yield return true;
	}

	IEnumerator Sleeper()
	{
		log.Add("before wait");
		yield return TimeSpan.FromMilliseconds(30);
		log.Add("after wait");
		yield return true;
	}

	[Fact]
	public void StepsEachCoroutineOncePerUpdateAndTrueEndsIt()
	{
		CoroutineScheduler scheduler = new CoroutineScheduler();
		scheduler.Add(Steps("a", 2));
		scheduler.Add(Steps("b", 1));
		for (int i = 0; i < 5; i++)
			scheduler.Update();
		Assert.Equal(new[] { "a0", "b0", "a1" }, log);
	}

	[Fact]
	public void NestedCoroutineRunsBesideItsParent()
	{
		CoroutineScheduler scheduler = new CoroutineScheduler();
		scheduler.Add(Parent());
		scheduler.Update();
		scheduler.Update();
		scheduler.Update();
		Assert.Equal(new[] { "parent", "child0", "parent again", "child1" }, log);
	}

	[Fact]
	public void TimeSpanParksTheCoroutineUntilItIsDue()
	{
		CoroutineScheduler scheduler = new CoroutineScheduler();
		scheduler.Add(Sleeper());
		scheduler.Update();
		scheduler.Update();
		Assert.Equal(new[] { "before wait" }, log);
		DateTime until = DateTime.Now.AddSeconds(5);
		while (!log.Contains("after wait") && DateTime.Now < until) {
			Thread.Sleep(10);
			scheduler.Update();
		}
		Assert.Equal(new[] { "before wait", "after wait" }, log);
	}
}
