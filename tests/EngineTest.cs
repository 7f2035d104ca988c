// Shared set-up: every test starts a new run of the engine stand-in with its own save folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
	readonly string mDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", mDataPath);
		Host.Echo = false;
		Host.Rethrow = true;
		Host.Reset();
		NCMB.NCMBStore.Reset();	// a fresh backend too
	}

	/// <summary>Ends this run and starts another on the same save folder, as a restart of the app.</summary>
	protected static void Restart()
	{
		Host.Reset();
	}

	/// <summary>A new active object with the given component.</summary>
	protected static T Make<T>(string name = null, Transform parent = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(mDataPath)) Directory.Delete(mDataPath, true);
	}
}
