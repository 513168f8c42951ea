/*
 * Shortcuts for playing an AudioClip once through AudioSource.PlayClipAtPoint at the main camera,
 * at a game object or at a point.
 */
using UnityEngine;

public static class UnityExtensions
{
	public static void PlayAtCameraPosition(this AudioClip clip, float volume = 1)
	{
		// Camera.main needs a camera tagged MainCamera.
		AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, volume);
	}

	public static void PlayAtPosition(this AudioClip clip, GameObject gameObject, float volume = 1)
	{
		AudioSource.PlayClipAtPoint(clip, gameObject.transform.position, volume);
	}

	public static void PlayAtPosition(this AudioClip clip, Vector3 position, float volume = 1)
	{
		AudioSource.PlayClipAtPoint(clip, position, volume);
	}
}
