// Stand-in for the hand-tracking device's C# SDK: gestures recognised by the device.
using System.Collections;
using System.Collections.Generic;

namespace Leap {
	public class Gesture {
		public enum GestureType { TYPEINVALID, TYPESWIPE, TYPECIRCLE, TYPESCREENTAP, TYPEKEYTAP }
		public enum GestureState { STATEINVALID, STATESTART, STATEUPDATE, STATESTOP }

		public int Id { get; private set; }
		public GestureType Type { get; private set; }
		public GestureState State { get; private set; }
		public bool IsValid { get; private set; }
		public float DurationSeconds { get; private set; }
		public Pointable Pointable { get; private set; }
		// Circle: turns made so far, and radius in mm.
		public float Progress { get; private set; }
		public float Radius { get; private set; }
		public Vector Normal { get; private set; }
		public Vector Position { get; private set; }
		public Vector Direction { get; private set; }
		public float Speed { get; private set; }

		public Gesture(int id, GestureType type, GestureState state, Pointable pointable = null, float durationSeconds = 0,
				float progress = 0, float radius = 0, Vector normal = null, Vector position = null, Vector direction = null, float speed = 0) {
			this.Id = id;
			this.Type = type;
			this.State = state;
			this.IsValid = type != GestureType.TYPEINVALID && state != GestureState.STATEINVALID;
			this.Pointable = pointable ?? Pointable.Invalid;
			this.DurationSeconds = durationSeconds;
			this.Progress = progress;
			this.Radius = radius;
			this.Normal = normal ?? Vector.Zero;
			this.Position = position ?? Vector.Zero;
			this.Direction = direction ?? Vector.Zero;
			this.Speed = speed;
		}

		protected Gesture(Gesture other) {
			other = other ?? Invalid;
			this.Id = other.Id;
			this.Type = other.Type;
			this.State = other.State;
			this.IsValid = other.IsValid;
			this.Pointable = other.Pointable;
			this.DurationSeconds = other.DurationSeconds;
			this.Progress = other.Progress;
			this.Radius = other.Radius;
			this.Normal = other.Normal;
			this.Position = other.Position;
			this.Direction = other.Direction;
			this.Speed = other.Speed;
		}

		public static Gesture Invalid {
			get { return new Gesture(-1, GestureType.TYPEINVALID, GestureState.STATEINVALID); }
		}
	}

	public class CircleGesture : Gesture {
		public CircleGesture(Gesture gesture) : base(gesture) {
		}
	}

	public class SwipeGesture : Gesture {
		public SwipeGesture(Gesture gesture) : base(gesture) {
		}
	}

	public class ScreenTapGesture : Gesture {
		public ScreenTapGesture(Gesture gesture) : base(gesture) {
		}
	}

	public class KeyTapGesture : Gesture {
		public KeyTapGesture(Gesture gesture) : base(gesture) {
		}
	}

	public class GestureList : IEnumerable<Gesture> {
		private readonly List<Gesture> items;

		public GestureList(IEnumerable<Gesture> gestures) {
			this.items = gestures == null ? new List<Gesture>() : new List<Gesture>(gestures);
		}

		public int Count {
			get { return this.items.Count; }
		}

		public bool Empty {
			get { return this.items.Count == 0; }
		}

		public Gesture this[int index] {
			get { return this.items[index]; }
		}

		public IEnumerator<Gesture> GetEnumerator() {
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}
}
