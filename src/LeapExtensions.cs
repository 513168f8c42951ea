/*
 * Converts the device's vectors (millimetres, right-handed, z toward the user) to world vectors:
 * ToUnity flips z, ToUnityScaled also applies the bridge's scale, and ToUnityTranslated then adds
 * the bridge's offset.
 */
using Leap;
using UnityEngine;

public static class LeapExtensions {

	public static Vector3 ToUnity(this Vector vector) {
		return new Vector3(vector.x, vector.y, -vector.z);
	}

	public static Vector3 ToUnityScaled(this Vector vector) {
		return vector.ToUnity() * LeapUnityBridge.Scale;
	}

	public static Vector3 ToUnityTranslated(this Vector vector) {
		return vector.ToUnityScaled() + LeapUnityBridge.Offset;
	}
}
