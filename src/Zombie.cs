/*
 * Chases villagers. A zombie locks onto the nearest villager by arc distance over the planet and
 * walks toward it at the configured speed on every unpaused frame. When it collides with a
 * villager, it asks Game to infect that villager.
 */
using UnityEngine;

public class Zombie : MonoBehaviour
{
	#region Own Fields

	private Game game;
	private Planet planet;
	private SphericalPosition sphericalPosition;
	private float speed;
	private Villager currentTarget;

	#endregion

	#region Init

	void Awake()
	{
		this.game = Game.Instance;
		this.planet = game.Planet;
		this.sphericalPosition = GetComponent<SphericalPosition>();
		this.speed = game.Settings.ZombieSpeed;
	}

	void Start()
	{
		this.TurnToNearestVillager();
	}

	#endregion

	void Update()
	{
		if (game.IsPaused)
			return;

		if (TurnToNearestVillager())
			sphericalPosition.MoveInDirection(speed * Time.deltaTime);
	}

	public bool TurnToNearestVillager()
	{
		// The target is kept until it is destroyed, because a destroyed Unity object compares
		// equal to null. Only then is a new nearest villager searched for.
		if (this.currentTarget == null)
			this.currentTarget = FindNearestVillager();

		// With no villagers left, the method returns false and Update leaves the zombie standing
		// still.
		if (this.currentTarget == null)
			return false;

		sphericalPosition.SetDirectionTowards(this.currentTarget.transform.position);
		return true;
	}

	private Villager FindNearestVillager()
	{
		return LINQExtensions.FirstByGeneratedValue<Villager, float>(
			game.Villagers,
			DistanceToVillager,
			(a, b) => a.CompareTo(b),
			null,
			null);
	}

	private float DistanceToVillager(Villager villager)
	{
		return MathHelper.DistanceOnSphere(
			this.planet.Center,
			this.planet.Radius,
			this.transform.position,
			villager.transform.position);
	}

	public void Kill()
	{
		Destroy(this.gameObject);
	}

	protected void OnCollisionEnter(Collision collision)
	{
		var villager = collision.gameObject.GetComponent<Villager>();
		// A missing component converts to false, so only collisions with villagers count.
		if (villager)
			game.InfectVillager(villager);
	}
}
