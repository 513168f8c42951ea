using System;

/// <summary>
/// Possible hand grab states
/// </summary>
public enum GrabState { Grabbed, StillGrabbed, Dropped, Cancelled };
