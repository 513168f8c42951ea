// Stand-in for the hand-tracking device's C# SDK: frames and the pointables (fingers, tools) in them.
using System.Collections;
using System.Collections.Generic;

namespace Leap {
	public class Pointable {
		public int Id { get; private set; }
		public Vector TipPosition { get; private set; }
		public Vector TipVelocity { get; private set; }
		public Vector Direction { get; private set; }
		public bool IsValid { get; private set; }

		public Pointable(int id, Vector tip, Vector velocity, Vector direction) {
			this.Id = id;
			this.TipPosition = tip ?? Vector.Zero;
			this.TipVelocity = velocity ?? Vector.Zero;
			this.Direction = direction ?? Vector.Zero;
			this.IsValid = true;
		}

		public static Pointable Invalid {
			get { return new Pointable(-1, null, null, null) { IsValid = false }; }
		}
	}

	public class PointableList : IEnumerable<Pointable> {
		private readonly List<Pointable> items;

		public PointableList(IEnumerable<Pointable> pointables) {
			this.items = pointables == null ? new List<Pointable>() : new List<Pointable>(pointables);
		}

		public int Count {
			get { return this.items.Count; }
		}

		public bool Empty {
			get { return this.items.Count == 0; }
		}

		// The pointable with the smallest tip x; an invalid pointable when the list is empty.
		public Pointable Leftmost {
			get {
				Pointable best = null;
				foreach (Pointable p in this.items) {
					if (best == null || p.TipPosition.x < best.TipPosition.x) best = p;
				}
				return best ?? Pointable.Invalid;
			}
		}

		public IEnumerator<Pointable> GetEnumerator() {
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}

	public class Frame {
		private readonly GestureList gestures;

		public long Id { get; private set; }
		public PointableList Pointables { get; private set; }
		public bool IsValid { get; private set; }

		public Frame(long id, PointableList pointables, IEnumerable<Gesture> gestures) {
			this.Id = id;
			this.Pointables = pointables ?? new PointableList(null);
			this.gestures = new GestureList(gestures);
			this.IsValid = true;
		}

		public static Frame Invalid {
			get { return new Frame(-1, null, null) { IsValid = false }; }
		}

		public GestureList Gestures() {
			return this.gestures;
		}

		// The gesture with that id in this frame, else an invalid gesture.
		public Gesture Gesture(int id) {
			foreach (Gesture g in this.gestures) {
				if (g.Id == id) return g;
			}
			return Leap.Gesture.Invalid;
		}
	}
}
