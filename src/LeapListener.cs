/*
 * Turns each tracking frame into typed events. OnFrame follows one main pointable, chosen from the
 * ids that LeapInputWrapper reports through OnPointableFound, and raises a pointable event for it.
 * It also runs a two-finger grab state machine whose grabbed flag and pair of ids persist between
 * frames. It then converts every gesture in the frame into a circle, key-tap, screen-tap or swipe
 * event. OnFrame, OnPointableFound and OnPointableLost all lock pointableList, so the list cannot
 * change during a frame.
 */
using System;
using Leap;
using System.Collections.Generic;
using UnityEngine;

public class LeapListener : Listener {

	public event LeapScreenTapGestureEventHandler screenTapEventHandler;
	public event LeapSwipeGestureEventHandler swipeEventHandler;
	public event LeapKeyTapGestureEventHandler keyTapEventHandler;
	public event LeapCircleGestureEventHandler circleEventHandler;
	public event LeapPointableEventHandler leapPointableEventHandler;
	public event NoFingersFoundEventHandler noFingersFoundEventHandler;
	public event LeapGrapEventHandler leapGrapEventHandler;
	
	private readonly bool debugOutput;
	private int handsAllowed;
	private int fingersAllowed;
	/// <summary>
	/// The grab thresholds compare tip-to-tip distance. A grab starts inside minGrapDistance to
	/// maxGrapDistance, then ends as Dropped at maxUnhandDistance or more, or as Cancelled at
	/// minCrushDistance or less.
	/// </summary>
	private int minGrapDistance;
	private int maxGrapDistance;
	private int minCrushDistance;
	private int maxUnhandDistance;
	private bool grabbed;
	private int grabPointableId1;
	private int grabPointableId2;

	private object thisLock = new object();
	/// <summary>
	/// Pointable ids in the order they were first seen. Index 0 is the one OnFrame follows as the
	/// main pointable.
	/// </summary>
	private List<int> pointableList;

	public LeapListener(int handsAllowed, int fingersAllowed, int minGrapDistance, 
	                    int maxGrapDistance, int minCrushDistance, int maxUnhandDistance, bool debugOutput) {
		this.handsAllowed = handsAllowed;
		this.fingersAllowed = fingersAllowed;
		this.minGrapDistance = minGrapDistance;
		this.maxGrapDistance = maxGrapDistance;
		this.minCrushDistance = minCrushDistance;
		this.maxUnhandDistance = maxUnhandDistance;
		this.debugOutput = debugOutput;

		pointableList = new List<int> ();

		LeapInputWrapper.PointableFound += OnPointableFound;
		LeapInputWrapper.PointableLost += OnPointableLost;
	}
	
	/// <summary>
	/// Here every distance threshold stays 0 and debugOutput stays false. Nothing is logged, a grab
	/// starts only at distance 0, and the next frame ends it as Dropped.
	/// </summary>
	public LeapListener () {
		pointableList = new List<int> ();

		LeapInputWrapper.PointableFound += OnPointableFound;
		LeapInputWrapper.PointableLost += OnPointableLost;
	}

	void SafeWriteLine(String line) {
		lock (thisLock) {
			if(debugOutput) Debug.Log(line);
		}
	}

	public override void OnInit(Controller controller) {
		SafeWriteLine("Leap Initialized");
	}

	public override void OnConnect(Controller controller) {
		SafeWriteLine("Leap Connected");
		// Only the circle gesture is enabled here.
		controller.EnableGesture(Gesture.GestureType.TYPECIRCLE);
	}

	public override void OnDisconnect(Controller controller) {
		SafeWriteLine("Leap Disconnected");
	}

	public override void OnExit(Controller controller) {
		SafeWriteLine("Exited");
	}
	
