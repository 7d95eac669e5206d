/*
 * Drives CoroutineScheduler by calling Update and checks, through a shared log, the order in which
 * it steps its coroutines and what each yielded value does: null waits for the next update, true
 * ends the coroutine, an IEnumerator starts a child that runs beside it, and a TimeSpan parks it
 * until the time is due. It also checks that coroutines added from a second thread during updates
 * are all run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using ServerEngine;
using Xunit;

public class CoroutineSchedulerTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so the log starts empty every time.
	/// </summary>
	List<string> log = new List<string>();

	IEnumerator Steps(string name, int count)
	{
		for (int i = 0; i < count; i++) {
			log.Add(name + i);
			yield return null;
		}
		// Yielding true ends the coroutine, so the line after it must never reach the log.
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

	IEnumerator NullThenEnd()
	{
		yield return null;
	}

	/// <summary>Counts how often the scheduler steps the coroutine it wraps.</summary>
	class Counted : IEnumerator
	{
		readonly IEnumerator inner;
		public int steps;
		public Counted(IEnumerator inner) { this.inner = inner; }
		public object Current => inner.Current;
		public bool MoveNext() { steps++; return inner.MoveNext(); }
		public void Reset() { }
	}

	[Fact]
	public void StepsEachCoroutineOncePerUpdateAndTrueEndsIt()
	{
		CoroutineScheduler scheduler = new CoroutineScheduler();
		scheduler.Add(Steps("a", 2));
		scheduler.Add(Steps("b", 1));
		for (int i = 0; i < 5; i++)
			scheduler.Update();
		// a needs two steps and b one, interleaved in the order they were added; neither "after
		// end" line appears in the five updates.
		Assert.Equal(new[] { "a0", "b0", "a1" }, log);

		// One that runs to its end without yielding true is not stepped again.
		Counted ended = new Counted(NullThenEnd());
		scheduler.Add(ended);
		for (int i = 0; i < 5; i++)
			scheduler.Update();
		// The first step yields null and the second MoveNext returns false; after that no update
		// steps it again.
		Assert.Equal(2, ended.steps);
	}

	[Fact]
	public void CoroutinesAddedFromAnotherThreadWhileItStepsAreAllRun()
	{
		CoroutineScheduler scheduler = new CoroutineScheduler();
		int ran = 0;
		IEnumerator Once()
		{
			ran++;
			yield return true;
		}
		const int count = 200000;
		Thread adder = new Thread(() => {
			for (int i = 0; i < count; i++)
				scheduler.Add(Once());
		});
		adder.Start();
		// Adds can land between the loop's last check and the thread's end, so one more Update
		// afterwards must pick up what is left.
		while (adder.IsAlive)
			scheduler.Update();
		scheduler.Update();
		Assert.Equal(count, ran);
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
		// Nothing but the scheduler holds the parked coroutine's timer.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		DateTime until = DateTime.Now.AddSeconds(5);
		// Polls for up to five seconds, well past the 30 ms wait, so a slow run still passes.
		while (!log.Contains("after wait") && DateTime.Now < until) {
			Thread.Sleep(10);
			scheduler.Update();
		}
		Assert.Equal(new[] { "before wait", "after wait" }, log);
	}
}
