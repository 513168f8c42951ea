/*
 * Stand-in for the Unity engine's camera, renderers, textures, GUI and audio. Nothing is drawn:
 * the camera does the projection math, GUI calls are recorded for the frame, a clip played at a
 * point prints "sound <clip>", and EncodeToPNG writes a real (blank) PNG through StbImageWriteSharp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine {

	public class Camera : Behaviour {
		private static Camera cachedMain;

		public float fieldOfView = 60;
		public float far = 1000;
		public RenderTexture targetTexture;

		public static Camera main {
			get {
				if (cachedMain != null && cachedMain.enabled && cachedMain.gameObject.activeInHierarchy && cachedMain.tag == "MainCamera") {
					return cachedMain;
				}
				cachedMain = null;
				foreach (var gameObject in Engine.Objects) {
					var camera = gameObject.GetComponent<Camera>();
					if (camera != null && camera.enabled && gameObject.activeInHierarchy && gameObject.tag == "MainCamera") {
						return cachedMain = camera;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		private float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		private float aspect { get { return Screen.width / (float)Screen.height; } }

		private Vector3 ViewDirection(Vector3 screenPoint) {
			float x = (screenPoint.x / Screen.width * 2 - 1) * tanHalf * aspect;
			float y = (screenPoint.y / Screen.height * 2 - 1) * tanHalf;
			return new Vector3(x, y, 1);
		}

		public Ray ScreenPointToRay(Vector3 screenPoint) {
			return new Ray(transform.position, transform.rotation * ViewDirection(screenPoint));
		}

		/// <summary>The point at depth z (along the view axis) under the screen point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 screenPoint) {
			return transform.position + transform.rotation * (ViewDirection(screenPoint) * screenPoint.z);
		}

		/// <summary>Pixels from the bottom-left, and the depth along the view axis as z.</summary>
		public Vector3 WorldToScreenPoint(Vector3 worldPoint) {
			var local = Quaternion.Inverse(transform.rotation) * (worldPoint - transform.position);
			float x = local.x / (local.z * tanHalf * aspect), y = local.y / (local.z * tanHalf);
			return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, local.z);
		}

		public void Render() { }
	}

	public class Material : Object {
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { }
		public Material(Material source) { colors = new Dictionary<string, Color>(source.colors); }

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Renderer : Component {
		private Material material_;

		public bool enabled = true;
		public Material sharedMaterial = new Material();

		/// <summary>This renderer's own material, made from the shared one on first read.</summary>
		public Material material {
			get { return material_ ?? (material_ = new Material(sharedMaterial)); }
			set { material_ = value; }
		}

		internal override Component CloneFor(GameObject owner) {
			var copy = (Renderer)base.CloneFor(owner);
			copy.material_ = null;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Mesh : Object {
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;
		public Color[] colors;
		public Vector3[] normals;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class ParticleSystem : Behaviour {
		private float startedAt;

		public float duration = 1;

		private void OnEnable() { startedAt = Time.time; }

		/// <summary>True for the system's duration after its object became active.</summary>
		public bool IsAlive() { return Time.time - startedAt < duration; }
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24, ARGB32, RGBA32 }

	public class Texture2D : Texture {
		private byte[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		private byte[] Pixels { get { return pixels ?? (pixels = new byte[width * height * 3]); } }

		/// <summary>Copies from the active render texture, which holds nothing drawn.</summary>
		public void ReadPixels(Rect source, int destX, int destY) {
			var from = RenderTexture.active;
			if (from == null) {
				throw new InvalidOperationException("ReadPixels needs an active RenderTexture");
			}
			Array.Clear(Pixels, 0, Pixels.Length);
		}

		public byte[] EncodeToPNG() {
			using (var stream = new MemoryStream()) {
				new ImageWriter().WritePng(Pixels, width, height, ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) {
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object {
		public Font(string name) { this.name = name; }
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle {
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin {
		public GUIStyle label = new GUIStyle();
	}

	/// <summary>One GUI call of this frame: a texture's name or a label's text, and where.</summary>
	public struct GUIDraw {
		public Rect rect;
		public string content;
		public bool isLabel;

		public override string ToString() { return (isLabel ? "label \"" + content + "\" " : "texture " + content + " ") + rect; }
	}

	public static class GUI {
		public static readonly GUISkin skin = new GUISkin();

		/// <summary>This frame's draws and labels, in the order they were made.</summary>
		public static readonly List<GUIDraw> Drawn = new List<GUIDraw>();

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
			Drawn.Add(new GUIDraw { rect = position, content = image == null ? "none" : image.name });
		}

		public static void Label(Rect position, string text) {
			Drawn.Add(new GUIDraw { rect = position, content = text, isLabel = true });
		}
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		/// <summary>Prints "sound" and the clip's name.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			Engine.Output("sound " + clip.name);
		}
	}
}
