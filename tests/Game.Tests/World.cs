using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: the engine stand-in has one world, so each test starts from an empty one.
/// </summary>
public abstract class World : IDisposable
{
	protected World() { Engine.Reset(); }
	public void Dispose() { Engine.Reset(); }
}
