/*
 * Moves listener events onto Unity's main thread. Start attaches to the shared listener from
 * LeapInputWrapper, and every callback only enqueues its event under a lock. Update then drains
 * the queue each frame and re-raises each event, in arrival order, through the matching public
 * event. OnDestroy detaches the same handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeapEventThreadQueue : MonoBehaviour {

	private LeapListener leapListener;
	/// <summary>
	/// Shared between the listener callbacks and Update, and every access holds its lock.
	/// </summary>
	private Queue<EventArgs> eventQueue;

	public event LeapScreenTapGestureEventHandler screenTapEventHandler;
	public event LeapSwipeGestureEventHandler swipeEventHandler;
	public event LeapKeyTapGestureEventHandler keyTapEventHandler;
	public event LeapCircleGestureEventHandler circleEventHandler;
	public event LeapPointableEventHandler leapPointableEventHandler;
	public event NoFingersFoundEventHandler noFingersFoundEventHandler;
	public event LeapGrapEventHandler leapGrapEventHandler;

	void Start () {
		// The queue must exist before the handlers are attached, because a callback may fire as
		// soon as it is subscribed.
		eventQueue = new Queue<EventArgs> ();

		leapListener = LeapInputWrapper.listener;
		leapListener.leapPointableEventHandler += new LeapPointableEventHandler (OnLeapPointable);
		leapListener.leapGrapEventHandler += new LeapGrapEventHandler (OnLeapGrab);
		leapListener.noFingersFoundEventHandler += new NoFingersFoundEventHandler (OnNoFingersFound);
		leapListener.screenTapEventHandler += new LeapScreenTapGestureEventHandler (OnScreenTapGesture);
		leapListener.swipeEventHandler += new LeapSwipeGestureEventHandler (OnSwipeGestureEvent);
		leapListener.keyTapEventHandler += new LeapKeyTapGestureEventHandler (OnKeyTapGestureEvent);
		leapListener.circleEventHandler += new LeapCircleGestureEventHandler (OnCircleGestureEvent);
	}

	void OnDestroy() {
		// Removing a newly built delegate works because delegate equality compares the target and
		// the method, not the instance.
		leapListener.leapPointableEventHandler -= new LeapPointableEventHandler (OnLeapPointable);
		leapListener.leapGrapEventHandler -= new LeapGrapEventHandler (OnLeapGrab);
		leapListener.noFingersFoundEventHandler -= new NoFingersFoundEventHandler (OnNoFingersFound);
		leapListener.screenTapEventHandler -= new LeapScreenTapGestureEventHandler (OnScreenTapGesture);
		leapListener.swipeEventHandler -= new LeapSwipeGestureEventHandler (OnSwipeGestureEvent);
		leapListener.keyTapEventHandler -= new LeapKeyTapGestureEventHandler (OnKeyTapGestureEvent);
		leapListener.circleEventHandler -= new LeapCircleGestureEventHandler (OnCircleGestureEvent);
	}

	void Update () {
		// Handlers run while the lock is held, so a listener callback that tries to enqueue waits
		// until this frame's dispatch ends.
		lock (eventQueue) {
			// Each event class derives directly from EventArgs, so the order of these type tests
			// does not change which branch matches.
			foreach(var leapEvent in eventQueue){
				if (leapEvent is LeapPointableEvent) {
					if (leapPointableEventHandler != null)
						leapPointableEventHandler (this, (LeapPointableEvent)leapEvent);
				} else if (leapEvent is LeapGrabEvent) {
					if (leapGrapEventHandler != null)
						leapGrapEventHandler (this, (LeapGrabEvent)leapEvent);
				} else if (leapEvent is NoFingersFoundEvent) {
					if(noFingersFoundEventHandler != null)
						noFingersFoundEventHandler(this, (NoFingersFoundEvent)leapEvent);
				} else if (leapEvent is ScreenTapGestureEvent) {
					if (screenTapEventHandler != null)
						screenTapEventHandler (this, (ScreenTapGestureEvent)leapEvent);
				} else if (leapEvent is SwipeGestureEvent){
					if(swipeEventHandler != null)
						swipeEventHandler(this, (SwipeGestureEvent)leapEvent);
				} else if (leapEvent is CircleGestureEvent){
					if(circleEventHandler != null)
						circleEventHandler(this, (CircleGestureEvent)leapEvent);
				} else if (leapEvent is KeyTapGestureEvent) {
					if(keyTapEventHandler != null)
					   keyTapEventHandler(this, (KeyTapGestureEvent)leapEvent);
				} 
			}
			// Clearing after the loop drops everything that was dispatched, including events that
			// no branch matched or that had no subscriber.
			eventQueue.Clear ();
		}
	}

	private void OnLeapPointable(object sender, LeapPointableEvent leapEvent){
		AddEventToQueue (leapEvent);
	}

	private void OnLeapGrab(object sender, LeapGrabEvent leapEvent){
		AddEventToQueue (leapEvent);
	}
	
	private void OnNoFingersFound(object sender, NoFingersFoundEvent leapEvent){
		AddEventToQueue (leapEvent);
	}
	
	private void OnScreenTapGesture(object sender, ScreenTapGestureEvent leapEvent){
		AddEventToQueue (leapEvent);
	}
	
	private void OnSwipeGestureEvent(object sender, SwipeGestureEvent leapEvent){
		AddEventToQueue (leapEvent);
	}

	private void OnCircleGestureEvent(object sender, CircleGestureEvent leapEvent){
		AddEventToQueue (leapEvent);
	}

	private void OnKeyTapGestureEvent(object sender, KeyTapGestureEvent leapEvent){
		AddEventToQueue (leapEvent);
	}

	/// <summary>
	/// All the typed callbacks above lead here, so the queue holds a mix of event types under one
	/// lock.
	/// </summary>
	private void AddEventToQueue(EventArgs leapEvent){
		lock (eventQueue) {
			eventQueue.Enqueue(leapEvent);		
		}
	}
}
