using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time, each from Engine.Reset().
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
	protected EngineTest()
	{
		Engine.Reset();
	}

	protected static T Make<T>(string name = "test") where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}
