using UnityEngine;

/// <summary>
/// Shared helpers of the game: the trace log.
/// </summary>
public static class Const {
	public static void Log(string message) {
		Debug.Log(message);
	}
}
