/*
 * Stand-in for the Unity engine's Input, Time, Screen, Application and Debug. A key or mouse
 * button pressed by the host counts as down (or up) for exactly one frame. The screen is
 * 1920x1080 and each frame lasts 1/30 s of scaled time.
 */
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input {
		private static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		private static readonly HashSet<int> pendingUp = new HashSet<int>(), up = new HashSet<int>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(button); }

		/// <summary>Host input: the key is down in the next frame.</summary>
		public static void PressKey(KeyCode key) { pendingDown.Add(key); }

		/// <summary>Host input: the mouse moves to x, y (pixels, origin bottom-left).</summary>
		public static void MoveMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }

		/// <summary>Host input: the mouse button goes down in the next frame.</summary>
		public static void PressMouseButton(int button) { pendingDown.Add(KeyCode.Mouse0 + button); }

		/// <summary>Host input: the mouse button goes up in the next frame.</summary>
		public static void ReleaseMouseButton(int button) { pendingUp.Add(button); }

		internal static void BeginFrame() {
			down.UnionWith(pendingDown);
			up.UnionWith(pendingUp);
			pendingDown.Clear();
			pendingUp.Clear();
		}

		internal static void EndFrame() {
			down.Clear();
			up.Clear();
		}
	}

	public static class Time {
		public const float FrameSeconds = 1f / 30f;
		private static double now;

		public static float timeScale = 1;
		public static float deltaTime { get { return FrameSeconds * timeScale; } }
		public static float time { get { return (float)now; } }
		public static int frameCount { get; private set; }

		internal static void Advance() {
			frameCount++;
			now += deltaTime;
		}
	}

	public static class Screen {
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static bool showCursor = true;
	}

	public static class Application {
		public static bool isWebPlayer { get { return false; } }
		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
		public static string loadedLevelName { get; internal set; }

		/// <summary>The level loads at the end of this frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void Quit() { Engine.Quit(); }
	}

	public static class Debug {
		public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
	}
}
