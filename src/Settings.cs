/*
 * Holds scene-wide tuning for planet, villages, graveyards, zombie waves and asteroids, reached
 * through a static Instance that survives scene loads. The first instance switches music and sound
 * effects on; the M and S keys toggle them, and each change goes through a refresh method that
 * mutes or unmutes the main camera's AudioSource.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public float PlanetScaling = 1f;
	public float AtmosphereLocalScaling = 1.25f;
	
	public int VillageCount = 2;
	public int VillagersPerVillageCount = 4;
	public float VillageFromVillageDistanceMinimum = 10f;
	public float GraveyardFromVillageDistanceMinimum = 20f;
	public float GraveyardFromGraveyardDistanceMinimum = 10f;
	public float DistanceMinimumReduceStep = 0.1f;

	public float GraveyardCount = 1f;
	public float GraveyardFirstWaveDelay = 5f;
	public float GraveyardFirstWaveDelayAdditionalOffset = 5f;
	public float DelayBetweenZombieWaves = 15f;
	public int ZombiesPerWave = 10;
	public float DelayBetweenZombies = 0.5f;
	public float RandomZombieDistanceFromGraveyardMin;
	public float RandomZombieDistanceFromGraveyardMax = 1f;
	
	public float VillagerPanicSpeed = 3f;
	public float ZombieSpeed = 5f;
	public int ZombieLimit = 150;
	
	public float AsteroidDistanceOverPlanet = 10f;
	public float FirstAsteroidSpawnTime = 5f;
	public int AsteroidCount = 4;
	public float AsteroidRespawnTime = 5f;
	
	public float SpawnIntervalZombies = 5f;
	
	public float VillagerMinAngleDistanceFromVillage = 0.1f;
	public float VillagerMaxAngleDistanceFromVillage = 0.2f;
	public float SphericalMovementMaximalInterval = 0.1f;
	
	private static Settings instance;
	public static Settings Instance {
		get { return instance; }
	}
	
	/// <summary>
	/// A later duplicate reapplies the surviving instance's music state to the new scene's main
	/// camera and then destroys itself, so only the first Settings object stays alive.
	/// </summary>
	void Awake() {
		if (instance != null && instance != this) {
			RefreshMusicActivation();
			RefreshSfxActivation();
			Destroy(gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad(gameObject);
			Music = true;
			Sfx = true;
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.M)) {
			Music = !Music;
		}
		if (Input.GetKeyDown(KeyCode.S)) {
			Sfx = !Sfx;
		}
	}
	
	private bool music;
	protected bool Music {
		get { return music; }
		// Setting the flag immediately refreshes the audio state, so the Awake and M-key paths
		// both take effect at once.
		set {
			music = value;
			RefreshMusicActivation();
		}
	}
	
	private bool sfx;
	public bool Sfx {
		get { return sfx; }
		set {
			sfx = value;
			RefreshSfxActivation();
		}
	}

	#region Music
	private void RefreshSfxActivation() {
	}
	private void RefreshMusicActivation() {
		// Mute is the inverse of the flag, so Music false mutes the camera; this needs a main
		// camera that carries an AudioSource.
		Camera.main.GetComponent<AudioSource>().mute = !Instance.Music;
	}
	#endregion
}
