// Every test starts from a cleared world: the engine stand-in is one world, so tests run one at a time.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
		Store.Reset();
		GameCenter.Reset();
		Umeng.Analytics.Events.Clear();
	}

	public virtual void Dispose()
	{
	}

	// The engine logs an exception thrown inside a message and goes on, as Unity does; a job's path has none.
	protected static void NoErrors()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}
}