	public override void OnFrame(Controller controller) {

		lock (pointableList) {

			bool isGrabbed = false;

			Frame curFrame = controller.Frame ();

			// The no-fingers event also fires when pointables are visible but no id has been
			// reported yet.
			if (!curFrame.Pointables.Empty && pointableList.Count > 0) {

				int currentFingerId = pointableList[0];
				Pointable mainPointable = FindById(curFrame.Pointables, currentFingerId);

				// When the followed pointable has left the frame, the leftmost pointable's id moves
				// to the front. That pointable is followed from now on, and older ids stay behind
				// it.
				if(mainPointable == null){
					pointableList.Remove(curFrame.Pointables.Leftmost.Id);
					pointableList.Insert(0, curFrame.Pointables.Leftmost.Id);
					mainPointable = curFrame.Pointables.Leftmost;
				}

				if(mainPointable != null && mainPointable.IsValid) {

					if (leapPointableEventHandler != null) {
						LeapPointableEvent leapPointableEvent = new LeapPointableEvent(curFrame, 
						                                                               curFrame.Pointables, mainPointable);
						leapPointableEventHandler.Invoke(this, leapPointableEvent);
					}


					if(curFrame.Pointables.Count >= 2) {
						Pointable grabPointable1 = null;
						Pointable grabPointable2 = null;
						// During a grab the same two ids are kept. Otherwise the main pointable is
						// paired with the other pointable whose tip is nearest to its own,
						// excluding the main pointable itself.
						if(grabbed){
							grabPointable1 = FindById(curFrame.Pointables, grabPointableId1);
							grabPointable2 = FindById(curFrame.Pointables, grabPointableId2);
						} else {
							grabPointable1 = mainPointable;
							grabPointable2 = curFrame.Pointables.FirstByGeneratedValue (
								delegate(Pointable pointable) { return mainPointable.TipPosition.DistanceTo (pointable.TipPosition); },
								delegate(float a, float b) { return a.CompareTo(b); },
								delegate(Pointable pointable) { return pointable.Id != mainPointable.Id; }
							);
						}
						// Either id can be missing from this frame. That skips the grab logic and
						// leads to the Cancelled event below.
						if(grabPointable1 != null && grabPointable2 != null) {
							float distance = grabPointable1.TipPosition.DistanceTo(grabPointable2.TipPosition);
							// Example with minGrap 20, maxGrap 40, minCrush 10 and maxUnhand 60: a
							// distance of 30 raises Grabbed then StillGrabbed, 50 raises
							// StillGrabbed, 70 raises Dropped and 5 raises Cancelled.
							if(grabbed) {
								if(distance >= maxUnhandDistance) {
									if(leapGrapEventHandler != null) {
										LeapGrabEvent grabEvent = new LeapGrabEvent(curFrame, curFrame.Pointables, GrabState.Dropped, grabPointable1, grabPointable2);
										leapGrapEventHandler.Invoke(this, grabEvent);
									}
									grabbed = false;
								} else {
									if(distance <= minCrushDistance) {
										if(leapGrapEventHandler != null) {
											LeapGrabEvent grabEvent = new LeapGrabEvent(curFrame, curFrame.Pointables, GrabState.Cancelled, grabPointable1, grabPointable2);
											leapGrapEventHandler.Invoke(this, grabEvent);
										}
										grabbed = false;
									} else {
										isGrabbed = true;
									}
								}
							} else {
								if(distance >= minGrapDistance && distance <= maxGrapDistance) {
									if(leapGrapEventHandler != null) {
										LeapGrabEvent grabEvent = new LeapGrabEvent(curFrame, curFrame.Pointables, GrabState.Grabbed, grabPointable1, grabPointable2);
										leapGrapEventHandler.Invoke(this, grabEvent);
									}
									grabbed = true;
									isGrabbed = true;
									grabPointableId1 = grabPointable1.Id;
									grabPointableId2 = grabPointable2.Id;
								}
							}
							// isGrabbed marks a grab that is still held at the end of this frame,
							// so the frame that starts a grab raises both Grabbed and
							// StillGrabbed.
							if(isGrabbed && leapGrapEventHandler != null) {
								LeapGrabEvent grabEvent = new LeapGrabEvent(curFrame, curFrame.Pointables, GrabState.StillGrabbed, grabPointable1, grabPointable2);
								leapGrapEventHandler.Invoke(this, grabEvent);
							}
						}
					}
				}
			} else {
				if(noFingersFoundEventHandler != null) {
					NoFingersFoundEvent noFingerEvent = new NoFingersFoundEvent();
					noFingersFoundEventHandler.Invoke(this, noFingerEvent);
				}
			}

			// Ends a grab that this frame could not confirm, because there were fewer than two
			// pointables, an invalid main pointable, a missing grab finger or no fingers at all.
			// Dropped and Cancelled above have already cleared grabbed, so no second event is
			// sent.
			if (grabbed && !isGrabbed) {
				grabbed = false;
				if(leapGrapEventHandler != null) {
					LeapGrabEvent grabEvent = new LeapGrabEvent(curFrame, curFrame.Pointables, GrabState.Cancelled, null, null);
					leapGrapEventHandler.Invoke(this, grabEvent);
				}
			}

			if(!curFrame.Gestures().Empty) {
				GestureList gestureList = curFrame.Gestures();
				for (int i = 0; i < gestureList.Count; i++) {
					Gesture gesture = gestureList[i];
					switch(gesture.Type) {
					case Gesture.GestureType.TYPECIRCLE:
						CircleGesture circleGesture = new CircleGesture(gesture);
						string clockwiseness;
						bool clockwise;
						// The circle counts as clockwise when the finger points within 90 degrees
						// (PI/2 radians) of the circle's normal.
						if (circleGesture.Pointable.Direction.AngleTo(circleGesture.Normal) <= Math.PI/2) {
							clockwiseness = "clockwise";
							clockwise = true;
						} else {
							clockwise = false;
							clockwiseness = "counterclockwise";
						}
						
						// Calculate angle swept since last frame
						float sweptAngle = 0;
						// A starting circle has no earlier update to compare with, so its swept
						// angle stays 0.
						if (circleGesture.State != Gesture.GestureState.STATESTART) {
							CircleGesture previousUpdate = new CircleGesture(controller.Frame(1).Gesture(circleGesture.Id));
							// Progress counts turns, so 1.25 now against 1.0 in the previous frame
							// gives 90 degrees. The value is only logged.
							sweptAngle = (circleGesture.Progress - previousUpdate.Progress) * 360;
						}
						
						SafeWriteLine("Circle id: " + circleGesture.Id + ", "
						              + circleGesture.State + ", progress: " + circleGesture.Progress
						              + ", radius: " + circleGesture.Radius + ", angle: " + sweptAngle +  ", " + clockwiseness);
						
						if(circleEventHandler != null) {
							circleEventHandler.Invoke(this, new CircleGestureEvent(curFrame, circleGesture, clockwise));
						}
						
						break;

					case Gesture.GestureType.TYPEKEYTAP:
						KeyTapGesture keyTapGesture = new KeyTapGesture(gesture);
						SafeWriteLine("Tap id: " + keyTapGesture.Id 
						              + ", " + keyTapGesture.State
						              + ", position: " + keyTapGesture.Position
						              + ", direction: " + keyTapGesture.Direction);
						if(keyTapEventHandler != null) {
							KeyTapGestureEvent keyTapGestureEvent = new KeyTapGestureEvent(curFrame, keyTapGesture);
							keyTapEventHandler.Invoke(this, keyTapGestureEvent);
						}
						break;

					case Gesture.GestureType.TYPESCREENTAP:
						ScreenTapGesture screenTapGesture = new ScreenTapGesture(gesture);
						SafeWriteLine("Tap id: " + screenTapGesture.Id 
						              + ", " + screenTapGesture.State
						              + ", position: " + screenTapGesture.Position
						              + ", direction: " + screenTapGesture.Direction);
						if(screenTapEventHandler != null) {
							ScreenTapGestureEvent screenTapGestureEvent = new ScreenTapGestureEvent(curFrame, screenTapGesture);
							screenTapEventHandler.Invoke(this, screenTapGestureEvent);
						}
						break;
						
					case Gesture.GestureType.TYPESWIPE:
						SwipeGesture swipeGesture = new SwipeGesture(gesture);
						SafeWriteLine("Swipe id: " + swipeGesture.Id
						              + ", " + swipeGesture.State
						              + ", position: " + swipeGesture.Position
						              + ", direction: " + swipeGesture.Direction
						              + ", speed: " + swipeGesture.Speed);
						if(swipeEventHandler != null) {
							SwipeGestureEvent swipeGestureEvent = new SwipeGestureEvent(curFrame, swipeGesture);
							swipeEventHandler.Invoke(this, swipeGestureEvent);
						}
						break;
					default:
						SafeWriteLine("Unknown gesture type.");
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Searches the list by id in order and returns null when the id is not in this frame.
	/// </summary>
	private Pointable FindById(PointableList pointables, int id) {
		foreach (Pointable pointable in pointables) {
			if(pointable.Id == id) return pointable;
		}
		return null;
	}

	private void OnPointableFound(Pointable p) {
		lock (pointableList) {
			// Each id is added only once, which keeps the list free of duplicates.
			if(!pointableList.Contains(p.Id)){
				pointableList.Add(p.Id);
			}
		}
	}

	private void OnPointableLost(int lostID) {
		lock (pointableList) {
			pointableList.Remove(lostID);
		}
	}

}
