/*
 * Spawns zombies in repeating waves. During each countdown an indicator sinks toward the graveyard
 * as time runs out. When the countdown ends, the graveyard plays a wave sound and asks Game to
 * spawn a fixed number of zombies, spaced by a delay, and then starts the next countdown. All
 * timing values are copied from Game.Settings once in Awake.
 */
using System.Collections;
using UnityEngine;

public class Graveyard : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	private GameObject destroyEffectPrefab;

	[SerializeField]
	private Transform spawnTimeIndicator;

	[SerializeField]
	private float spawnTimeIndicatorHeightPerSecond = 0.5f;

	#endregion

	#region Own Fields

	private Game game;
	private float delayBetweenZombieWaves;
	private int zombiesPerWave;
	private float delayBetweenZombies;
	private float spawnTimeIndicatorStartHeight;

	#endregion
	#region Init

	public float FirstStartSpawningDelay { get; set; }

	void Awake()
	{
		this.game = Game.Instance;
		this.spawnTimeIndicatorStartHeight = spawnTimeIndicator.transform.localPosition.y;
		this.delayBetweenZombieWaves = game.Settings.DelayBetweenZombieWaves;
		this.zombiesPerWave = game.Settings.ZombiesPerWave;
		this.delayBetweenZombies = game.Settings.DelayBetweenZombies;
	}

	void Start()
	{
		// FirstStartSpawningDelay must be set before Start runs, because only the first countdown
		// uses it.
		this.StartSpawning(FirstStartSpawningDelay);
	}

	#endregion
	#region Spawning

	void StartSpawning(float delay)
	{
		StartCoroutine(this.StartSpawningCoroutine(delay));
	}

	IEnumerator StartSpawningCoroutine(float delay)
	{
		float spawnCountdown = delay;
		while (spawnCountdown >= 0)
		{
			spawnCountdown -= Time.deltaTime;
			this.SetSpawnTimeIndicator(spawnCountdown);
			yield return null;
		}
		// Passing exactly 0 hides the indicator once the countdown has ended.
		this.SetSpawnTimeIndicator(0);

		game.Sfx.PlayNewZombieWave();
		for (int i = 0; i < zombiesPerWave; i++)
		{
			if (i != 0)
				yield return new WaitForSeconds(delayBetweenZombies);
			this.SpawnZombie();
		}

		// Each wave starts a fresh coroutine instead of looping, so waves keep coming until the
		// object is destroyed.
		this.StartCoroutine(StartSpawningCoroutine(delayBetweenZombieWaves));
	}

	void SetSpawnTimeIndicator(float countdown)
	{
		this.spawnTimeIndicator.gameObject.SetActive(countdown != 0);
		if (countdown <= 0)
			return;

		// Example: with a start height of 1, 0.5 per second and 4 s left, the indicator sits 3
		// units along the graveyard's up axis.
		spawnTimeIndicator.transform.position =
			this.transform.position +
			this.transform.up *
			(this.spawnTimeIndicatorStartHeight + countdown * spawnTimeIndicatorHeightPerSecond);
	}

	#endregion
	#region Spawning

	void Update()
	{

	}

	#endregion

	void SpawnZombie()
	{
		game.SpawnZombie(this);
	}

	public void DestroyGraveyard()
	{
		// Destroy takes effect at the end of the frame, so the transform can still be read here to
		// place the effect.
		Destroy(this.gameObject);
		Instantiate(this.destroyEffectPrefab, this.transform.position, this.transform.rotation);
	}
}
