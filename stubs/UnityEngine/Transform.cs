/*
 * Stand-in for the Unity engine's Transform: a real hierarchy whose world position, rotation and
 * scale come from the parent chain. Setting the parent keeps the world values.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentValue;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentValue; }
			set {
				Vector3 worldPosition = position, worldScale = lossyScale;
				Quaternion worldRotation = rotation;
				if (parentValue != null) {
					parentValue.children.Remove(this);
				}
				parentValue = value;
				if (value != null) {
					value.children.Add(this);
				}
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
				rotation = worldRotation;
				position = worldPosition;
			}
		}

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here, where Unity
		/// throws its own "Transform child out of bounds" exception.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Vector3 position {
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point) {
			var inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			var inParent = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			var local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			var turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public void LookAt(Transform target) {
			rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
		}

		internal override Component CloneFor(GameObject owner) {
			var copy = owner.transform;
			copy.localPosition = localPosition;
			copy.localRotation = localRotation;
			copy.localScale = localScale;
			return copy;
		}

		internal void Detach() {
			if (parentValue != null) {
				parentValue.children.Remove(this);
				parentValue = null;
			}
		}

		internal void SetParentLocal(Transform newParent) {
			parentValue = newParent;
			newParent.children.Add(this);
		}
	}
}
