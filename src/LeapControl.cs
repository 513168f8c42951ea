/*
 * Turns hand-tracking events into planet defence actions. Pointable events move a finger indicator
 * whose trigger contacts rotate the planet by drag, start lightning on touching the atmosphere,
 * zap zombies while lightning lasts, and push zombies or villagers after it ends. Grab events
 * drive a separate collider that catches a drag-and-drop entity and then moves, drops or cancels
 * it. Large, fast circle gestures pause or resume the game depending on direction. One countdown
 * value ties lightning and push timing together, and whether an entity is held gates the finger's
 * other interactions.
 */
using System;
using Leap;
using UnityEngine;

public class LeapControl : MonoBehaviour {

	[SerializeField] private GameObject mainFingerIndicatorPrefab;
	[SerializeField] private GameObject grabColliderPrefab;
	[SerializeField] private GameObject lightningPrefab;
	/// <summary>
	/// Circles in this direction pause; the opposite direction resumes.
	/// </summary>
	[SerializeField] private bool pauseCircleClockwise = true;
	/// <summary>
	/// Leap circle progress counts turns, so 1.8 requires almost two full loops.
	/// </summary>
	[SerializeField] private float pauseCircleProgressNeeded = 1.8f;
	[SerializeField] private float resumeCircleProgressNeeded = 1.8f;
	/// <summary>
	/// Circles smaller than this radius or lasting longer than circleGestureMaxTime are ignored
	/// entirely.
	/// </summary>
	[SerializeField] private float circleMinRadius = 20f;
	[SerializeField] private float circleGestureMaxTime = 1f;
	[SerializeField] private float planetMovementSoundMinimalDistance = 20f;
	[SerializeField] private float lightningTime = 0.5f;
	[SerializeField] private float lightningTimePushCooldown = 0.5f;
	[SerializeField] private bool pushZombies = false;
	[SerializeField] private bool pushVillagers = false;
	[SerializeField] private float pushMinStrength = 40f;
	[SerializeField] private float pushMaxStrength = 100f;
	/// <summary>
	/// A push is skipped while the entity's current push strength is above this value.
	/// </summary>
	[SerializeField] private float pushOnlyIfCurrentStrengthBelow = 30f;
	/// <summary>
	/// Scales finger speed into push strength before clamping; at zero every push uses
	/// pushMinStrength.
	/// </summary>
	[SerializeField] private float pushMagnitudeMultiplier;
	
	private Game game;
	private Planet planet;

	private LeapEventThreadQueue leapEventSource;
	private LeapFingerPointer mainFingerIndicator;
	private GameObject grabCollider;
	private TriggerContainer mainFingerTrigger;
	private TriggerContainer grabTrigger;

	/// <summary>
	/// Last finger contact on the planet; each stay event rotates the planet from this point toward
	/// the new one.
	/// </summary>
	private Vector3 planetLastTouchedAt;
	private DragDropEntity grabbedDragDropEntity;
	private int circleGestureMinId;
	private Vector3 currentMainFingerVelocity;

	/// <summary>
	/// Counts down by frame time: above zero the lightning is live, and down to minus
	/// lightningTimePushCooldown pushes stay blocked.
	/// </summary>
	private float _lightningActiveTime;
	/// <summary>
	/// Drag distance accumulated since the last planet-movement sound.
	/// </summary>
	private float currentPlanetMovementSoundDistance;
	
	private GameObject lightning;

	void Awake() {
		game = Game.Instance;
		planet = game.Planet;
		// The indicator stays hidden until the first pointable event.
		mainFingerIndicator = ((GameObject)Instantiate(mainFingerIndicatorPrefab, Vector3.zero, Quaternion.identity)).GetComponent<LeapFingerPointer>();
		mainFingerIndicator.transform.parent = transform;
		mainFingerIndicator.gameObject.SetActive(false);
		mainFingerIndicator.Lightning.SetActive(false);
		
		grabCollider = (GameObject)Instantiate(grabColliderPrefab, Vector3.zero, Quaternion.identity);
		grabCollider.transform.parent = transform;
		grabCollider.SetActive(false);
		
		lightning = (GameObject)Instantiate(lightningPrefab, Vector3.zero, Quaternion.identity);
		lightning.transform.parent = transform;
		lightning.SetActive(false);
		// The bolt targets the finger indicator, so it stretches toward wherever the finger goes.
		lightning.GetComponent<LightningBolt>().target = mainFingerIndicator.transform;
		
		mainFingerTrigger = mainFingerIndicator.GetComponent<TriggerContainer>();
		grabTrigger = grabCollider.GetComponent<TriggerContainer>();
		
		// Starting at exactly minus the cooldown makes IsPushCooldown false, so pushes work before
		// any lightning.
		_lightningActiveTime = -lightningTimePushCooldown;
	}
	
