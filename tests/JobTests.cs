/*
 * One test a job: each drives the scenes as a person would at the example's prompt and checks
 * what the job promises.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each case loads a scene and then drives it with text commands through Play.Run. It checks the
/// game state, the printed lines and this frame's GUI.Drawn list.
/// </summary>
public class JobTests {
	/// <summary>
	/// Gives the point that is height units out along negative z from the origin. The marker case
	/// measures from Vector3.zero and the asteroid case checks a magnitude of 20, so Front(10) is
	/// on the surface and Front(20) is at asteroid height.
	/// </summary>
	private static Vector3 Front(float height) { return new Vector3(0, 0, -height); }

	/// <summary>
	/// Uses Zombies.Last() as the new zombie, so it relies on SpawnZombie appending. The zombie
	/// spawns at the first graveyard and is then moved to the given point.
	/// </summary>
	private static Zombie ZombieAt(Vector3 surfacePoint) {
		Play.Game.SpawnZombie(Play.Game.Graveyards[0]);
		var zombie = Play.Game.Zombies.Last();
		zombie.GetComponent<SphericalPosition>().SetPosition(surfacePoint);
		return zombie;
	}

	/// <summary>
	/// Folds the gap between the unit's heading and the bearing to the target into 0..180 degrees.
	/// For example, a bearing of 350 and a heading of 10 give Repeat(520, 360) = 160, then 160 -
	/// 180 = -20, so the result is 20.
	/// </summary>
	private static float HeadingOff(Component unit, Vector3 target) {
		var spherical = unit.GetComponent<SphericalPosition>();
		return Mathf.Abs(Mathf.Repeat(spherical.GetAngleTowards(target) - spherical.DirectionAngleGrad + 180, 360) - 180);
	}

	/// <summary>
	/// Texture draws record the texture's name, so this matches by name.
	/// </summary>
	private static bool Shown(string texture) { return GUI.Drawn.Any(d => d.content == texture); }

	[Fact]
	public void MainMenuHighlightsTheHoveredButtonAndLoadsGameWithThatPreset() {
		Play.Load("MainMenu");
		Play.Run("mouse 960 540");
		Assert.True(Shown("DifficultyMediumBtnSelectedTex"));
		Assert.False(Shown("DifficultyEasyBtnSelectedTex"));

		// A click away from every button must load nothing.
		Play.Run("click 100 100");
		Assert.DoesNotContain("level Game", Play.Printed);

		Play.Run("click 960 540");
		Assert.Contains("level Game", Play.Printed);
		// These values differ from the plain Game load (1 graveyard, 8 villagers), so the hovered
		// button's preset was applied.
		Assert.Equal(6f, Settings.Instance.GraveyardFirstWaveDelayAdditionalOffset);
		Assert.Equal(2, Play.Game.Graveyards.Count);
		Assert.Equal(12, Play.Game.Villagers.Count);
	}

	[Fact]
	public void MainMenuQuitEndsTheProgram() {
		Play.Load("MainMenu");
		Play.Run("click 960 92");
		Assert.False(Engine.Running);
	}

	[Fact]
	public void RoundStartsWithVillagesGraveyardsMarkersAndCounts() {
		Play.Load("Game");
		Play.Run("wait 0.1");
		var game = Play.Game;
		Assert.Equal(20f, game.Planet.transform.localScale.x, 3);
		Assert.True(Vector3.Angle(Camera.main.transform.forward, game.Planet.Center - Camera.main.transform.position) < 1);
		Assert.Equal(2, game.Villages.Count);
		Assert.Equal(8, game.Villagers.Count);
		Assert.Single(game.Graveyards);
		// Every villager must stand on the sphere of radius 10 around the planet's centre, to two
		// decimals.
		Assert.All(game.Villagers, v => Assert.Equal(10f, (v.transform.position - game.Planet.Center).magnitude, 2));
		Assert.True(MathHelper.DistanceOnSphere(game.Planet.Center, 10, game.Villages[0].transform.position, game.Villages[1].transform.position) >= 5);
		Assert.Single(Engine.GameObjects, o => o.activeInHierarchy && o.GetComponent<Marker>() != null);
		// The labels are checked in draw order. The first and last match the 8 villagers and 1
		// graveyard asserted above.
		Assert.Equal(new[] { "8", "0", "1" }, GUI.Drawn.Where(d => d.isLabel).Select(d => d.content));

		// The asteroid is expected about 5 s into the round, at distance 20 from the centre.
		Play.Run("wait 5");
		Assert.True(Play.Sounded("asteroidAppears"));
		var asteroid = Play.Find<Asteroid>();
		Assert.Equal(20f, (asteroid.transform.position - game.Planet.Center).magnitude, 1);
	}

	[Fact]
	public void VillagersHeadForTheirVillageAndFleeFromANearZombie() {
		Play.Load("Game");
		Play.Run("wait 0.04");
		var villager = Play.Game.Villagers[0];
		// Allows up to 46 degrees between the villager's heading and its village.
		Assert.True(HeadingOff(villager, villager.Village.transform.position) <= 46);

		Play.Game.SpawnZombie(Play.Game.Graveyards[0]);
		var zombie = Play.Game.Zombies.Last().GetComponent<SphericalPosition>();
		// Places the zombie on the villager and then 15 ahead along its heading, so it is close
		// enough to be spotted.
		zombie.SetTransform(villager.GetComponent<SphericalPosition>());
		zombie.MoveInDirection(15);
		Play.Run("wait 0.6");
		Assert.True(Play.Sounded("humanSpotsZombie"));
		// A gap over 135 degrees means the villager now heads roughly away from the zombie.
		Assert.True(HeadingOff(villager, zombie.transform.position) > 135);

		// While a zombie stays close behind, the villager keeps running at panic speed (3 degrees a
		// second, a walk is at most 2), past its next direction change.
		zombie.GetComponent<Zombie>().enabled = false;
		// The disabled zombie does not act. Each frame it is put back 15 behind the villager, so
		// the threat stays close while the villager moves.
		for (int frame = 0; frame < 123; frame++) {
			zombie.SetTransform(villager.GetComponent<SphericalPosition>());
			zombie.MoveInDirection(-15);
			var before = villager.transform.position;
			Host.Frame();
			Assert.True((villager.transform.position - before).magnitude > 0.015f, "frame " + frame);
		}
	}

	[Fact]
	public void GraveyardCountsDownThenSpawnsAWaveWithinTheZombieLimit() {
		// A limit of 3 lets the final count show that the wave is capped.
		Play.Load("Game", settings => settings.ZombieLimit = 3);
		var graveyard = Play.Game.Graveyards[0];
		var indicator = Play.Child(graveyard, "SpawnIndicator").transform;
		Play.Run("wait 1");
		float early = (indicator.position - graveyard.transform.position).magnitude;
		Play.Run("wait 1");
		// The indicator must be nearer the graveyard at 2 s than at 1 s, which shows the
		// countdown.
		Assert.True((indicator.position - graveyard.transform.position).magnitude < early);

		Play.Run("wait 3.2");
		Assert.True(Play.Sounded("newZombieWave"));
		Assert.False(indicator.gameObject.activeSelf);
		Play.Run("wait 5");
		// After the wave has had time to spawn, exactly the limit of 3 zombies exists.
		Assert.Equal(3, Play.Game.Zombies.Count);
	}

	[Fact]
	public void ZombieCatchesAVillagerAndTheLastInfectionLosesTheGame() {
		// Delays the graveyard's first wave, so the only zombie is the one spawned here.
		Play.Load("Game", settings => settings.GraveyardFirstWaveDelay = 60);
		Play.Run("wait 0.1");
		var game = Play.Game;
		var villager = game.Villagers[0];
		game.SpawnZombie(game.Graveyards[0]);
		var zombie = game.Zombies.Last().GetComponent<SphericalPosition>();
		zombie.SetTransform(villager.GetComponent<SphericalPosition>());
		zombie.MoveInDirection(20);
		Play.Run("wait 10");
		Assert.True(Play.Sounded("zombieInfectsHuman"));
		Assert.True(game.Villagers.Count < 8);
		// Each infected villager becomes a zombie. With 6 villagers left, that is 2 infections, so
		// 1 + 2 = 3 zombies.
		Assert.Equal(1 + 8 - game.Villagers.Count, game.Zombies.Count);

		// Iterates a copy because InfectVillager shrinks the list, as the count check above shows.
		foreach (var each in game.Villagers.ToList()) {
			game.InfectVillager(each);
		}
		var lostMenu = Play.Child(Play.Find<UIManager>(), "LostMenu");
		// The lost menu must appear between 1.9 and 2.1 s after the last infection.
		Play.Run("wait 1.9");
		Assert.False(lostMenu.activeSelf);
		Play.Run("wait 0.2");
		Assert.True(lostMenu.activeSelf);
		Assert.True(Play.Sounded("gameOver"));
	}

	[Fact]
	public void MouseTurnsThePlanetZapsAZombieAndDragsAnAsteroid() {
		Play.Load("Game");
		// Waits past the 5 s asteroid appearance so a DragDropEntity exists later.
		Play.Run("wait 5.1");
		var planet = Play.Game.Planet.transform;
		var before = planet.rotation;
		// A left-button drag of 140 pixels must turn the planet by more than 5 degrees.
		Play.Run("mouse 960 540", "press 0", "mouse 1100 540", "release 0");
		Assert.True(Vector3.Angle(before * Vector3.forward, planet.rotation * Vector3.forward) > 5);

		var zombie = ZombieAt(Front(10));
		// Clicks just above the zombie's surface point. The zombie must then compare equal to
		// null, which means it was destroyed.
		Play.Run("click " + Play.ScreenOf(Front(10.6f)));
		Assert.True(zombie == null);
		Assert.True(Play.Sounded("zombieBurnedByZap"));
		Assert.NotNull(GameObject.FindObjectOfType(typeof(LightningBolt)));
		Play.Run("wait 0.6");
		// The bolt must be gone within 0.6 s.
		Assert.Null(GameObject.FindObjectOfType(typeof(LightningBolt)));

		var asteroid = Play.Find<DragDropEntity>();
		asteroid.MoveTo(Front(20));
		// Presses on the asteroid and moves the mouse while holding. The asteroid must follow more
		// than 3 units away from where it was grabbed.
		Play.Run("mouse " + Play.ScreenOf(Front(20)), "press 0", "mouse 1100 700");
		Assert.True(asteroid.IsGrabbed);
		Assert.True(Play.Sounded("asteroidGrabbed"));
		Assert.True(Vector3.Distance(asteroid.transform.position, Front(20)) > 3);
		// Pressing button 1 while holding the asteroid lets go of it without dropping it.
		Play.Run("press 1");
		Assert.False(asteroid.IsGrabbed);
		Assert.True(Play.Sounded("asteroidCancelled"));

		asteroid.MoveTo(Front(20));
		Play.Run("mouse " + Play.ScreenOf(Front(20)), "press 0", "release 0");
		Assert.True(Play.Sounded("asteroidDropped"));
		// A dropped asteroid is moved to the layer after Scenes.AsteroidLayer.
		Assert.Equal(Scenes.AsteroidLayer + 1, asteroid.gameObject.layer);
	}

	[Fact]
	public void DroppedAsteroidCrushesGraveyardAndZombieThenMakesWayForANewOne() {
		Play.Load("Game", settings => settings.AsteroidCount = 1);
		Play.Run("wait 5.1");
		var game = Play.Game;
		var asteroid = Play.Find<DragDropEntity>();
		var start = asteroid.transform.position;
		Play.Run("wait 0.5");
		// In 0.5 s the asteroid drifts more than 1 unit but stays 20 from the origin.
		Assert.True(Vector3.Distance(start, asteroid.transform.position) > 1);
		Assert.Equal(20f, asteroid.transform.position.magnitude, 1);

		var graveyard = game.Graveyards[0];
		game.SpawnZombie(graveyard);
		// The graveyard sits 10 from the origin, so doubling its position puts the asteroid
		// straight above it at 20.
		asteroid.MoveTo(graveyard.transform.position * 2);
		asteroid.Grab();
		asteroid.Drop();
		Play.Run("wait 0.8");
		Assert.True(graveyard == null);
		Assert.Empty(game.Zombies);
		Assert.True(Play.Sounded("graveyardDestroyed") && Play.Sounded("zombieSquishedByAsteroid"));
		Assert.NotNull(Play.Find<ParticleSystemOneShot>());
		Play.Run("wait 1.5");
		// The asteroid and its particle effect are both gone 2.3 s after the drop.
		Assert.True(asteroid == null);
		Assert.Null(Play.Find<ParticleSystemOneShot>());
		// Clearing the printed lines ensures that the next asteroidAppears comes from a new
		// asteroid.
		Play.Printed.Clear();
		Play.Run("wait 5");
		Assert.True(Play.Sounded("asteroidAppears"));
	}

	[Fact]
	public void WinMenuComesWhenGraveyardsAndZombiesAreGoneAndRestartsOrLeaves() {
		Play.Load("Game");
		Play.Run("wait 0.1");
		// With the only graveyard destroyed and no zombies spawned yet, the round counts as won.
		Play.Game.DestroyGraveyard(Play.Game.Graveyards[0]);
		var winMenu = Play.Child(Play.Find<UIManager>(), "WinMenu");
		Play.Run("wait 1.9");
		Assert.False(winMenu.activeSelf);
		Play.Run("wait 0.2");
		Assert.True(winMenu.activeSelf);
		Assert.True(Play.Sounded("gameWin"));
		Play.Run("click 960 378");
		Assert.Contains("level Game", Play.Printed);

		Play.Game.DestroyGraveyard(Play.Game.Graveyards[0]);
		// On the win menu, a click at 100,100 leads to the main menu.
		Play.Run("wait 2.1", "click 100 100");
		Assert.Contains("level MainMenu", Play.Printed);
	}

	[Fact]
	public void LoseMenuRestartsOrQuitsToTheMainMenu() {
		Play.Load("Game");
		foreach (var villager in Play.Game.Villagers.ToList()) {
			Play.Game.InfectVillager(villager);
		}
		// On the lose menu, a click at 100,100 does not restart the round.
		Play.Run("wait 2.1", "click 100 100");
		Assert.DoesNotContain("level Game", Play.Printed);
		Play.Run("click 960 378");
		Assert.Contains("level Game", Play.Printed);

		foreach (var villager in Play.Game.Villagers.ToList()) {
			Play.Game.InfectVillager(villager);
		}
		// The button at 960,216 leaves to the main menu, as it does on the pause menu below.
		Play.Run("wait 2.1", "click 960 216");
		Assert.Contains("level MainMenu", Play.Printed);
	}

	[Fact]
	public void EscapePausesAndThePauseMenuResumesOrQuits() {
		Play.Load("Game");
		Play.Run("wait 0.1");
		var villager = Play.Game.Villagers[0].transform;
		var pause = Play.Child(Play.Find<UIManager>(), "Pause");
		Play.Run("key Escape");
		// Pausing sets timeScale to 0, so the villager must not move over the next second.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Play.Sounded("pause") && pause.activeSelf && Screen.showCursor);
		var where = villager.position;
		Play.Run("wait 1");
		Assert.Equal(where, villager.position);

		Play.Run("click 960 378");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Sounded("resume"));
		Assert.False(pause.activeSelf);

		Play.Run("key Escape", "click 960 216");
		Assert.Contains("level MainMenu", Play.Printed);
	}

	[Fact]
	public void MusicAndSoundEffectsToggleAndStaySoAcrossScenes() {
		Play.Load("MainMenu");
		Play.Run("key M", "key S");
		// Key M mutes the camera's music source, and key S turns sound effects off.
		Assert.True(Camera.main.GetComponent<AudioSource>().mute);

		Play.Run("click 960 680", "wait 3.5");
		// The mute carries over into the next scene.
		Assert.True(Camera.main.GetComponent<AudioSource>().mute);
		Assert.False(Play.Sounded("asteroidAppears"));

		// Toggling both keys back unmutes the music and lets the pause sound print again.
		Play.Run("key M", "key S", "key Escape");
		Assert.False(Camera.main.GetComponent<AudioSource>().mute);
		Assert.True(Play.Sounded("pause"));
	}

	[Fact]
	public void MarkerPointsTowardItsGraveyardAndHidesNearIt() {
		Play.Load("Game");
		Play.Run("wait 0.1");
		var game = Play.Game;
		var graveyard = game.Graveyards[0];
		var marker = Play.Find<Marker>();
		Assert.True(marker.GetComponent<Renderer>().enabled);
		// The marker must be nearer the graveyard, along the surface, than the front point is.
		Assert.True(MathHelper.DistanceOnSphere(Vector3.zero, 10, marker.transform.position, graveyard.transform.position)
			< MathHelper.DistanceOnSphere(Vector3.zero, 10, Front(10), graveyard.transform.position));

		// Once the graveyard is moved to the front point, the marker hides.
		graveyard.GetComponent<SphericalPosition>().SetPosition(Front(10));
		Play.Run("wait 0.1");
		Assert.False(marker.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void FingerZapsThroughTheAtmospherePushesAfterTheCooldownAndTurnsThePlanet() {
		Play.Load("Game");
		// One finger held at Front(15) puts the pointer there and hides the mouse cursor.
		Play.Run("finger 1 " + Play.HandOf(Front(15)), "wait 0.2");
		var pointer = Play.Find<LeapFingerPointer>();
		Assert.True(Vector3.Distance(pointer.transform.position, Front(15)) < 0.01f);
		Assert.False(Screen.showCursor);

		var zombie = ZombieAt(Front(10));
		// The finger comes in from 12 to 10.6, through the atmosphere, and zaps the zombie there.
		Play.Run("finger 1 " + Play.HandOf(Front(12)), "wait 0.04", "finger 1 " + Play.HandOf(Front(10.6f)), "wait 0.04");
		Assert.True(zombie == null);
		Assert.True(Play.Sounded("zombieBurnedByZap"));

		// Waits out the zap cooldown so the next touch pushes instead of zapping.
		Play.Run("wait 1.1");
		var pushable = ZombieAt(Front(10)).GetComponent<PushableEntity>();
		Play.Run("finger 1 " + Play.HandOf(Front(10.6f)) + " 2000 0 0", "wait 0.1");
		Assert.True(pushable.PushStrength > 50);
		Assert.True(Play.Sounded("zombiePushed"));

		// After lifting, a touch just above the surface prints planetTouched. Sliding the finger
		// sideways then turns the planet by more than 10 degrees.
		Play.Run("lift", "wait 0.1", "finger 1 " + Play.HandOf(Front(10.2f)), "wait 0.1");
		Assert.True(Play.Sounded("planetTouched"));
		var before = Play.Game.Planet.transform.rotation;
		Play.Run("finger 1 " + Play.HandOf(new Vector3(3, 0, -9.75f)), "wait 0.1");
		Assert.True(Vector3.Angle(before * Vector3.forward, Play.Game.Planet.transform.rotation * Vector3.forward) > 10);
	}

	[Fact]
	public void PinchGrabsAnAsteroidMovesItAndCancelsOrDropsIt() {
		Play.Load("Game");
		Play.Run("wait 5.1");
		var asteroid = Play.Find<DragDropEntity>();
		// Places two fingers 'apart' units from each other across x, centred on the asteroid
		// height point. Each call waits 0.1 s.
		System.Action<float, float> pinch = (x, apart) => Play.Run(
			"finger 1 " + Play.HandOf(Front(20) + new Vector3(x - apart / 2, 0, 0)),
			"finger 2 " + Play.HandOf(Front(20) + new Vector3(x + apart / 2, 0, 0)), "wait 0.1");
		asteroid.MoveTo(Front(20));
		pinch(0, 1.5f);
		Assert.True(asteroid.IsGrabbed);
		// Moving the pinch to x = 2 carries the asteroid to x = 2.
		pinch(2, 1.5f);
		Assert.Equal(2f, asteroid.transform.position.x, 1);
		// Closing the fingers to 0.25 apart cancels the grab, while spreading them to 4 apart
		// drops the asteroid.
		pinch(2, 0.25f);
		Assert.False(asteroid.IsGrabbed);
		Assert.True(Play.Sounded("asteroidCancelled"));

		asteroid.MoveTo(Front(20));
		pinch(0, 1.5f);
		pinch(0, 4);
		Assert.True(Play.Sounded("asteroidDropped"));
		Assert.Equal(Scenes.AsteroidLayer + 1, asteroid.gameObject.layer);
	}

	[Fact]
	public void GlobeTurnsByKeysAndSwipesZoomsByScreenTapAndQuitsOnEscape() {
		Play.Load("Earth");
		var globe = Play.Find<EarthControl>().earthTransform;
		// Holding the left arrow for 1 s turns the globe 6 degrees, and the swipe adds 6 more.
		Play.Run("key LeftArrow", "wait 1");
		Assert.Equal(6f, globe.eulerAngles.y, 0);
		Play.Run("swipe 1 0.5", "wait 0.5");
		Assert.Equal(12f, globe.eulerAngles.y, 0);
		// A screen tap sets the field of view to 55, and Space sets it to 32.
		Play.Run("screentap 2", "wait 0.1");
		Assert.Equal(55f, Camera.main.fieldOfView);
		Play.Run("key Space");
		Assert.Equal(32f, Camera.main.fieldOfView);
		Play.Run("key Escape");
		Assert.False(Engine.Running);
	}

	[Fact]
	public void ScreenshotKeyWritesAPngOfTheScreen() {
		Play.Load("Game");
		Play.Run("key " + Scenes.ScreenshotKey);
		// Single() requires exactly one screenshot file. It is deleted before the checks, so a
		// failing check leaves no file behind.
		var file = Directory.GetFiles(Application.dataPath, "screen_1920x1080_*.png").Single();
		var bytes = File.ReadAllBytes(file);
		File.Delete(file);
		// These are the first four bytes of the PNG signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4));
		Assert.Contains("Took screenshot to: " + file, Play.Printed);
	}
}
