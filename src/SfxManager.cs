/*
 * Plays the game's sound effects at the main camera's position unless a position is given, with
 * each Play method choosing a clip and a volume. Most volumes are volGlobalModifier alone or
 * multiplied by a per-sound factor; for example, 0.1 times 0.5 gives 0.05 for an appearing
 * asteroid. The win, lose and pushed sounds use their own factors unscaled. Clip arrays play one
 * random member. A looping lightning source is created in Awake and is unmuted only while
 * PlayLightning is set and effects are not muted.
 */
using System;
using System.Linq;
using UnityEngine;


public class SfxManager : MonoBehaviour {

	[SerializeField]
	private float volGlobalModifier = 0.1f;
	[SerializeField]
	private float volPlanetTouched = 1f;
	[SerializeField]
	private float volGameWin = 1f;
	[SerializeField]
	private float volGameOver = 1f;
	[SerializeField]
	private float volAsteroidAppears = 0.5f;
	[SerializeField]
	private float volPushed = 1f;
	
	[SerializeField]
	private AudioClip gameOver;
	[SerializeField]
	private AudioClip gameWin;
	[SerializeField]
	private AudioClip newZombieWave;
	[SerializeField]
	private AudioClip planetMoved;
	[SerializeField]
	private AudioClip graveyardDestroyed;
	[SerializeField]
	private AudioClip asteroidMissed;
	[SerializeField]
	private AudioClip planetTouched;
	[SerializeField]
	private AudioClip asteroidAppears;
	[SerializeField]
	private AudioClip asteroidGrabbed;
	[SerializeField]
	private AudioClip asteroidDropped;
	[SerializeField]
	private AudioClip asteroidCancelled;
	[SerializeField]
	private AudioClip electricityReady;
	[SerializeField]
	private AudioClip electricityAttack;
	[SerializeField]
	private AudioClip[] zombieSquishedByAsteroid;
	[SerializeField]
	private AudioClip[] zombieBurnedByZap;
	[SerializeField]
	private AudioClip zombiePushed;
	[SerializeField]
	private AudioClip villagerPushedFemale;
	[SerializeField]
	private AudioClip villagerPushedMale;
	[SerializeField]
	private AudioClip zombieInfectsHuman;
	[SerializeField]
	private AudioClip[] humanSpotsZombie;
	[SerializeField]
	private AudioClip pause;
	[SerializeField]
	private AudioClip resume;

	private AudioSource audioSourceLightning;
	
	private Settings settings;
	/// <summary>
	/// Muted only when Settings exists and its Sfx flag is off; with no Settings instance, sounds
	/// play.
	/// </summary>
	public bool Muted {
		get {
			return settings != null && !settings.Sfx;
		}
	}

	private void Awake() {
		audioSourceLightning = CreateAudioSource("Lightning", electricityReady);
		settings = Settings.Instance;
	}

	/// <summary>
	/// Reapplies the mute state each frame, so a change to the Sfx setting reaches the looping
	/// source without touching PlayLightning.
	/// </summary>
	private void Update() {
		audioSourceLightning.mute = !playLightning || Muted;
	}

	private bool playLightning;
	public bool PlayLightning {
		get {
			return playLightning;
		}
		set {
			playLightning = value;
			audioSourceLightning.mute = !playLightning || Muted;
		}
	}

	public void PlayGameOver() {
		PlaySound(gameOver, volGameOver);
	}
	
	public void PlayGameWin() {
		PlaySound(gameWin, volGameWin);
	}
	
	public void PlayNewZombieWave() {
		PlaySound(newZombieWave, volGlobalModifier);
	}
	
	public void PlayPlanetMoved() {
		PlaySound(planetMoved, volGlobalModifier);
	}

	public void PlayGraveyardDestroyed() {
		PlaySound(graveyardDestroyed, volGlobalModifier);
	}

	public void PlayAsteroidMissed() {
		PlaySound(asteroidMissed, volGlobalModifier);
	}

	public void PlayPlanetTouched() {
		PlaySound(planetTouched, volGlobalModifier * volPlanetTouched);
	}

	public void PlayAsteroidAppears() {
		PlaySound(asteroidAppears, volGlobalModifier * volAsteroidAppears);
	}

	public void PlayAsteroidGrabbed() {
		PlaySound(asteroidGrabbed, volGlobalModifier);
	}

	public void PlayAsteroidDropped() {
		PlaySound(asteroidDropped, volGlobalModifier);
	}

	public void PlayAsteroidCancelled() {
		PlaySound(asteroidCancelled, volGlobalModifier);
	}

	public void PlayElectricityAttack() {
		PlaySound(electricityAttack, volGlobalModifier);
	}

	public void PlayZombieSquishedByAsteroid() {
		PlaySound(zombieSquishedByAsteroid, volGlobalModifier);
	}

	/// <summary>
	/// A zap plays the electricity attack and then one random burn clip.
	/// </summary>
	public void PlayZombieBurnedByZap() {
		PlayElectricityAttack();
		PlaySound(zombieBurnedByZap, volGlobalModifier);
	}

	public void PlayZombiePushed() {
		PlaySound(zombiePushed, volPushed);
	}
	
	public void PlayVillagerPushedFemale() {
		PlaySound(villagerPushedFemale, volPushed);
	}
	
	public void PlayVillagerPushedMale() {
		PlaySound(villagerPushedMale, volPushed);
	}

	public void PlayZombieInfectsHuman() {
		PlaySound(zombieInfectsHuman, volGlobalModifier);
	}

	public void PlayHumanSpotsZombie() {
		PlaySound(humanSpotsZombie, volGlobalModifier);
	}

	public void PlayPause() {
		PlaySound(pause, volGlobalModifier);
	}

	public void PlayResume() {
		PlaySound(resume, volGlobalModifier);
	}

	public void PlaySound(AudioClip[] audioClips, float volume = 1f, Vector3? position = null) {
		if (audioClips == null || audioClips.Length == 0) {
			return;
		}

		// Random.Range with integer bounds excludes the upper bound, so any index from 0 to Length
		// - 1 can be picked.
		var playAudioClip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
		PlaySound(playAudioClip, volume, position);
	}

	public void PlaySound(AudioClip audioClip, float volume = 1f, Vector3? position = null) {
		// Null clips and the muted state return before the camera is looked up.
		if (audioClip == null || Muted) {
			return;
		}

		if (!position.HasValue) {
			position = Camera.main.transform.position;
		}

		audioClip.PlayAtPosition(position.Value, volume);
	}
	
	private AudioSource CreateAudioSource(string name, AudioClip clip)
	{
		var soundObject = new GameObject(name);
		soundObject.transform.parent = gameObject.transform;

		var source = soundObject.AddComponent<AudioSource>();
		// Volume is the global modifier only. With a clip, the source loops from the start while
		// muted, so unmuting lets it be heard at its current point rather than restarting.
		source.volume = volGlobalModifier;
		
		if (clip != null) {
			source.clip = clip;
			source.loop = true;
			source.mute = true;
			source.Play();
		}

		return source;
	}

	/// <summary>
	/// Returns the first SfxManager that is enabled and active in the hierarchy, or null when there
	/// is none.
	/// </summary>
	public static SfxManager FindInstance() {
		var sfxManagers = (SfxManager[]) FindSceneObjectsOfType(typeof(SfxManager));
		return sfxManagers.FirstOrDefault(sfxManager => sfxManager.enabled && sfxManager.gameObject.activeInHierarchy);
	}
}
