/*
 * Drives one asteroid that orbits the planet until the player grabs and drops it, after which it
 * falls straight toward the planet and damages what it touches. Update either orbits it through
 * SphericalPosition or moves it along the direction fixed at the drop. Drag events switch its
 * visuals, layer and sound. The main model's trigger starts a delayed removal through Game when it
 * reaches the planet. The damage model's trigger is active from the first grab and kills zombies
 * or destroys graveyards through Game.
 */
using System.Collections;
using UnityEngine;

public class Asteroid : MonoBehaviour {

	[SerializeField]
	private float speed;

	[SerializeField]
	private float fallingSpeed;

	[SerializeField]
	private float destroyDelay = 1f;

	[SerializeField]
	private Transform flames;
	
	[SerializeField]
	private GameObject mainModel;

	[SerializeField]
	private GameObject damageModel;

	private Game game;
	private Planet planet;

	private SphericalPosition sphericalPosition;
	private DragDropEntity dragDropEntity;
	private Quaternion flamesDefaultRotation;

	private bool falling;
	private Vector3 directionTowardsPlanet;
	private TriggerContainer mainTriggerContainer;
	private TriggerContainer damageTriggerContainer;
	private bool beingDestroyed;
	private bool destroyedGraveyard;

	private void Awake() {
		game = Game.Instance;
		planet = game.Planet;
		
		sphericalPosition = GetComponent<SphericalPosition>();
		dragDropEntity = GetComponent<DragDropEntity>();

		// The flames' rotation is captured here so a cancelled grab can restore it. The damage
		// model starts hidden so the asteroid harms nothing before it is grabbed.
		flamesDefaultRotation = flames.rotation;
		damageModel.SetActive(false);

		mainTriggerContainer = mainModel.GetComponent<TriggerContainer>();
		damageTriggerContainer = damageModel.GetComponent<TriggerContainer>();
	}

	/// <summary>
	/// Subscribes to the components fetched in Awake, which Unity runs before OnEnable; OnDisable
	/// removes the same handlers.
	/// </summary>
	private void OnEnable() {
		dragDropEntity.EventGrabbed += DragDropEntityOnEventGrabbed;
		dragDropEntity.EventDropped += DragDropEntityOnEventDropped;
		dragDropEntity.EventGrabCancelled += DragDropEntityOnEventGrabCancelled;
		mainTriggerContainer.EventTriggerEnter += MainTriggerEnter;
		damageTriggerContainer.EventTriggerEnter += DamageTriggerEnter;
	}

	private void OnDisable() {
		dragDropEntity.EventGrabbed -= DragDropEntityOnEventGrabbed;
		dragDropEntity.EventDropped -= DragDropEntityOnEventDropped;
		dragDropEntity.EventGrabCancelled -= DragDropEntityOnEventGrabCancelled;
		mainTriggerContainer.EventTriggerEnter -= MainTriggerEnter;
		damageTriggerContainer.EventTriggerEnter -= DamageTriggerEnter;
	}

	private void Update() {
		if (game.IsPaused) {
			return;
		}

		if (dragDropEntity.IsGrabbed) {
			return;
		}

		// Falling moves in a straight line at fallingSpeed units per second. Orbiting passes speed
		// times deltaTime to MoveInDirection, which treats it as degrees of arc.
		if (falling) {
			transform.position += directionTowardsPlanet * fallingSpeed * Time.deltaTime;
		}
		else {
			sphericalPosition.MoveInDirection(speed * Time.deltaTime);
		}
	}

	private void DragDropEntityOnEventGrabbed() {
		flames.localRotation = Quaternion.identity;
		damageModel.SetActive(true);
		game.Sfx.PlayAsteroidGrabbed();
	}

	private void DragDropEntityOnEventDropped() {
		falling = true;
		var newLayer = gameObject.layer + 1;
		// The fall direction is computed once here, so the asteroid keeps this straight path
		// afterward.
		directionTowardsPlanet = (planet.transform.position - transform.position).normalized;
		gameObject.layer = newLayer;
		foreach (Transform child in GetComponentInChildren<Transform>()) {
			child.gameObject.layer = newLayer;
		}

		game.Sfx.PlayAsteroidDropped();
	}

	private void DragDropEntityOnEventGrabCancelled()
	{
		flames.localRotation = flamesDefaultRotation;
		damageModel.SetActive(false);
		game.Sfx.PlayAsteroidCancelled();
	}

	private void MainTriggerEnter(TriggerContainer triggerContainer, Collider other) {
		if (other.GetComponent<Planet>() != null) {
			StartCoroutine(DestroyAfterDelay(destroyDelay));
		}
	}

	private IEnumerator DestroyAfterDelay(float delay) {
		beingDestroyed = true;
		// The missed sound plays only when this asteroid destroyed no graveyard; killing zombies
		// alone still counts as a miss.
		if (!destroyedGraveyard) {
			game.Sfx.PlayAsteroidMissed();
		}
		yield return new WaitForSeconds(delay);
		game.DestroyAsteroid(this);
	}

	private void DamageTriggerEnter(TriggerContainer triggerContainer, Collider other) {
		// Targets are looked up on the collider's parent, so a collider with no parent is ignored.
		// A zombie hit returns before the graveyard check.
		Transform root = other.transform.parent;

		if (root == null)
			return;

		Zombie zombie = root.GetComponent<Zombie>();
		if (zombie != null)
		{
			game.KillZombie(zombie);
			game.Sfx.PlayZombieSquishedByAsteroid();
			return;
		}
		
		Graveyard graveyard = root.GetComponent<Graveyard>();
		if (graveyard != null)
		{
			game.DestroyGraveyard(graveyard);
			destroyedGraveyard = true;
		}
	}
}
