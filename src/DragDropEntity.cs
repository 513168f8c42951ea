/*
 * Tracks whether a unit is held and announces grab, drop and cancel through events. Moving goes
 * through the SphericalPosition component on the same object, cached in Awake.
 */
using System;
using UnityEngine;

public class DragDropEntity : MonoBehaviour
{
	public event Action EventGrabbed;
	public event Action EventDropped;
	public event Action EventGrabCancelled;
	public bool IsGrabbed { get; private set; }
	public SphericalPosition SphericalPosition { get; private set; }

	void Awake()
	{
		this.SphericalPosition = GetComponent<SphericalPosition>();
	}

	void Update()
	{
	}

	public void MoveTo(Vector3 position)
	{
		SphericalPosition.SetPosition(position);
	}

	public void Grab()
	{
		// Each call must follow the matching state. Grabbing twice throws, and so does dropping or
		// cancelling when nothing is held; in those cases no event fires.
		if (IsGrabbed)
			throw new Exception(name + " is already grabbed");

		IsGrabbed = true;
		// Events with no subscribers are null, so each one is checked before it is raised.
		if (EventGrabbed != null)
			EventGrabbed();
	}

	public void Drop()
	{
		if (!IsGrabbed)
			throw new Exception(name + " isn't grabbed and can't be dropped");

		IsGrabbed = false;
		if (EventDropped != null)
			EventDropped();
	}

	public void CancelGrab()
	{
		if (!IsGrabbed)
			throw new Exception(name + " isn't grabbed and can't be cancelled");

		IsGrabbed = false;
		if (EventGrabCancelled != null)
			EventGrabCancelled();
	}
}