	void Start () {
		leapEventSource = (LeapEventThreadQueue)FindObjectOfType(typeof(LeapEventThreadQueue));
		leapEventSource.leapPointableEventHandler += OnLeapPointable;
		leapEventSource.leapGrapEventHandler += OnLeapGrab;
		leapEventSource.noFingersFoundEventHandler += OnNoFingersFound;
		leapEventSource.screenTapEventHandler += OnScreenTapGesture;
		leapEventSource.swipeEventHandler += OnSwipeGestureEvent;
		leapEventSource.circleEventHandler += OnCircleGestureEvent;
		
		mainFingerTrigger.EventTriggerEnter += MainFingerTriggerEnter;
		mainFingerTrigger.EventTriggerStay += MainFingerTriggerStay;
		grabTrigger.EventTriggerEnter += GrabTriggerEnter;
	}

	void OnDestroy()
	{
		if (leapEventSource != null)
		{
			leapEventSource.leapPointableEventHandler -= OnLeapPointable;
			leapEventSource.leapGrapEventHandler -= OnLeapGrab;
			leapEventSource.noFingersFoundEventHandler -= OnNoFingersFound;
			leapEventSource.screenTapEventHandler -= OnScreenTapGesture;
			leapEventSource.swipeEventHandler -= OnSwipeGestureEvent;
			leapEventSource.circleEventHandler -= OnCircleGestureEvent;
			
			mainFingerTrigger.EventTriggerEnter -= MainFingerTriggerEnter;
			mainFingerTrigger.EventTriggerStay -= MainFingerTriggerStay;
		}
	}
	
	/// <summary>
	/// The setter runs every frame and keeps visuals and sound in sync; with lightningTime 0.5 and
	/// cooldown 0.5, the bolt shows for 0.5 s and pushes resume 1 s after the atmosphere touch.
	/// </summary>
	void Update() {
		LightningActiveTime -= Time.deltaTime;
	}

	void OnLeapPointable(object sender, LeapPointableEvent leapEvent) {
		game.ShowCursor = false;
		mainFingerIndicator.gameObject.SetActive(true);
		mainFingerIndicator.transform.position = leapEvent.position;
		// Stored for pushes, which read it in the trigger-stay handler.
		currentMainFingerVelocity = leapEvent.velocity;
	}
	
	void OnLeapGrab(object sender, LeapGrabEvent leapEvent) {
		switch (leapEvent.state) {
		case GrabState.Grabbed:
			grabCollider.SetActive(true);
			break;
		case GrabState.StillGrabbed:
			// Until an entity is caught the collider follows the hand; afterwards the entity
			// follows and the collider is off.
			if (grabbedDragDropEntity) {
				grabbedDragDropEntity.MoveTo(leapEvent.centerPosition);
			} else {
				grabCollider.transform.position = leapEvent.centerPosition;
			}
			break;
		case GrabState.Dropped:
			grabCollider.SetActive(false);
			if (grabbedDragDropEntity != null) {
				grabbedDragDropEntity.Drop();
				grabbedDragDropEntity = null;
			}
			break;
		case GrabState.Cancelled:
			grabCollider.SetActive(false);
			if (grabbedDragDropEntity != null) {
				grabbedDragDropEntity.CancelGrab();
				grabbedDragDropEntity = null;
			}
			break;
		}
	}
	
	void OnNoFingersFound(object sender, NoFingersFoundEvent leapEvent) {
		mainFingerIndicator.gameObject.SetActive(false);
	}
	
	void OnScreenTapGesture(object sender, ScreenTapGestureEvent leapEvent) {
	}
	
	void OnSwipeGestureEvent(object sender, SwipeGestureEvent leapEvent) {
	}

	void OnCircleGestureEvent(object sender, CircleGestureEvent leapEvent) {
		CircleGesture circleGesture = leapEvent.circleGesture;
		if (circleGesture.Radius < circleMinRadius) {
			return;
		}
		if (circleGesture.DurationSeconds > circleGestureMaxTime) {
			return;
		}
		
		// valid gesture
		if (!circleGesture.IsValid) {
			return;
		}
		
		// True when the gesture direction matches pauseCircleClockwise, so the opposite direction
		// means resume.
		bool pauseClockwise = (leapEvent.clockwise && pauseCircleClockwise) || (!leapEvent.clockwise && !pauseCircleClockwise);
		
		float progress = circleGesture.Progress;
		
		if (pauseClockwise) {
			if (progress >= pauseCircleProgressNeeded) {
				game.SetPause(true);
				circleGestureMinId = circleGesture.Id;
			}
		} else {
			if (progress >= resumeCircleProgressNeeded) {
				game.SetPause(false);
				circleGestureMinId = circleGesture.Id;
			}
		}
	}

	void MainFingerTriggerEnter(TriggerContainer triggerContainer, Collider other) {
		// While an entity is held, finger contacts do nothing.
		if (grabbedDragDropEntity) {
			return;
		}
		if (other.tag == "Atmosphere") {
			TouchedAtmosphereAt(triggerContainer.transform.position);
			return;
		}

		// Game colliders sit on child objects, so components are looked up on the parent.
		Transform parent = other.transform.parent;
		if (parent != null) {
			// Zombies die only while lightning is live; otherwise the contact falls through to the
			// planet check.
			if (IsLightningActive) {
				Zombie zombie = parent.GetComponent<Zombie>();
				if (zombie != null) {
					game.KillZombie(zombie);
					game.Sfx.PlayZombieBurnedByZap();
					return;
				}
			}
			
			Planet planet = parent.GetComponent<Planet>();
			if (planet != null) {
				// Starts a drag: stay events measure rotation from here, and the sound distance
				// restarts.
				planetLastTouchedAt = triggerContainer.transform.position;
				currentPlanetMovementSoundDistance = 0;
				
				game.Sfx.PlayPlanetTouched();
			}
		}
	}

