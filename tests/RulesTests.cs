/*
 * The rules the game's jobs rest on: the hand listener's grab and main-finger choice, the event
 * queue, the picking and sphere helpers, headings, drag and drop, pushes, the marker's mesh, the
 * end of a round and the hand controller's circle and push rules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Leap;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game's rules through the shared Play helpers and checks the outcomes. Most tests load
/// the Game scene, place fingers or queue gestures on the Device, advance with Host.Frame or "wait"
/// commands, then assert on events, positions, sounds or the pause state. Finger, Listen and Pinch
/// set up a standalone hand listener. StandingZombie, FingerAt and TouchAtmosphereBeside set up the
/// finger-pointer tests. A test that attaches a listener or handler detaches it at its end, because
/// the device, game and engine outlive a single test.
/// </summary>
public class RulesTests {

	/// <summary>
	/// Every finger sits at height 200 and depth 0, so the distance between two fingers is just the
	/// difference of their x values.
	/// </summary>
	static void Finger(int id, float x) {
		Device.SetPointable(id, new Leap.Vector(x, 200, 0), new Leap.Vector());
	}

	static LeapListener Listen(Controller controller, List<GrabState> grabs, List<int> mains) {
		// The first test fixes how 20, 40, 10 and 60 act for this listener: a grab starts at a gap
		// from 20 to 40 inclusive and lasts until the gap reaches 60 (dropped) or falls to 10
		// (cancelled).
		var listener = new LeapListener(1, 2, 20, 40, 10, 60, false);
		listener.leapGrapEventHandler += (sender, e) => grabs.Add(e.state);
		listener.leapPointableEventHandler += (sender, e) => mains.Add(e.pointableId);
		controller.AddListener(listener);
		return listener;
	}

	/// <summary>Moves finger 2 to the distance from finger 1 and returns the grab events of that frame.</summary>
	static GrabState[] Pinch(List<GrabState> grabs, float distance) {
		// The list is cleared first, so the result holds only the events of this one frame.
		grabs.Clear();
		Finger(2, distance);
		Host.Frame();
		return grabs.ToArray();
	}

	[Fact]
	public void GrabStartsInsideThePinchRangeAndEndsAsDroppedOrCancelled() {
		Play.Load("Game");
		var grabs = new List<GrabState>();
		var controller = new Controller();
		var listener = Listen(controller, grabs, new List<int>());
		Finger(1, 0);
		Finger(2, 41);
		// 41 is just above the inclusive upper bound of 40, so these frames must not start a grab.
		Play.Run("wait 0.1");
		Assert.Empty(grabs);
		// The starting frame reports both Grabbed and StillGrabbed, in that order.
		Assert.Equal(new[] { GrabState.Grabbed, GrabState.StillGrabbed }, Pinch(grabs, 40));
		Assert.Equal(new[] { GrabState.StillGrabbed }, Pinch(grabs, 59));
		Assert.Equal(new[] { GrabState.Dropped }, Pinch(grabs, 60));
		// 19 is below the start range, so dropping at 60 and then closing to 19 starts nothing.
		Assert.Empty(Pinch(grabs, 19));
		Assert.Equal(new[] { GrabState.Grabbed, GrabState.StillGrabbed }, Pinch(grabs, 20));
		Assert.Equal(new[] { GrabState.StillGrabbed }, Pinch(grabs, 11));
		Assert.Equal(new[] { GrabState.Cancelled }, Pinch(grabs, 10));
		// Once cancelled, staying at 10 raises no further events.
		Assert.Empty(Pinch(grabs, 10));
		controller.RemoveListener(listener);
	}

	[Fact]
	public void GrabIsCancelledWhenAGrabFingerIsLost() {
		Play.Load("Game");
		var grabs = new List<GrabState>();
		var controller = new Controller();
		var listener = Listen(controller, grabs, new List<int>());
		Finger(1, 0);
		Finger(2, 30);
		// Finger 3 is far from both others, so it shows that an extra finger neither blocks the
		// grab nor cancels it.
		Finger(3, 200);
		Play.Run("wait 0.1");
		Assert.Equal(GrabState.StillGrabbed, grabs.Last());
		grabs.Clear();
		Device.RemovePointable(2);
		Host.Frame();
		Assert.Equal(new[] { GrabState.Cancelled }, grabs);
		// A second frame without finger 2 must not report Cancelled again; the single earlier
		// event is all the list holds.
		Host.Frame();
		Assert.Single(grabs);
		controller.RemoveListener(listener);
	}

	[Fact]
	public void GrabIsCancelledWhenTheWholeHandLeaves() {
		Play.Load("Game");
		// After 5.1 seconds of play a DragDropEntity exists for Find to return.
		Play.Run("wait 5.1");
		var asteroid = Play.Find<DragDropEntity>();
		var front = new Vector3(0, 0, -20);
		asteroid.MoveTo(front);
		// The two fingers sit 1.5 world units apart around the asteroid; HandOf turns each world
		// point into device millimetres for the command.
		Play.Run("finger 1 " + Play.HandOf(front - new Vector3(0.75f, 0, 0)), "finger 2 " + Play.HandOf(front + new Vector3(0.75f, 0, 0)), "wait 0.1");
		Assert.True(asteroid.IsGrabbed);
		Play.Run("lift", "wait 0.1");
		Assert.False(asteroid.IsGrabbed);
		Assert.True(Play.Sounded("asteroidCancelled"));
		var released = asteroid.transform.position;
		Play.Run("wait 0.5");
		// After a cancel the asteroid is not held in place: it moves more than one unit within
		// half a second.
		Assert.True(Vector3.Distance(released, asteroid.transform.position) > 1);
	}

	[Fact]
	public void TheFirstReportedFingerIsFollowedThenTheLeftmost() {
		Play.Load("Game");
		var mains = new List<int>();
		var controller = new Controller();
		var listener = Listen(controller, new List<GrabState>(), mains);
		Finger(7, 100);
		Play.Run("wait 0.1");
		// Fingers 2 and 4 arrive later and further left, but finger 7 was reported first, so it
		// stays the main finger.
		Finger(2, 0);
		Finger(4, -100);
		Play.Run("wait 0.1");
		Assert.Equal(7, mains.Last());
		Device.RemovePointable(7);
		Host.Frame();
		// With 7 gone, the leftmost finger wins: 4 at x = -100 beats 2 at x = 0.
		Assert.Equal(4, mains.Last());
		Finger(4, 100);
		Host.Frame();
		// Moving finger 4 to x = 100 makes finger 2 the leftmost, yet 4 stays main, because a
		// chosen finger is kept while present.
		Assert.Equal(4, mains.Last());
		controller.RemoveListener(listener);
	}

	[Fact]
	public void EventQueueDispatchesInArrivalOrderOnce() {
		Play.Load("Game");
		var queue = Play.Find<LeapEventThreadQueue>();
		var seen = new List<string>();
		LeapPointableEventHandler pointed = (sender, e) => seen.Add("pointable");
		LeapGrapEventHandler grabbed = (sender, e) => seen.Add(e.state.ToString());
		queue.leapPointableEventHandler += pointed;
		queue.leapGrapEventHandler += grabbed;
		Finger(1, 0);
		// A gap of 50 is outside the start range, so the first frames raise only pointable events
		// and no grab.
		Finger(2, 50);
		Play.Run("wait 0.1");
		seen.Clear();
		Finger(2, 30);
		Host.Frame();
		// In one frame the pointable event is dispatched before the grab events.
		Assert.Equal(new[] { "pointable", "Grabbed", "StillGrabbed" }, seen);
		seen.Clear();
		Engine.Step();
		// A step with no new device frame dispatches nothing, so queued events are not delivered
		// twice.
		Assert.Empty(seen);
		queue.leapPointableEventHandler -= pointed;
		queue.leapGrapEventHandler -= grabbed;
	}

	[Fact]
	public void FirstByGeneratedValueKeepsTheEarliestSmallestThatPassesTheFilters() {
		var words = new[] { "ccc", "a", "b", "dd" };
		System.Func<string, int> length = word => word.Length;
		System.Comparison<int> compare = (a, b) => a.CompareTo(b);
		// "a" and "b" both have the smallest length, 1; the earlier one, "a", is kept.
		Assert.Equal("a", words.FirstByGeneratedValue(length, compare));
		Assert.Equal("b", words.FirstByGeneratedValue(length, compare, word => word != "a"));
		// The fourth argument filters generated values: lengths 3, 1, 1, 2 leave 3 and 2, so "dd"
		// wins. A null item filter is accepted.
		Assert.Equal("dd", words.FirstByGeneratedValue(length, compare, null, value => value > 1));
		// Returns null when every item is filtered out or the sequence is empty.
		Assert.Null(words.FirstByGeneratedValue(length, compare, word => false));
		Assert.Null(new string[0].FirstByGeneratedValue(length, compare));
	}

	[Fact]
	public void NearestPicksTheClosestComponent() {
		var transforms = new[] { new Vector3(5, 0, 0), new Vector3(1, 1, 0), new Vector3(-1, -1, 0) }.Select(position => {
			var gameObject = new GameObject("Point");
			gameObject.transform.position = position;
			return gameObject.transform;
		}).ToArray();
		// Distances from (2,1,0) are about 3.16, 1 and 3.61, so the middle point is the nearest.
		Assert.Same(transforms[1], transforms.Nearest(new Vector3(2, 1, 0)));
		foreach (var each in transforms) {
			Object.DestroyImmediate(each.gameObject);
		}
	}

	[Fact]
	public void DistanceOnSphereIsTheArcBetweenTheDirections() {
		var center = new Vector3(1, 2, 3);
		// Only directions from the centre count: right and up are 90 degrees apart, so the arc on
		// radius 10 is 10·π/2 = 5π, even though the second point lies just 3 from the centre.
		Assert.Equal(5 * Mathf.PI, MathHelper.DistanceOnSphere(center, 10, center + Vector3.right * 10, center + Vector3.up * 3), 3);
		Assert.Equal(0, MathHelper.DistanceOnSphere(center, 10, center + Vector3.right * 10, center + Vector3.right * 10), 3);
		// Opposite directions give half the circumference, 10π.
		Assert.Equal(10 * Mathf.PI, MathHelper.DistanceOnSphere(center, 10, center + Vector3.right * 10, center - Vector3.right * 10), 3);
	}

	[Fact]
	public void AngleTowardsIsMeasuredFromHeadingZeroAndLeavesTheHeading() {
		Play.Load("Game");
		var zombie = (GameObject)Object.Instantiate(Play.Find<PrefabContainer>().ZombiePrefab);
		var spherical = zombie.GetComponent<SphericalPosition>();
		spherical.SetPosition(new Vector3(0, 10, 0));
		var at = zombie.transform.position;
		var right = zombie.transform.right;
		// Read before the heading changes, so ahead is the heading-zero forward.
		var ahead = zombie.transform.forward;
		spherical.DirectionAngleGrad = 30;
		var facing = zombie.transform.forward;
		// Angles are measured from the heading-zero forward, not the current heading. This is why
		// the turned facing reads 30 rather than 0.
		Assert.Equal(90, spherical.GetAngleTowards(at + right), 3);
		Assert.Equal(-90, spherical.GetAngleTowards(at - right), 3);
		Assert.Equal(0, spherical.GetAngleTowards(at + ahead), 3);
		Assert.Equal(30, spherical.GetAngleTowards(at + facing), 3);
		Assert.Equal(30, spherical.DirectionAngleGrad);
		Assert.Equal(facing, zombie.transform.forward);
	}

	[Fact]
	public void DragDropEntityRaisesEventsOnlyOnValidTransitions() {
		var entity = new GameObject("Held").AddComponent<DragDropEntity>();
		var events = new List<string>();
		entity.EventGrabbed += () => events.Add("grabbed");
		entity.EventDropped += () => events.Add("dropped");
		entity.EventGrabCancelled += () => events.Add("cancelled");
		// Invalid transitions throw System.Exception and raise no event; Assert.Throws needs
		// exactly that type.
		Assert.Throws<System.Exception>(() => entity.Drop());
		Assert.Throws<System.Exception>(() => entity.CancelGrab());
		Assert.Empty(events);
		entity.Grab();
		Assert.Throws<System.Exception>(() => entity.Grab());
		Assert.True(entity.IsGrabbed);
		entity.Drop();
		entity.Grab();
		entity.CancelGrab();
		Assert.False(entity.IsGrabbed);
		Assert.Equal(new[] { "grabbed", "dropped", "grabbed", "cancelled" }, events);
		Object.DestroyImmediate(entity.gameObject);
	}

	[Fact]
	public void PushSlidesTheUnitWhileItsStrengthFadesUnlessPaused() {
		Play.Load("Game");
		var unit = new GameObject("Pushed");
		var spherical = unit.AddComponent<SphericalPosition>();
		var pushable = unit.AddComponent<PushableEntity>();
		spherical.SetPosition(new Vector3(0, 0, -10));
		spherical.DirectionAngleGrad = 30;
		Play.Game.SetPause(true);
		Time.timeScale = 1; // frames take time, so only the pause itself can hold the push
		pushable.PushXZ(Vector3.right, 50);
		Host.Frame();
		// While paused, the push keeps its full strength and the unit does not move.
		Assert.Equal(50, pushable.PushStrength);
		Assert.Equal(new Vector3(0, 0, -10), unit.transform.position);
		Play.Game.SetPause(false);
		Host.Frame();
		// Strength fades by 100 per second of frame time: with a 0.02 s frame, 50 becomes 48.
		Assert.Equal(50 - 100 * Time.FrameSeconds, pushable.PushStrength, 3);
		Assert.True(unit.transform.position.x > 0.1f);
		// The push slides the unit along x while y stays 0, and it leaves the heading untouched.
		Assert.Equal(0, unit.transform.position.y, 3);
		Assert.Equal(30, spherical.DirectionAngleGrad);
		Play.Run("wait 0.5");
		// At 100 per second a push of 50 is spent within the half second; from then on the unit
		// stays put.
		Assert.True(pushable.PushStrength <= 0);
		var stopped = unit.transform.position;
		Host.Frame();
		Assert.Equal(stopped, unit.transform.position);
	}

	[Fact]
	public void TriangleFansAroundTheCentroid() {
		var gameObject = new GameObject("Fan");
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		var triangle = gameObject.AddComponent<Triangle>();
		var points = new[] { new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(0, 6, 0) };
		// points is a private field, so reflection sets it before the mesh is built.
		typeof(Triangle).GetField("points", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(triangle, points);
		triangle.UpdateMesh();
		var mesh = gameObject.GetComponent<MeshFilter>().mesh;
		// Vertex 0 is the centroid ((0+3+0)/3, (0+0+6)/3) = (1,2,0). The corners follow it as
		// vertices 1 to 3, fanned as 0-1-2, 0-2-3 and 0-3-1.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 1 }, mesh.triangles);
		Assert.Equal(new[] { new Vector3(1, 2, 0) }.Concat(points), mesh.vertices);
		Object.DestroyImmediate(gameObject);
	}

	[Fact]
	public void RoundIsWonOnlyWithNoGraveyardOrZombieLeftAndThenStaysOver() {
		Play.Load("Game");
		var game = Play.Game;
		var graveyard = game.Graveyards[0];
		game.CheckWinCondition();
		Assert.False(game.GameOver);
		game.SpawnZombie(graveyard);
		game.DestroyGraveyard(graveyard);
		// With no graveyard left but one zombie alive, the round goes on; the lose check does not
		// end it either.
		Assert.False(game.GameOver);
		game.CheckLoseCondition();
		Assert.False(game.GameOver);
		game.KillZombie(game.Zombies.Single());
		Assert.True(game.GameOver);
		var cursor = game.ShowCursor;
		game.ShowCursor = !cursor;
		game.SetPause(true);
		// After the round is over, cursor changes and pausing are ignored and the time scale stays
		// 1.
		Assert.Equal(cursor, game.ShowCursor);
		Assert.False(game.IsPaused);
		Assert.Equal(1, Time.timeScale);
	}

	[Theory]
	[InlineData("circle 1 2 19 0.5 cw")]
	[InlineData("circle 1 2 30 1.1 cw")]
	[InlineData("circle 1 1.7 30 0.5 cw")]
	public void SmallSlowOrShortCirclesDoNotPause(string circle) {
		// Each case differs from the pausing "circle 1 1.8 20 1 cw" of the next test: 19 sits
		// below 20, 1.1 above 1, or 1.7 below 1.8.
		Play.Load("Game");
		Play.Run(circle, "wait 0.1");
		Assert.False(Play.Game.IsPaused);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void BigFastCirclesPauseClockwiseAndResumeCounterclockwise() {
		Play.Load("Game");
		Play.Run("circle 1 1.8 20 1 cw", "wait 0.1");
		Assert.True(Play.Game.IsPaused);
		Assert.Equal(0, Time.timeScale);
		// A counterclockwise circle with the too-small 1.7 does not resume; only the full-size one
		// at the next step does.
		Play.Run("circle 2 1.7 30 0.5 ccw", "wait 0.1");
		Assert.True(Play.Game.IsPaused);
		Play.Run("circle 3 1.8 20 1 ccw", "wait 0.1");
		Assert.False(Play.Game.IsPaused);
		Assert.Equal(1, Time.timeScale);
		// Clockwise still, with the finger 60 degrees off the circle's normal.
		var finger = new Pointable(4, new Leap.Vector(), new Leap.Vector(), new Leap.Vector(0, 0, -1));
		// This gesture uses the values of the pausing command circle; only the finger's direction
		// changes.
		Device.QueueGesture(new Gesture(4, Gesture.GestureType.TYPECIRCLE, Gesture.GestureState.STATEUPDATE, finger, 1, 1.8f, 20,
			new Leap.Vector(0.866f, 0, -0.5f)));
		Play.Run("wait 0.1");
		Assert.True(Play.Game.IsPaused);
	}

	/// <summary>A zombie that stands still at the planet's front, where the finger reaches it.</summary>
	static PushableEntity StandingZombie() {
		var zombie = (GameObject)Object.Instantiate(Play.Find<PrefabContainer>().ZombiePrefab);
		// Disabling the Zombie component keeps the zombie standing where it is placed.
		zombie.GetComponent<Zombie>().enabled = false;
		zombie.GetComponent<SphericalPosition>().SetPosition(new Vector3(0, 0, -10));
		return zombie.GetComponent<PushableEntity>();
	}

	static void FingerAt(Vector3 world) {
		Play.Run("finger 1 " + Play.HandOf(world));
		Host.Frame();
	}

	/// <summary>Brings the finger from outside into the atmosphere beside the zombie's body, which starts the lightning.</summary>
	static Vector3 TouchAtmosphereBeside(PushableEntity zombie) {
		var body = Play.Child(zombie, "Body").transform.position;
		// The finger first shows outside at z = -14 for a while, so the next position counts as
		// entering the atmosphere.
		FingerAt(new Vector3(0, 0, -14));
		Play.Run("wait 0.1");
		FingerAt(body + new Vector3(1.5f, 0, 0));
		return body;
	}

	[Fact]
	public void LightningLastsHalfASecondAndPushesWaitHalfASecondMore() {
		Play.Load("Game");
		var zombie = StandingZombie();
		var body = TouchAtmosphereBeside(zombie);
		var lightning = Play.Find<LeapFingerPointer>().Lightning;
		Play.Run("wait 0.4");
		// Times here count from the touch: lit at 0.4 s, off by 0.6 s.
		Assert.True(lightning.activeSelf);
		Play.Run("wait 0.2");
		Assert.False(lightning.activeSelf);
		FingerAt(body);
		Play.Run("wait 0.2");
		// Unity's overloaded equality checks that the zombie was not destroyed.
		Assert.False(zombie == null);
		// About 0.8 s after the touch there is still no push; by about 1.1 s the push has arrived.
		Assert.Equal(0, zombie.PushStrength);
		Play.Run("wait 0.3");
		Assert.True(zombie.PushStrength > 0);
	}

	[Fact]
	public void PushIsSkippedWhileTheUnitIsStillPushedHard() {
		Play.Load("Game");
		var zombie = StandingZombie();
		var body = TouchAtmosphereBeside(zombie);
		Play.Run("wait 1.1");
		FingerAt(body);
		zombie.PushXZ(Vector3.right, 35);
		Host.Frame();
		// In the first frame only the fade of the manual push shows: below 35 but above 30, so the
		// finger's push was skipped.
		Assert.InRange(zombie.PushStrength, 30.01f, 34.99f);
		Host.Frame();
		// One frame later the finger's push of 40 has replaced the fading one.
		Assert.Equal(40, zombie.PushStrength);
	}
}
