/*
 * Drives the globe's yaw and the camera's field of view from the arrow keys and from swipe and
 * screen-tap events of its own LeapListener. The event handlers only record the latest gesture.
 * Update acts on that gesture once, clears it, and eases the globe toward the target angle every
 * frame.
 */
using UnityEngine;
using Leap;

public class EarthControl : MonoBehaviour {

	protected Controller leap;
	public GameObject earth;
	private Vector3 position;
	public Transform earthTransform;
	public float rotationY;
	private LeapListener listener;
	/// <summary>
	/// Holds the last gesture reported by the listener. invalidateState clears it so that each
	/// gesture acts only once.
	/// </summary>
	private Gesture.GestureState currentState;
	private Gesture currentGesture;
	public Camera mainCamera;
	/// <summary>
	/// Used as the Slerp fraction in doTransform. A swipe replaces it with the swipe's speed, and
	/// Unity's Slerp clamps it to the range 0 to 1.
	/// </summary>
	private float rotationYSpeed = 0.2f;
	[SerializeField]
	private float rotationFactor = 6f;
	private Vector direction = new Vector();

	private float zoomInMax = 15f;
	private float zoomOutMax = 45f;
	private float zoomStep = 5f;

	void Start () {
		leap = new Controller();
		listener = new LeapListener();
		leap.AddListener(listener);
		leap.EnableGesture(Gesture.GestureType.TYPESWIPE);
		leap.EnableGesture(Gesture.GestureType.TYPESCREENTAP);

		listener.swipeEventHandler += new LeapSwipeGestureEventHandler(receiveSwipeEvent);
		listener.screenTapEventHandler += new LeapScreenTapGestureEventHandler(receiveScreenTabEvent);

		rotationY = earthTransform.rotation.eulerAngles.y;
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			Debug.Log("reset");
			mainCamera.fieldOfView = 32f;
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			leap.RemoveListener (listener);
			Application.Quit();
		}

		if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			rotationY += rotationFactor;
		}
		if (Input.GetKeyDown (KeyCode.RightArrow)) {
			rotationY -= rotationFactor;
		}

		doTransform (rotationY);

		if (leap.IsConnected) {

			// currentState is tested first. After invalidateState sets it to STATEINVALID, the
			// null currentGesture is never dereferenced.
			if(currentState == Gesture.GestureState.STATESTART && currentGesture.GetType() == typeof(SwipeGesture)) {
				rotationY = rotationY + rotationFactor;
				doTransform(rotationY);
				invalidateState();
			} else if (currentState == Gesture.GestureState.STATESTOP && currentGesture.GetType () == typeof(ScreenTapGesture)) {
				Debug.Log("ScreenTAB");
				doZoom(0);
				invalidateState();
			}
		}
	}

	void doZoom (byte zoomDirection) {

		switch (zoomDirection) {
			// The bound is tested before the step is applied. From the reset value of 32, repeated
			// taps give 27, 22, 17 and then 12.
			case 0: if(mainCamera.fieldOfView > zoomInMax) { mainCamera.fieldOfView = mainCamera.fieldOfView - zoomStep; } break;
			case 1: if(mainCamera.fieldOfView < zoomOutMax) { mainCamera.fieldOfView = mainCamera.fieldOfView + zoomStep; } break;
		}
	}

	void doTransform(float rotationY) {
		// Each call moves the globe part of the way from its current yaw to the target. At 0.2, a
		// target of 6 starting from 0 gives 1.2, then about 2.16, so the motion eases out over
		// several frames.
		Quaternion q1 = Quaternion.Euler(new Vector3(0.0f, this.earthTransform.rotation.eulerAngles.y, 0.0f));
		Quaternion q2 = Quaternion.Euler(new Vector3(0.0f, rotationY, 0.0f));

		earthTransform.rotation = Quaternion.Slerp(q1, q2, rotationYSpeed);
	}

	public void receiveSwipeEvent(object sender, SwipeGestureEvent le) {
		direction = le.swipeGesture.Direction;
		rotationYSpeed = le.swipeGesture.Speed;
		currentState = le.swipeGesture.State;
		currentGesture = le.swipeGesture;
	}

	public void receiveScreenTabEvent(object sender, ScreenTapGestureEvent le) {
		direction = le.screenTapGesture.Direction;
		currentState = le.screenTapGesture.State;
		currentGesture = le.screenTapGesture;
	}

	void invalidateState() {
		currentGesture = null;
		currentState = Gesture.GestureState.STATEINVALID;
	}

	void controlHand() {

	}

	void OnApplicationQuit() {
		if (leap != null)
			leap.RemoveListener (listener);
	}

	void OnDestroy() {
		OnApplicationQuit();
	}

}
