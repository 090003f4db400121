using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in is static, so every test class that runs it shares this one collection.</summary>
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>Base of the tests: a fresh engine and an empty prefs folder for each test.</summary>
[Collection("Engine")]
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gun-tests-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		EngineLoop.Reset();
		// The game's state across scenes starts anew with each test, read from this test's prefs.
		typeof(Global).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>As on a restart: the objects are gone, and the prefs and the game's state across scenes are read again
	/// from their file.</summary>
	protected static void Restart()
	{
		PlayerPrefs.Save();
		EngineLoop.Reset();
		typeof(Global).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
