/*
 * Drives a villager's wandering and fleeing. The villager repeatedly heads toward its village with
 * a random angle offset and a random speed. Every zombieCheckDelay seconds it looks for the
 * nearest zombie within panicDistance; if it finds one, it turns directly away at panic speed and
 * shrieks, no more often than once per shriekDelay. Game, Planet and SphericalPosition are fetched
 * in Start.
 */
using UnityEngine;

public class Villager : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	private float directionChangeMinDelay;
	[SerializeField]
	private float directionChangeMaxDelay;

	[SerializeField]
	private float directionMinSpeed;
	[SerializeField]
	private float directionMaxSpeed;

	[SerializeField]
	private float directionMaxAngleOffset;

	[SerializeField]
	private float panicDistance;

	[SerializeField]
	private float zombieCheckDelay = 0.5f;

	[SerializeField]
	private float shriekDelay;

	#endregion

	#region Own Fields

	private Game game;
	private Planet planet;
	private SphericalPosition sphericalPosition;
	private float nextDirectionChangeCountdown;
	private float speed;
	private float panicCountdown;
	private float shriekDelayCountdown;
	private float zombieCheckCountdown;

	/// <summary>
	/// Must be assigned from outside, because SetNewDirectionAndSpeed aims at this village's
	/// position.
	/// </summary>
	public Village Village;

	private Gender gender;

	private enum Gender
	{
		Male,
		Female
	}

	#endregion

	#region Init

	void Start()
	{
		this.game = Game.Instance;
		this.planet = game.Planet;
		this.sphericalPosition = GetComponent<SphericalPosition>();
		this.gender = Random.Range(0f, 1f) < 0.5f ? Gender.Male : Gender.Female;
		// A random first offset staggers the checks, so villagers do not all scan on the same
		// frame.
		this.zombieCheckCountdown = Random.Range(0, zombieCheckDelay);
	}

	#endregion

	void Update()
	{
		if (game.IsPaused)
			return;

		if (shriekDelayCountdown > 0)
			shriekDelayCountdown -= Time.deltaTime;

		zombieCheckCountdown -= Time.deltaTime;
		if (zombieCheckCountdown <= 0)
			this.CheckForZombieSpotting();

		if (InPanic)
		{
			panicCountdown -= Time.deltaTime;
			// If the panic countdown ran out during this frame, a new heading toward the village
			// is picked before moving.
			if (!InPanic)
			{
				this.SetNewDirectionAndSpeed();
				sphericalPosition.MoveInDirection(speed * Time.deltaTime);
			}
			else
			{
				sphericalPosition.MoveInDirection(speed * Time.deltaTime);
			}
		}
		else
		{
			nextDirectionChangeCountdown -= Time.deltaTime;
			if (nextDirectionChangeCountdown <= 0)
				this.SetNewDirectionAndSpeed();

			sphericalPosition.MoveInDirection(speed * Time.deltaTime);
		}
	}

	private void CheckForZombieSpotting()
	{
		// Adding instead of resetting keeps the cadence even when a frame overshoots: -0.1 plus
		// 0.5 gives 0.4.
		this.zombieCheckCountdown += this.zombieCheckDelay;

		var minZombie = this.FindNearestZombieInPanicRange();
		if (minZombie == null)
			return;

		this.sphericalPosition.SetDirectionTowards(minZombie.transform.position);
		// Aiming at the zombie and then adding 180 degrees points the villager straight away from
		// it. The flee heading is renewed at every check while the zombie stays in range.
		this.sphericalPosition.DirectionAngleGrad += 180;

		this.speed = game.Settings.VillagerPanicSpeed;
		// Panic lasts until just past the next check, which renews it while the zombie stays in
		// range.
		this.panicCountdown = this.zombieCheckDelay + Time.deltaTime;

		if (shriekDelayCountdown <= 0)
		{
			game.Sfx.PlayHumanSpotsZombie();
			shriekDelayCountdown = this.shriekDelay;
		}
	}

	private Zombie FindNearestZombieInPanicRange()
	{
		// The value predicate drops zombies beyond panicDistance, so null means no zombie is close
		// enough.
		return LINQExtensions.FirstByGeneratedValue<Zombie, float>(
			game.Zombies,
			DistanceToZombie,
			(a, b) => a.CompareTo(b),
			null,
			distance => distance <= this.panicDistance);
	}

	private float DistanceToZombie(Zombie zombie)
	{
		return MathHelper.DistanceOnSphere(
			this.planet.Center,
			this.planet.Radius,
			this.transform.position,
			zombie.transform.position);
	}

	private bool InPanic
	{
		get
		{
			return this.panicCountdown > 0;
		}
	}

	private void SetNewDirectionAndSpeed()
	{
		this.sphericalPosition.SetDirectionTowards(Village.transform.position);
		// Example: with an offset limit of 30, the heading lands anywhere from 30 degrees left to
		// 30 degrees right of the village.
		this.sphericalPosition.DirectionAngleGrad += Random.Range(-directionMaxAngleOffset, directionMaxAngleOffset);

		this.speed = Random.Range(directionMinSpeed, directionMaxSpeed);
		this.nextDirectionChangeCountdown = Random.Range(directionChangeMinDelay, directionChangeMaxDelay);
	}

	public void PlayPushedSound()
	{
		switch (gender)
		{
			case Gender.Male:
				game.Sfx.PlayVillagerPushedMale();
				break;
			case Gender.Female:
				game.Sfx.PlayVillagerPushedFemale();
				break;
		}
	}
}
