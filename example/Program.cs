/*
 * The start: does the host's part for the game's scripts. It builds the named scene (MainMenu by
 * default), then reads commands from standard input, one a line, turns them into key, mouse and
 * hand input, runs frames and prints what the screen and the speakers would show.
 */
using System;
using System.Globalization;
using System.Linq;
using Leap;
using UnityEngine;

public static class Host {
	public static void Main(string[] args) {
		Scenes.Register();
		Engine.LoadLevel(args.Length > 0 ? args[0] : "MainMenu");
		string line;
		while (Engine.Running && (line = Console.ReadLine()) != null && Execute(line)) {
		}
	}

	/// <summary>One device tick, then one engine frame.</summary>
	public static void Frame() {
		Device.Tick();
		Engine.Step();
	}

	/// <summary>
	/// Runs one command; false for quit. Key and mouse commands run one frame; hand commands set
	/// what the device sees from the next frame on.
	/// </summary>
	public static bool Execute(string line) {
		var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
		Func<int, int> id = i => int.Parse(words[i]);
		switch (words[0]) {
			case "quit":
				return false;
			case "wait":
				for (int frames = (int)Math.Round(number(1) * 30); frames > 0 && Engine.Running; frames--) {
					Frame();
				}
				return true;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				break;
			case "mouse":
				Input.MoveMouse(number(1), number(2));
				break;
			case "press":
				Input.PressMouseButton(id(1));
				break;
			case "release":
				Input.ReleaseMouseButton(id(1));
				break;
			case "click":
				Execute("mouse " + words[1] + " " + words[2]);
				Execute("press 0");
				Input.ReleaseMouseButton(0);
				break;
			case "finger":
				var velocity = words.Length > 7 ? new Vector(number(5), number(6), number(7)) : new Vector();
				Device.SetPointable(id(1), new Vector(number(2), number(3), number(4)), velocity);
				return true;
			case "lift":
				if (words.Length > 1) {
					Device.RemovePointable(id(1));
				} else {
					Device.RemoveAllPointables();
				}
				return true;
			case "circle":
				Device.Circle(id(1), number(2), number(3), number(4), words[5] == "cw");
				return true;
			case "swipe":
				Device.Swipe(id(1), number(2));
				return true;
			case "screentap":
				Device.ScreenTap(id(1));
				return true;
			case "keytap":
				Device.KeyTap(id(1));
				return true;
			case "show":
				Show();
				return true;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				return true;
		}
		Frame();
		return true;
	}

	/// <summary>Prints the last frame's GUI, the visible objects and particle systems, the audio sources and the cursor.</summary>
	public static void Show() {
		Console.WriteLine("screen at {0:F1} s, level {1}", Time.time, Application.loadedLevelName);
		foreach (var draw in GUI.Drawn) {
			Console.WriteLine("  " + draw);
		}
		var camera = Camera.main;
		Console.WriteLine("  camera field of view {0:F0}", camera.fieldOfView);
		foreach (var gameObject in Engine.GameObjects.Where(o => o.activeInHierarchy)) {
			var renderer = gameObject.GetComponent<Renderer>();
			if (renderer != null && renderer.enabled || gameObject.GetComponent<ParticleSystem>() != null) {
				var point = camera.WorldToScreenPoint(gameObject.transform.position);
				Console.WriteLine("  object {0} at ({1:F0}, {2:F0}) depth {3:F1}, world {4}, turned {5}", gameObject.name, point.x, point.y, point.z,
					gameObject.transform.position, gameObject.transform.eulerAngles);
			}
			foreach (AudioSource source in gameObject.GetComponents(typeof(AudioSource))) {
				Console.WriteLine("  audio {0}: {1}, {2}{3}", gameObject.name, source.clip == null ? "no clip" : source.clip.name,
					source.isPlaying ? "playing" : "stopped", source.mute ? ", muted" : "");
			}
		}
		Console.WriteLine("  cursor " + (Screen.showCursor ? "shown" : "hidden"));
	}
}
