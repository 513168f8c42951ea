/*
 * Runs a round on a spawned planet. Awake sets the static Instance and creates the Planet first,
 * because spawned objects read both in their own Awake. StartNewRound then clears old objects,
 * places villages with their villagers and graveyards, schedules asteroid spawns and unpauses. The
 * four public lists are the live record of the round; the spawn, infection, kill and destroy
 * methods keep them in step with the scene, then check for a win (no graveyards and no zombies) or
 * a loss (no villagers). Pause works through Time.timeScale, and GameOver freezes both the pause
 * state and the cursor setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Game : MonoBehaviour {

	public static Game Instance { get; private set; }

	public bool IsPaused { get; private set; }
	public bool GameOver { get; private set; }
	public Planet Planet { get; private set; }
	public Settings Settings { get; private set; }
	public UIManager UIManager { get; private set; }
	public SfxManager Sfx { get; private set; }

	public List<Zombie> Zombies = new List<Zombie>();
	public List<Villager> Villagers = new List<Villager>();
	public List<Graveyard> Graveyards = new List<Graveyard>();
	public List<Village> Villages = new List<Village>();

	private void Awake() {
		if (LeapUnityBridge.m_Created == false) {
			if (leapPrefab != null) {
				Instantiate(leapPrefab, Vector3.zero, Quaternion.identity);
			}
		}

		Time.timeScale = 1;  // fixes pause after losing a game

		// Instance must be set before the planet or any spawned object is instantiated, since
		// Asteroid and SphericalPosition read Game.Instance.Planet in their Awake.
		Instance = this;
		this.Settings = global::Settings.Instance;
		
		Sfx = SfxManager.FindInstance();
		prefabContainer = gameObject.transform.GetComponentInChildren<PrefabContainer>();
		
		if (prefabContainer == null) {
			throw new Exception("Game::Start() - Missing PrefabContainer script in Game gameobject!");
		}

		this.UIManager = (UIManager) FindObjectOfType(typeof(UIManager));

		// The planet must exist before StartNewRound, because every spawn is parented to it and
		// positioned against its center and radius.
		var planetObject = (GameObject)Instantiate(prefabContainer.PlanetPrefab);
		planetObject.transform.position = Vector3.zero;
		this.Planet = planetObject.GetComponent<Planet>();
		this.Planet.Scaling = this.Settings.PlanetScaling;
		this.Planet.AtmosphereScaling = this.Settings.AtmosphereLocalScaling;
		
		Camera camera = Camera.mainCamera;
		camera.transform.LookAt(planetObject.transform);

		Zombies = new List<Zombie>();
		Villagers = new List<Villager>();
		Graveyards = new List<Graveyard>();
		Villages = new List<Village>();

		StartNewRound();

		ShowCursor = true;
	}

	public void StartNewRound() {
		Reset();

		SpawnVillages();
		SpawnGraveyards();
		SpawnAsteroids();

		SetPause(false);
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so these objects still exist while the lists
	/// are cleared below.
	/// </summary>
	public void Reset() {
		foreach (var zombie in Zombies) {
			Destroy(zombie.gameObject);
		}
		foreach (var villager in Villagers) {
			Destroy(villager.gameObject);
		}
		foreach (var graveyard in Graveyards) {
			Destroy(graveyard.gameObject);
		}
		foreach (var village in Villages) {
			Destroy(village.gameObject);
		}

		Zombies.Clear();
		Villagers.Clear();
		Graveyards.Clear();
		Villages.Clear();
	}
	
	private void SpawnVillages() {
		for (var i = 0; i < this.Settings.VillageCount; i++) {
			var newVillageGameObject = (GameObject) Instantiate(prefabContainer.VillagePrefab);
			newVillageGameObject.transform.parent = Planet.transform;
			var sphericalPosition = newVillageGameObject.GetComponent<SphericalPosition>();
			// Villages pass 0 as the graveyard minimum, which a distance can never fall below, so
			// only spacing from earlier villages matters.
			PositionRandomlyWithMinimalDistance(sphericalPosition, 0, this.Settings.VillageFromVillageDistanceMinimum);
			var newVillage = newVillageGameObject.GetComponent<Village>();
			Villages.Add(newVillage);

			// villagers
			for (var j = 0; j < this.Settings.VillagersPerVillageCount; j++) {
				var newVillagerGameObject = (GameObject)Instantiate(prefabContainer.VillagerPrefab);
				newVillagerGameObject.transform.parent = Planet.transform;
				var newVillager = newVillagerGameObject.GetComponent<Villager>();
				newVillager.Village = newVillage;
				var villagerSphericalPosition = newVillager.GetComponent<SphericalPosition>();

				// Each villager starts on its village, turns to a random heading and walks a
				// random arc away. It then turns 180 degrees so it faces back toward the village.
				villagerSphericalPosition.SetTransform(sphericalPosition);
				villagerSphericalPosition.DirectionAngleGrad = UnityEngine.Random.Range(0, 360);
				villagerSphericalPosition.MoveInDirection(UnityEngine.Random.Range(
					this.Settings.VillagerMinAngleDistanceFromVillage,
					this.Settings.VillagerMaxAngleDistanceFromVillage));
				villagerSphericalPosition.DirectionAngleGrad += 180;
				Villagers.Add(newVillager);
			}
		}
	}

	private void SpawnGraveyards() {
		for (var i = 0; i < this.Settings.GraveyardCount; i++) {
			var newGraveyardGameObject = (GameObject)Instantiate(prefabContainer.GraveyardPrefab);
			newGraveyardGameObject.transform.parent = Planet.transform;
			var sphericalPosition = newGraveyardGameObject.GetComponent<SphericalPosition>();
			var graveyard = newGraveyardGameObject.GetComponent<Graveyard>();

			// Start delays are staggered by index: with a first delay of 10 and an offset of 5,
			// graveyards 0, 1 and 2 start at 10, 15 and 20 seconds.
			graveyard.FirstStartSpawningDelay = this.Settings.GraveyardFirstWaveDelay + (i * this.Settings.GraveyardFirstWaveDelayAdditionalOffset);
			
			PositionRandomlyWithMinimalDistance(sphericalPosition, this.Settings.GraveyardFromGraveyardDistanceMinimum, this.Settings.GraveyardFromVillageDistanceMinimum);
			Graveyards.Add(graveyard);
			
			CreateMarker(newGraveyardGameObject, this.indicatorGraveyardColor);
		}
	}

	[SerializeField]
	private Color indicatorGraveyardColor = new Color(0.7f, 0, 0);
	[SerializeField]
	private Color indicatorZombieColor = new Color(1, 0.4f, 0);

	private void CreateMarker(GameObject targetObject, Color color) {
		var newIndicatorGameObject = (GameObject) Instantiate(prefabContainer.MarkerPrefab);
		var indicator = newIndicatorGameObject.GetComponent<Marker>();
		indicator.Initialize(targetObject.transform, color);
	}

	/// <summary>
	/// Picks random angles until the spot clears both minimum distances. Each failed check lowers
	/// the failing minimum by DistanceMinimumReduceStep, so a crowded planet accepts closer spots;
	/// for example, a village minimum of 30 with a step of 5 that fails twice ends at 20.
	/// </summary>
	private void PositionRandomlyWithMinimalDistance(SphericalPosition objectToBePositioned, float minDistanceGraveyard, float minDistanceVillage) {
				
		while (true) {
			var polarGrad = UnityEngine.Random.Range(0f, 360f);
			var elevationGrad = UnityEngine.Random.Range(0f, 180f);

			objectToBePositioned.SetPosition(Planet.Radius, polarGrad, elevationGrad);
			Vector3 position = objectToBePositioned.transform.position;

			if (!CheckMinimalDistance(position, Villages, minDistanceVillage)) {
				minDistanceVillage -= this.Settings.DistanceMinimumReduceStep;
				continue;
			}
			if (!CheckMinimalDistance(position, Graveyards, minDistanceGraveyard)) {
				minDistanceGraveyard -= this.Settings.DistanceMinimumReduceStep;
				continue;
			}

			break;
		}
	}

	/// <summary>
	/// Returns false at the first object closer than minimalDistance along the planet's surface; an
	/// empty list returns true.
	/// </summary>
	public bool CheckMinimalDistance<T>(Vector3 myPosition, List<T> objects, float minimalDistance) where T : MonoBehaviour
	{
		foreach (var myBehaviour in objects) {
			var distance = MathHelper.DistanceOnSphere(Planet.Center, Planet.Radius, myBehaviour.transform.position, myPosition);

			if (distance < minimalDistance) {
				return false;
			}
		}
		return true;
	}
	
	public void SpawnZombie(Graveyard graveyard) {
		if (graveyard == null) {
			return;
		}

		// A ZombieLimit of 0 or less means no cap; otherwise no zombie is spawned once the count
		// reaches the limit.
		if (this.Settings.ZombieLimit > 0 && Zombies.Count >= this.Settings.ZombieLimit) {
			return;
		}

		var newZombieGameObject = (GameObject) Instantiate(prefabContainer.ZombiePrefab);
		newZombieGameObject.transform.parent = Planet.transform;
		var sphericalPosition = newZombieGameObject.GetComponent<SphericalPosition>();
		// The zombie copies the graveyard's position, rotation and heading, then moves a random
		// arc in a random direction away from it.
		sphericalPosition.SetTransform(graveyard.GetComponent<SphericalPosition>());
		Zombies.Add(newZombieGameObject.GetComponent<Zombie>());

		var minRandomZombieDistanceFromGraveyard = Settings.RandomZombieDistanceFromGraveyardMin;
		var maxRandomZombieDistanceFromGraveyard = Settings.RandomZombieDistanceFromGraveyardMax;
		var randomDistance = UnityEngine.Random.Range(minRandomZombieDistanceFromGraveyard, maxRandomZombieDistanceFromGraveyard);
		var randomDirection = UnityEngine.Random.Range(0f, 360f);
		sphericalPosition.DirectionAngleGrad = randomDirection;
		sphericalPosition.MoveInDirection(randomDistance);
		
		CreateMarker(newZombieGameObject, indicatorZombieColor);
	}

	private void SpawnAsteroids() {
		for (var i = 0; i < this.Settings.AsteroidCount; i++) {
			// Asteroid i appears after FirstAsteroidSpawnTime plus i respawn intervals, so with 5
			// and 20 three asteroids appear at 5, 25 and 45 seconds. DestroyAsteroid then
			// schedules one replacement for each removed asteroid.
			var waitTime = this.Settings.FirstAsteroidSpawnTime + i * this.Settings.AsteroidRespawnTime;
			StartCoroutine(SpawnAsteroidAfterTime(waitTime));
		}
	}

	/// <summary>
	/// Unity keeps calling Update while timeScale is 0, so Escape can also unpause.
	/// </summary>
	private void Update () {
		this.UIManager.HUD.UpdateCountVillagers(this.Villagers.Count);
		this.UIManager.HUD.UpdateCountZombies(this.Zombies.Count);
		this.UIManager.HUD.UpdateCountGraveyards(this.Graveyards.Count);

		if (Input.GetKeyDown(KeyCode.Escape)) {
			SetPause(!IsPaused);
		}
	}

	private IEnumerator SpawnAsteroidAfterTime(float delay) {
		yield return new WaitForSeconds(delay);
		SpawnAsteroid();
	}

	private void SpawnAsteroid() {
		var newAsteroidGameObject = (GameObject) Instantiate(prefabContainer.AsteroidPrefab);
		newAsteroidGameObject.transform.parent = Planet.transform;

		float polarGrad = UnityEngine.Random.Range(0f, 360f);
		float elevationGrad = UnityEngine.Random.Range(0f, 180f);
		float randomDirection = UnityEngine.Random.Range(0f, 360f);

		var sphericalPosition = newAsteroidGameObject.GetComponent<SphericalPosition>();
		sphericalPosition.SetPosition(Planet.Radius + this.Settings.AsteroidDistanceOverPlanet, polarGrad, elevationGrad);
		sphericalPosition.DirectionAngleGrad = randomDirection;

		Sfx.PlayAsteroidAppears();
	}

	[SerializeField]
	private GameObject leapPrefab;

	private PrefabContainer prefabContainer;

	#region Infecting villagers

	public void InfectVillager(Villager villager) {
		Sfx.PlayZombieInfectsHuman();

		var spherical = villager.GetComponent<SphericalPosition>();
		var lastPosition = villager.transform.position;
		// Zeroing the villager's heading turns it back to its base frame before the rotation is
		// read, which matches the new zombie, whose heading starts at 0.
		spherical.DirectionAngleGrad = 0f;
		var lastRotation = villager.transform.rotation;

		// Deactivating first stops the villager for the rest of this frame, since Destroy only
		// takes effect at frame end.
		villager.gameObject.SetActive(false);
		Villagers.Remove(villager);
		Destroy(villager.gameObject);

		// The villager is removed even when the zombie limit blocks a replacement zombie.
		if (this.Settings.ZombieLimit == 0 || Zombies.Count < this.Settings.ZombieLimit)  {
			var newZombieGameObject = (GameObject)Instantiate(prefabContainer.ZombiePrefab);
			newZombieGameObject.transform.parent = Planet.transform;
			var newZombie = newZombieGameObject.GetComponent<Zombie>();
			var zombieSpherical = newZombieGameObject.GetComponent<SphericalPosition>();
			newZombie.transform.position = lastPosition;
			newZombie.transform.rotation = lastRotation;
			zombieSpherical.DirectionAngleGrad = spherical.DirectionAngleGrad;
			Zombies.Add(newZombie);
		}

		CheckLoseCondition();
	}

	#endregion

	#region Checking object existence

	public void KillZombie(Zombie zombie) {
		Zombies.Remove(zombie);
		zombie.Kill();
		CheckWinCondition();
	}

	public void DestroyGraveyard(Graveyard graveyard) {
		Sfx.PlayGraveyardDestroyed();

		Graveyards.Remove(graveyard);
		graveyard.DestroyGraveyard();
		CheckWinCondition();
	}

	public void CheckWinCondition() {
		if (GameOver) {
			return;
		}

		if (Graveyards.Count > 0 || Zombies.Count > 0) {
			// No win yet
			return;
		}

		// SetPause must run before GameOver is set, because SetPause returns at once after that.
		// Restoring timeScale 1 here lets the WaitForSeconds in the result coroutine finish.
		SetPause(false);

		GameOver = true;

		StartCoroutine(WinGame());
	}

	public void CheckLoseCondition() {
		if (GameOver) {
			return;
		}

		if (Villagers.Count > 0) {
			// No lose yet
			return;
		}

		SetPause(false);

		GameOver = true;

		StartCoroutine(LostGame());
	}

	#endregion

	#region Game results

	[SerializeField]
	private float winGameDelay = 2f;

	public IEnumerator WinGame() {
		yield return new WaitForSeconds(winGameDelay);
		this.UIManager.ShowWinMenu();
	}

	[SerializeField]
	private float lostGameDelay = 2f;

	private IEnumerator LostGame() {
		yield return new WaitForSeconds(lostGameDelay);
		this.UIManager.ShowLostMenu();
	}

	#endregion

	/// <summary>
	/// Does nothing after game over or when the state is unchanged, so repeated calls play no
	/// sound.
	/// </summary>
	public void SetPause(bool pause) {
		if (GameOver) {
			return;
		}

		if (IsPaused == pause) {
			return;
		}

		if (pause) {
			Sfx.PlayPause();
			Time.timeScale = 0;
		}
		else {
			Time.timeScale = 1;
			Sfx.PlayResume();
		}

		this.UIManager.SetPause(pause);

		IsPaused = pause;

		UpdateCursorStatus();
    }

	public void DestroyAsteroid(Asteroid asteroid) {
		Destroy(asteroid.gameObject);
		// Each removed asteroid schedules exactly one replacement after AsteroidRespawnTime, which
		// keeps the asteroid count steady.
		StartCoroutine(SpawnAsteroidAfterTime(this.Settings.AsteroidRespawnTime));
	}
	
	private bool _showCursor;

	public bool ShowCursor {
		get { return _showCursor; }
		// Ignored after game over, so the cursor stays as it was when the round ended.
		set {
			if (GameOver) {
				return;
			}
			_showCursor = value;
			UpdateCursorStatus();
		}
	}

	private void UpdateCursorStatus() {
		// The cursor shows whenever ShowCursor is set or the game is paused.
		Screen.showCursor = ShowCursor || IsPaused;
	}
}
