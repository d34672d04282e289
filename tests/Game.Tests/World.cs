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

	/// <summary>A new object with the given components, built as a scene holds it (Awake waits for Engine.Build to end).</summary>
	protected static GameObject Make(string name, params Type[] components)
	{
		var go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}
}
