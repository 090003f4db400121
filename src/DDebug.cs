using UnityEngine;

/// <summary>
/// The game's log: forwards to the engine's Debug log.
/// </summary>
public static class DDebug {

	public static void Log(object message) {
		Debug.Log(message);
	}

	public static void LogWarning(object message) {
		Debug.LogWarning(message);
	}

	public static void LogError(object message) {
		Debug.LogError(message);
	}
}