	private void TouchedAtmosphereAt(Vector3 position) {
		lightning.transform.position = position;
		LightningActiveTime = lightningTime;
	}
	
	void MainFingerTriggerStay(TriggerContainer triggerContainer, Collider other) {
		if (grabbedDragDropEntity) {
			return;
		}
		if (other.tag == "Atmosphere") {
			return;
		}
		
		Transform parent = other.transform.parent;
		if (parent != null) {
			// Pushing is only allowed once the lightning and its cooldown are over.
			if (!IsPushCooldown) {
				bool pushCanBeAppliedToZombie = parent.GetComponent<Zombie>() != null;
				bool pushCanBeAppliedToVillager = parent.GetComponent<Villager>() != null;
				if (pushCanBeAppliedToZombie && pushZombies || pushCanBeAppliedToVillager && pushVillagers) 
				{
					PushableEntity pushable = parent.GetComponent<PushableEntity>();
					if (pushable != null) {
						Vector3 velocity = currentMainFingerVelocity;
						float pushStrength = Mathf.Clamp(velocity.magnitude * pushMagnitudeMultiplier, pushMinStrength, pushMaxStrength);
						// A new push never overrides a strong push already in progress or one
						// stronger than itself.
						if (pushable.PushStrength > pushOnlyIfCurrentStrengthBelow || pushable.PushStrength > pushStrength) {
							return;
						}
						pushable.PushXZ(velocity.normalized, pushStrength);
						if (pushCanBeAppliedToZombie) {
							game.Sfx.PlayZombiePushed();
						} else {
							// Reached only for villagers, since zombies take the branch above.
							parent.GetComponent<Villager>().PlayPushedSound();
						}	
						return;
					}
				}
			}
			
			// Rotation and distance use the cached game planet, not touchedPlanet.
			Planet touchedPlanet = parent.GetComponent<Planet>();
			if (touchedPlanet != null) {
				Vector3 newTouchedAt = triggerContainer.transform.position;
			
				Vector3 lastTouchOffsetFromPlanetCenter = planetLastTouchedAt - planet.Center;
				Vector3 currentTouchOffsetFromPlanetCenter = newTouchedAt - planet.Center;
			
				Quaternion rot = Quaternion.FromToRotation(lastTouchOffsetFromPlanetCenter, currentTouchOffsetFromPlanetCenter);
				// The rotation is applied twice, so the planet turns double the angle swept by the
				// finger: a 5° sweep around the center turns it 10°.
				planet.transform.rotation = rot * (rot * planet.transform.rotation);
				
				// move sound
				float distanceMoved = MathHelper.DistanceOnSphere(planet.Center, planet.Radius, planetLastTouchedAt, newTouchedAt); 
				currentPlanetMovementSoundDistance += distanceMoved;
				// With the default 20 and steps of 8, the sound plays on the third step and the
				// counter resets to zero, dropping the 4 left over.
				if (currentPlanetMovementSoundDistance >= planetMovementSoundMinimalDistance) {
					currentPlanetMovementSoundDistance = 0;
					game.Sfx.PlayPlanetMoved();
				}
				
				// Updated last, because the distance above needs the previous point.
				planetLastTouchedAt = newTouchedAt;
			}
		}
	}
	
	/// <summary>
	/// Any write switches the bolt, the indicator's lightning and the lightning sound on or off
	/// together.
	/// </summary>
	private float LightningActiveTime {
		get {
			return _lightningActiveTime;
		}
		set {
			_lightningActiveTime = value;
			bool active = _lightningActiveTime > 0f;
			lightning.SetActive(active);
			mainFingerIndicator.Lightning.SetActive(active);
			game.Sfx.PlayLightning = active;
		}
	}
	
	private bool IsLightningActive {
		get {
			return LightningActiveTime > 0f;
		}
	}
	
	private bool IsPushCooldown {
		get {
			return LightningActiveTime > -lightningTimePushCooldown;
		}
	}

	void GrabTriggerEnter(TriggerContainer triggerContainer, Collider other) {
		if (grabbedDragDropEntity != null) {
			return;
		}

		Transform parent = other.transform.parent;
		if (parent != null) {
			DragDropEntity dragDropEntity = parent.GetComponent<DragDropEntity>();
			if (dragDropEntity != null) {
				dragDropEntity.Grab();
				grabbedDragDropEntity = dragDropEntity;
				// Disabling the collider once an entity is caught stops further catches until the
				// next grab.
				grabCollider.SetActive(false);
			}
		}
	}
}
