// Engine stand-in: Debug, Time, Application, Random, Screen, SystemInfo and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static partial class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string stack = type == LogType.Exception || type == LogType.Error ? Environment.StackTrace : "";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, stack, type);
		}
	}

	public static partial class Time
	{
		/// <summary>The fixed length of one frame of the stand-in's loop, in seconds.</summary>
		public const float FrameStep = 1f / 30f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = FrameStep;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		internal static float levelLoadTime;

		/// <summary>
		/// Each frame adds exactly FrameStep (1/30 s) to the clocks, realtimeSinceStartup included,
		/// where Unity measures real elapsed time; with timeScale 0.5, deltaTime is 1/60 and time
		/// gains that while unscaledTime gains 1/30.
		/// </summary>
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameStep;
			unscaledTime += FrameStep;
			realtimeSinceStartup += FrameStep;
			deltaTime = FrameStep * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = FrameStep;
		}
	}

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static readonly List<LogCallback> logCallbacks = new List<LogCallback>();
		static readonly List<string> levels = new List<string>();

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The folder named by the PERSISTENT_DATA_PATH environment variable, or "PlayerData" in the working folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.GetFullPath("PlayerData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { EngineLoop.pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name) { return LoadAsync(name); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadAsync("+" + name); }
		static AsyncOperation LoadAsync(string level)
		{
			AsyncOperation op = new AsyncOperation { level = level };
			EngineLoop.pendingOperations.Add(op);
			return op;
		}
		/// <summary>
		/// Indices follow the order in which names are first loaded: the first level gets 0 and the
		/// next new one gets 1; Unity takes them from the build settings.
		/// </summary>
		internal static int LevelIndex(string name)
		{
			if (!levels.Contains(name)) levels.Add(name);
			return levels.IndexOf(name);
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Debug.Log("[Application] Quit");
			quitRequested = true;
		}
		/// <summary>Set by Quit; the player stops its frame loop when it sees it.</summary>
		public static bool quitRequested { get; set; }
		public static void RegisterLogCallback(LogCallback handler) { logCallbacks.Clear(); if (handler != null) logCallbacks.Add(handler); }
		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			foreach (LogCallback cb in logCallbacks.ToArray()) cb(condition, stackTrace, type);
		}
	}

	/// <summary>A scene loading in the background: it is loaded by the end of its first frame (progress 0.9) and
	/// comes in at the end of a frame once allowSceneActivation is set.</summary>
	public partial class AsyncOperation : YieldInstruction
	{
		internal string level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>Random numbers from System.Random.</summary>
	public static partial class Random
	{
		static System.Random rng = new System.Random();
		public static float value { get { return (float)rng.NextDouble(); } }
		/// <summary>
		/// Never returns max itself, because NextDouble stays below 1; Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
		public static Vector3 onUnitSphere { get { Vector3 v; do v = insideUnitSphere; while (v.sqrMagnitude < 1E-06f); return v.normalized; } }
		public static Vector2 insideUnitCircle { get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static partial class Screen
	{
		public static int width { get; private set; } = 1136;
		public static int height { get; private set; } = 640;
		public static float dpi { get { return 326f; } }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static partial class SystemInfo
	{
		public static string deviceModel { get { return "UnityPlayer"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are discarded; Unity keeps them in the attribute's min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
