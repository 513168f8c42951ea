/*
 * Drives the game as the example does: the same scene builders, device ticks, frame steps and
 * typed commands. Each Load starts from a fresh Settings, no hand in view and the same random
 * sequence, and collects what the engine prints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Leap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {
	public static readonly List<string> Printed = new List<string>();

	static Play() {
		Scenes.Register();
		Engine.Output = Printed.Add;
	}

	public static Game Game { get { return global::Game.Instance; } }

	/// <summary>
	/// Loads the scene and runs one frame with no hand in view, so every finger set later is new to
	/// the device; tune, if given, changes the Settings first, as a preset would.
	/// </summary>
	public static void Load(string scene, Action<Settings> tune = null) {
		if (Settings.Instance != null) {
			UnityEngine.Object.DestroyImmediate(Settings.Instance.gameObject);
		}
		Device.RemoveAllPointables();
		UnityEngine.Random.InitState(1);
		Time.timeScale = 1;
		if (tune != null) {
			Engine.LoadLevel("MainMenu");
			tune(Settings.Instance);
		}
		Engine.LoadLevel(scene);
		Host.Frame();
		Printed.Clear();
	}

	/// <summary>Types the commands, as a person would at the example's prompt.</summary>
	public static void Run(params string[] commands) {
		foreach (var command in commands) {
			Host.Execute(command);
		}
	}

	public static bool Sounded(string clip) { return Printed.Contains("sound " + clip); }

	public static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	public static GameObject Child(Component parent, string name) {
		return parent.transform.Cast<Transform>().First(t => t.name == name).gameObject;
	}

	/// <summary>Where a world point shows on the screen, as "X Y" for mouse commands.</summary>
	public static string ScreenOf(Vector3 world) {
		var point = Camera.main.WorldToScreenPoint(world);
		return point.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + point.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>The device's millimetres for a world point: the bridge's mapping turned round.</summary>
	public static string HandOf(Vector3 world) {
		var mm = (world - LeapUnityBridge.Offset) / LeapUnityBridge.Scale;
		return string.Join(" ", new[] { mm.x, mm.y, -mm.z }.Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture)));
	}
}
