/*
 * Static helpers: a clamped smoothstep, a low-resolution test from the retina factor and screen
 * height, and a message sent down every root's hierarchy.
 */
using UnityEngine;

public static class GlobalScripts {

	public static float EaseInOut (float t) {
		t = Mathf.Clamp01 (t);
		// Smoothstep: 0.5 maps to 0.5, and 0.25 maps to 0.15625.
		return t * t * (3f - 2f * t);
	}

	public static bool StandardDefinition () {
		return DetectRetina.Instance.GetRetina () < 1.5f;
	}

	public static float ScaleForLowRes () {
		return StandardDefinition () && GlobalSingleton.inst.screenHeight < 640 ? 1.5f : 1f;
	}

	public static void BroadcastToAll (string message) {
		foreach (GameObject o in Object.FindObjectsOfType<GameObject> ()) {
			if (o.transform.parent == null) {
				o.BroadcastMessage (message, null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
