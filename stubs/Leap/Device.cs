// Stand-in for the hand-tracking device and its C# SDK: listeners, controllers, and the device
// itself, whose hand state a host program sets and advances with Tick().
using System.Collections.Generic;

namespace Leap {
	public class Listener {
		public virtual void OnInit(Controller controller) {
		}

		public virtual void OnConnect(Controller controller) {
		}

		public virtual void OnDisconnect(Controller controller) {
		}

		public virtual void OnExit(Controller controller) {
		}

		public virtual void OnFrame(Controller controller) {
		}
	}

	public class Controller {
		private const int HistoryLength = 60;
		private readonly object sync = new object();
		private readonly List<Listener> listeners = new List<Listener>();
		private readonly List<Frame> history = new List<Frame>();
		private readonly HashSet<Gesture.GestureType> enabled = new HashSet<Gesture.GestureType>();

		public Controller() {
			Device.Register(this);
		}

		// The device is always present.
		public bool IsConnected {
			get { return true; }
		}

		public bool AddListener(Listener listener) {
			lock (this.sync) {
				if (listener == null || this.listeners.Contains(listener)) return false;
				this.listeners.Add(listener);
			}
			listener.OnInit(this);
			listener.OnConnect(this);
			return true;
		}

		public bool RemoveListener(Listener listener) {
			bool removed;
			lock (this.sync) {
				removed = this.listeners.Remove(listener);
			}
			if (removed) listener.OnExit(this);
			return removed;
		}

		public Frame Frame() {
			return this.Frame(0);
		}

		// The frame `history` ticks back (1 is the previous one), else an invalid frame.
		public Frame Frame(int history) {
			lock (this.sync) {
				int index = this.history.Count - 1 - history;
				if (history < 0 || index < 0) return Leap.Frame.Invalid;
				return this.history[index];
			}
		}

		public void EnableGesture(Gesture.GestureType type) {
			lock (this.sync) {
				this.enabled.Add(type);
			}
		}

		// Stores this controller's view of a device frame, then tells each listener.
		internal void Deliver(Frame frame) {
			Listener[] targets;
			lock (this.sync) {
				List<Gesture> gestures = new List<Gesture>();
				foreach (Gesture g in frame.Gestures()) {
					if (this.enabled.Contains(g.Type)) gestures.Add(g);
				}
				this.history.Add(new Frame(frame.Id, frame.Pointables, gestures));
				if (this.history.Count > HistoryLength) this.history.RemoveAt(0);
				targets = this.listeners.ToArray();
			}
			foreach (Listener listener in targets) {
				listener.OnFrame(this);
			}
		}
	}

	public static class Device {
		private static readonly object sync = new object();
		private static readonly SortedDictionary<int, Pointable> pointables = new SortedDictionary<int, Pointable>();
		private static readonly List<Gesture> queued = new List<Gesture>();
		private static readonly List<Controller> controllers = new List<Controller>();
		private static long frameId;

		internal static void Register(Controller controller) {
			lock (sync) {
				controllers.Add(controller);
			}
		}

		// Adds or moves a pointable; its direction points away from the user, (0, 0, -1).
		public static void SetPointable(int id, Vector tipPosition, Vector tipVelocity) {
			lock (sync) {
				pointables[id] = new Pointable(id, tipPosition, tipVelocity, new Vector(0, 0, -1));
			}
		}

		public static bool RemovePointable(int id) {
			lock (sync) {
				return pointables.Remove(id);
			}
		}

		public static void RemoveAllPointables() {
			lock (sync) {
				pointables.Clear();
			}
		}

		public static void QueueGesture(Gesture gesture) {
			lock (sync) {
				queued.Add(gesture);
			}
		}

		// Makes the next frame from the current pointables (by id) and queued gestures, then hands
		// each live controller its own copy holding only the gestures it enabled.
		public static Frame Tick() {
			Frame frame;
			Controller[] targets;
			lock (sync) {
				frameId++;
				frame = new Frame(frameId, new PointableList(pointables.Values), queued);
				queued.Clear();
				targets = controllers.ToArray();
			}
			foreach (Controller controller in targets) {
				controller.Deliver(frame);
			}
			return frame;
		}

		// Gesture helpers: each builds a gesture on the pointable with that id (or a new one there),
		// queues it for the next frame and returns it.
		public static Gesture Circle(int id, float progress, float radius, float seconds, bool clockwise) {
			Pointable p = PointableFor(id);
			Vector normal = clockwise ? p.Direction : p.Direction * -1;
			return Queue(new Gesture(id, Gesture.GestureType.TYPECIRCLE, Gesture.GestureState.STATEUPDATE, p, seconds,
				progress, radius, normal, p.TipPosition, p.Direction));
		}

		public static Gesture Swipe(int id, float speed) {
			Pointable p = PointableFor(id);
			return Queue(new Gesture(id, Gesture.GestureType.TYPESWIPE, Gesture.GestureState.STATESTART, p,
				position: p.TipPosition, direction: new Vector(1, 0, 0), speed: speed));
		}

		public static Gesture ScreenTap(int id) {
			Pointable p = PointableFor(id);
			return Queue(new Gesture(id, Gesture.GestureType.TYPESCREENTAP, Gesture.GestureState.STATESTOP, p,
				position: p.TipPosition, direction: p.Direction));
		}

		public static Gesture KeyTap(int id) {
			Pointable p = PointableFor(id);
			return Queue(new Gesture(id, Gesture.GestureType.TYPEKEYTAP, Gesture.GestureState.STATESTOP, p,
				position: p.TipPosition, direction: p.Direction));
		}

		private static Gesture Queue(Gesture gesture) {
			QueueGesture(gesture);
			return gesture;
		}

		private static Pointable PointableFor(int id) {
			lock (sync) {
				Pointable p;
				if (pointables.TryGetValue(id, out p)) return p;
			}
			return new Pointable(id, Vector.Zero, Vector.Zero, new Vector(0, 0, -1));
		}
	}
}
