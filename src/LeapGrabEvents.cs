using System;

/// <summary>
/// Possible hand grab states
/// </summary>
public enum GrabState { Grabbed, StillGrabbed, Dropped, Cancelled };

/// <summary>
/// Delegate declaration for a leap pointable event
/// </summary>
public delegate void LeapPointableEventHandler(object sender, LeapPointableEvent leapEvent);

/// <summary>
/// Delegate declaration for a leap circle gesture event
/// </summary>
public delegate void LeapCircleGestureEventHandler(object sender, CircleGestureEvent circleEvent);

/// <summary>
/// Delegate declaration for a leap key tap gesture event
/// </summary>
public delegate void LeapKeyTapGestureEventHandler(object sender, KeyTapGestureEvent keyTapEvent);

/// <summary>
/// Delegate declaration for a leap screen tap gesture event
/// </summary>
public delegate void LeapScreenTapGestureEventHandler(object sender, ScreenTapGestureEvent screenTapEvent);

/// <summary>
/// Delegate declaration for a leap swipe gesture event
/// </summary>
public delegate void LeapSwipeGestureEventHandler(object sender, SwipeGestureEvent swipeEvent);

/// <summary>
/// Delegate declaration for a leap empty hands event
/// </summary>
public delegate void NoFingersFoundEventHandler(object sender, NoFingersFoundEvent leapEvent);

/// <summary>
/// Delegate declaration for a leap grab event
/// </summary>
public delegate void LeapGrapEventHandler(object sender, LeapGrabEvent leapGrapEvent);
