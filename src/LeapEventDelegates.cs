/*
 * Declares the handler delegate for each listener event and the argument classes those events
 * carry. Each argument object is filled once in its constructor from a frame and the gesture or
 * pointables it concerns. Grab and pointable events also convert tip positions and vectors to
 * Unity vectors, and they skip that work when the frame's pointable list is empty.
 */
using System;
using Leap;
using UnityEngine;
/// <summary>
/// Represents the method that will handle the CircleGestureEvent
/// </summary>
public delegate void LeapCircleGestureEventHandler(object sender, CircleGestureEvent circleGestureEvent);

/// <summary>
/// Represents the method that will handle the KeyTapGestureEvent
/// </summary>
public delegate void LeapKeyTapGestureEventHandler(object sender, KeyTapGestureEvent keyTapGestureEvent);

/// <summary>
/// Represents the method that will handle the GrapEvent
/// </summary>
public delegate void LeapGrapEventHandler(object sender, LeapGrabEvent leapGrabEvent);

/// <summary>
/// Represents the method that will handle the PointableEvent
/// </summary>
public delegate void LeapPointableEventHandler(object sender, LeapPointableEvent leapPointableEvent);

/// <summary>
/// Represents the method that will handle the NoFingersFoundEvent
/// </summary>
public delegate void NoFingersFoundEventHandler(object sender, NoFingersFoundEvent noFingerEvent);

/// <summary>
/// Represents the method that will handle the ScreenTapGestureEvent
/// </summary>
public delegate void LeapScreenTapGestureEventHandler(object sender, ScreenTapGestureEvent screenTapGestureEvent);

/// <summary>
/// Represents the method that will handle the SwipeGestureEvent
/// </summary>
public delegate void LeapSwipeGestureEventHandler(object sender, SwipeGestureEvent swipeGestureEvent);

/// <summary>
/// Event arguments for the LeapCircleGestureEvent. This event will be triggered only for circle gestures.
/// </summary>
public class CircleGestureEvent : EventArgs {

	public Frame frame { get; private set; }
	public CircleGesture circleGesture { get; private set; }
	/// <summary>
	/// Holds the listener's test of the finger direction against the circle normal, not a value
	/// taken from the gesture itself.
	/// </summary>
	public bool clockwise { get; set; } 

	public CircleGestureEvent(Frame frame, CircleGesture circleGesture, bool clockwise) {
		this.clockwise = clockwise;
		this.frame = frame;
		this.circleGesture = circleGesture;
	}
}

/// <summary>
/// Event arguments for the LeapKeyTapGestureEvent. This event will be triggered only for key tap gestures.
/// </summary>
public class KeyTapGestureEvent : EventArgs {
	
	/// <summary>
	/// This property is named Frame here and in ScreenTapGestureEvent, but frame in the other event
	/// classes.
	/// </summary>
	public Frame Frame { get; private set; }
	public KeyTapGesture keyTabGesture { get; private set; }

	public KeyTapGestureEvent(Frame frame, KeyTapGesture keyTabGesture) {
		this.Frame = frame;
		this.keyTabGesture = keyTabGesture;
	}
}

/// <summary>
/// Event arguments for the LeapGrabEvent. The state tells whether the two fingers are grabbed or not.
/// </summary>
public class LeapGrabEvent : EventArgs {

	/// <summary>
	/// Null in the Cancelled event that the listener raises when a grab can no longer be confirmed.
	/// </summary>
	public Pointable firstPointable { get; private set; }
	public Pointable secondPointable { get; private set; }
	public Frame frame { get; private set; }
	public Vector3 centerPosition { get; private set; }
	public GrabState state { get; private set; }

	public LeapGrabEvent(Frame frame, PointableList pointables, GrabState state, 
	                     Pointable firstPointable, Pointable secondPointable) {
		this.frame = frame;
		this.state = state;

		// With an empty list, every property except frame and state keeps its default value,
		// including centerPosition.
		if (!pointables.Empty) {
			this.firstPointable = firstPointable;
			this.secondPointable = secondPointable;

			// centerPosition is the midpoint of the two converted tips, so converted x values of 0
			// and 10 give 5. It stays Vector3.zero when either pointable is null.
			if(firstPointable != null && secondPointable != null) {
				centerPosition = (firstPointable.TipPosition.ToUnityTranslated () + 
				                  secondPointable.TipPosition.ToUnityTranslated ()) / 2;
			}
		}
	}
}

/// <summary>
/// Event arguments for the LeapPointableEvent. This is called whenever there is one or more pointables detected.
/// </summary>
public class LeapPointableEvent : EventArgs {

	public PointableList pointables { get; private set; }
	public Pointable mainPointable { get; private set; }
	public Frame frame { get; private set; }
	/// <summary>
	/// pointableId, position, direction and velocity are copied out of mainPointable, so handlers
	/// read plain values.
	/// </summary>
	public int pointableId { get; private set; }
	public Vector3 position { get; private set; }
	public Vector3 direction { get; private set; }
	/// <summary>
	/// Velocity is converted with ToUnityScaled, while position is converted with
	/// ToUnityTranslated.
	/// </summary>
	public Vector3 velocity { get; private set; }

	public LeapPointableEvent(Frame frame, PointableList pointables, Pointable mainPointable) {
		this.frame = frame;
		this.pointables = pointables;

		// A non-empty list requires a non-null mainPointable, because its members are read without
		// a check. The listener always passes a valid one.
		if (!pointables.Empty) {
			this.mainPointable = mainPointable;
			pointableId = mainPointable.Id;
			this.position = mainPointable.TipPosition.ToUnityTranslated();
			this.direction = mainPointable.Direction.ToUnity();
			this.velocity = mainPointable.TipVelocity.ToUnityScaled();
		}
	}
}

/// <summary>
/// Event arguments for the NoFingerFoundEvent. This is called whenever no pointable/finger is found.
/// </summary>
public class NoFingersFoundEvent : EventArgs {}

/// <summary>
/// Event arguments for the LeapScreenTapGestureEvent. This event will be triggered only for screen tap gestures.
/// </summary>
public class ScreenTapGestureEvent : EventArgs {

	public Frame Frame { get; private set; }
	public ScreenTapGesture screenTapGesture { get; private set; }

	public ScreenTapGestureEvent(Frame frame, ScreenTapGesture screenTapGesture) {
		this.Frame = frame;
		this.screenTapGesture = screenTapGesture;
	}
}

/// <summary>
/// Event arguments for the LeapSwipeGestureEvent. This event will be triggered only for swipe gestures.
/// </summary>
public class SwipeGestureEvent : EventArgs {

	public Frame frame { get; private set; }
	public SwipeGesture swipeGesture { get; private set; }
	
	public SwipeGestureEvent(Frame frame, SwipeGesture swipeGesture) {
		this.frame = frame;
		this.swipeGesture = swipeGesture;
	}
}
