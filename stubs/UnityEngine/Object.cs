/*
 * Stand-in for the Unity engine's object model: Object (reads as null once destroyed),
 * GameObject, Component, Behaviour, MonoBehaviour and coroutines. Instantiate clones a hierarchy
 * with its serialized fields and points references inside it at the clones; Destroy takes effect
 * at the end of the frame (see Engine).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class Object {
		private string objectName = "";
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		/// <summary>
		/// Gives only the name. Unity's Object.ToString also adds the type in parentheses, as in
		/// "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) {
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) {
			var gameObject = original as GameObject;
			// Only a GameObject can be cloned here, and a Component argument throws. Unity instead
			// clones the component's whole GameObject and returns the copy's matching component.
			if (gameObject == null) {
				throw new ArgumentException("Instantiate takes a live GameObject");
			}
			return Engine.Clone(gameObject);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var clone = (GameObject)Instantiate(original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		public static void Destroy(Object obj) {
			if (!IsNull(obj)) {
				Engine.QueueDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj) {
			if (!IsNull(obj)) {
				Engine.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object obj) {
			var component = obj as Component;
			var gameObject = component != null ? component.gameObject : obj as GameObject;
			if (gameObject != null) {
				gameObject.transform.root.gameObject.keptOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type) {
			foreach (var gameObject in Engine.Objects) {
				if (gameObject.activeInHierarchy) {
					var component = gameObject.GetComponent(type);
					if (component != null) {
						return component;
					}
				}
			}
			return null;
		}

		public static Object[] FindSceneObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (var gameObject in Engine.Objects) {
				foreach (var component in gameObject.components) {
					if (type.IsInstanceOfType(component)) {
						found.Add(component);
					}
				}
			}
			var result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) {
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		private bool activeSelfValue = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			this.tag = "Untagged";
			Engine.Register(this);
			AddComponent<Transform>();
		}

		public Transform transform { get; internal set; }
		public int layer { get; set; }
		public string tag { get; set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy {
			get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value) {
			if (activeSelfValue == value) {
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if (wasActive != activeInHierarchy) {
				Engine.ActiveChanged(this, activeInHierarchy);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			if (type == typeof(Transform) && transform != null) {
				return transform;
			}
			var component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (component is Transform) {
				transform = (Transform)component;
			}
			Engine.Added(component);
			return component;
		}

		internal void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type) {
			foreach (var component in components) {
				if (type.IsInstanceOfType(component) && !component.destroyed) {
					return component;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type) {
			return components.FindAll(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }

		public Component GetComponentInChildren(Type type) {
			var component = GetComponent(type);
			if (component != null) {
				return component;
			}
			foreach (var child in transform.children) {
				if (child.gameObject.activeInHierarchy) {
					component = child.gameObject.GetComponentInChildren(type);
					if (component != null) {
						return component;
					}
				}
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }

		/// <summary>A copy for Instantiate; engine components are copied whole.</summary>
		internal virtual Component CloneFor(GameObject owner) {
			var copy = (Component)MemberwiseClone();
			owner.Attach(copy);
			return copy;
		}
	}

	public class Behaviour : Component {
		private bool enabledValue = true;
		internal bool awoken;
		internal bool started;

		public bool enabled {
			get { return enabledValue; }
			set {
				if (enabledValue == value) {
					return;
				}
				enabledValue = value;
				if (awoken && gameObject.activeInHierarchy) {
					Engine.Send(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }

		internal override Component CloneFor(GameObject owner) {
			var copy = (Behaviour)base.CloneFor(owner);
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			var coroutine = new Coroutine(this, routine);
			Engine.StartCoroutine(coroutine);
			return coroutine;
		}

		/// <summary>
		/// Copies the fields the engine would serialize: public ones and [SerializeField] ones.
		/// </summary>
		internal override Component CloneFor(GameObject owner) {
			var copy = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
			owner.Attach(copy);
			copy.enabled = enabled;
			for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Any public field without NonSerialized is copied, whatever its type, so a
					// Dictionary or another type Unity cannot serialize carries over to the clone.
					// Unity leaves such fields at the value the new instance's constructor and
					// field initializers gave.
					bool serialized = field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), false);
					if (serialized && !field.IsInitOnly) {
						field.SetValue(copy, field.GetValue(this));
					}
				}
			}
			return copy;
		}
	}

	public class Coroutine {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal double resumeAt;
		internal int lastFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The constructors discard the types they are given, so this stub's attribute keeps no
		/// record of them. In Unity, adding a component that carries RequireComponent also adds
		/// each required component that is missing.
		/// </summary>
		public RequireComponent(Type type) { }
		public RequireComponent(Type type, Type type2) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
}
