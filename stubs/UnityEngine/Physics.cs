/*
 * Stand-in for the Unity engine's physics, kept plain: spheres are the one collider shape, a
 * Rigidbody only marks a body, and each frame overlapping pairs get trigger enter/stay or
 * collision enter messages. Raycasts test the spheres.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// Unlike Unity's Rigidbody, this one has no members and moves nothing: no gravity, velocity or
	/// contact response. It only marks which colliders belong to one body.
	/// </summary>
	public class Rigidbody : Component { }

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The nearest Rigidbody on this object or an ancestor.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (var each = transform; each != null; each = each.parent) {
					var body = each.GetComponent<Rigidbody>();
					if (body != null) {
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The base test never hits, so a MeshCollider here is never struck by a ray, unlike Unity,
		/// which tests the mesh.
		/// </summary>
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public Vector3 worldCenter { get { return transform.TransformPoint(center); } }

		public float worldRadius {
			get {
				var scale = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			}
		}

		/// <summary>Hits the sphere from outside, nearest point first.</summary>
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 toCenter = worldCenter - ray.origin;
			float r = worldRadius, along = Vector3.Dot(toCenter, ray.direction);
			float squared = along * along - toCenter.sqrMagnitude + r * r;
			if (squared < 0 || toCenter.sqrMagnitude <= r * r) {
				return false;
			}
			float distance = along - Mathf.Sqrt(squared);
			if (distance < 0 || distance > maxDistance) {
				return false;
			}
			var body = attachedRigidbody;
			hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = this, transform = body != null ? body.transform : transform };
			return true;
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Transform transform;
		public Collider collider;
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	public static class Physics {
		private static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		private static List<SphereCollider> LiveColliders() {
			var colliders = new List<SphereCollider>();
			foreach (var gameObject in Engine.Objects) {
				if (gameObject.activeInHierarchy) {
					foreach (var component in gameObject.components) {
						var sphere = component as SphereCollider;
						if (sphere != null && sphere.enabled && !sphere.destroyed) {
							colliders.Add(sphere);
						}
					}
				}
			}
			return colliders;
		}

		/// <summary>
		/// Only enabled sphere colliders on active objects are tested, while Unity's
		/// Physics.Raycast tests every collider shape.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (var collider in LiveColliders()) {
				RaycastHit hit;
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out hit, maxDistance)
					&& (!found || hit.distance < hitInfo.distance)) {
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		/// <summary>Sends this frame's trigger and collision messages for overlapping pairs.</summary>
		internal static void Simulate() {
			// Unity also sends OnCollisionStay, OnCollisionExit and OnTriggerExit, but this stub
			// sends none of them. A pair that stops overlapping gets no message.
			var colliders = LiveColliders();
			var centers = colliders.Select(c => c.worldCenter).ToArray();
			var radii = colliders.Select(c => c.worldRadius).ToArray();
			var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
			var now = new HashSet<Tuple<Collider, Collider>>();
			var messages = new List<Action>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) {
						continue;
					}
					float reach = radii[i] + radii[j];
					if ((centers[i] - centers[j]).sqrMagnitude >= reach * reach) {
						continue;
					}
					var pair = Tuple.Create<Collider, Collider>(colliders[i], colliders[j]);
					now.Add(pair);
					bool entered = !touching.Contains(pair);
					if (colliders[i].isTrigger || colliders[j].isTrigger) {
						string message = entered ? "OnTriggerEnter" : "OnTriggerStay";
						messages.Add(() => Trigger(pair.Item1, pair.Item2, message));
						messages.Add(() => Trigger(pair.Item2, pair.Item1, message));
					} else if (entered) {
						messages.Add(() => Collide(pair.Item1, pair.Item2));
						messages.Add(() => Collide(pair.Item2, pair.Item1));
					}
				}
			}
			touching = now;
			foreach (var message in messages) {
				message();
			}
		}

		private static GameObject BodyObject(Collider collider) {
			var body = collider.attachedRigidbody;
			return body != null ? body.gameObject : collider.gameObject;
		}

		/// <summary>A collider switched off by an earlier message of this frame takes no more contacts.</summary>
		private static bool Live(Collider self, Collider other) {
			return !self.destroyed && !other.destroyed && self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy;
		}

		private static void Collide(Collider self, Collider other) {
			if (Live(self, other)) {
				Engine.SendToObject(BodyObject(self), "OnCollisionEnter", new Collision { gameObject = BodyObject(other) });
			}
		}

		private static void Trigger(Collider self, Collider other, string message) {
			if (!Live(self, other)) {
				return;
			}
			Engine.SendToObject(self.gameObject, message, other);
			var bodyObject = BodyObject(self);
			if (bodyObject != self.gameObject) {
				Engine.SendToObject(bodyObject, message, other);
			}
		}
	}
}
