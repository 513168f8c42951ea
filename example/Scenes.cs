/*
 * The host's scene builders: MainMenu, Game and Earth, built in code from the project's own
 * components, with serialized private fields set by reflection as the engine's loader would.
 * Missing art is a blank placeholder named after the field it fills.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each scene name maps to a builder that runs inside Build, so every load makes new objects.
/// Helpers below create the objects and set the private fields the scripts read.
/// </summary>
public static class Scenes {
	/// <summary>
	/// These are bit indices, not masks. A mask is made by shifting: planet, units and asteroid
	/// give 256 + 1024 + 2048 = 3328.
	/// </summary>
	public const int PlanetLayer = 8, AtmosphereLayer = 9, UnitsLayer = 10, AsteroidLayer = 11, FingerLayer = 13;
	public const KeyCode ScreenshotKey = KeyCode.F12;

	/// <summary>
	/// Main calls this before Engine.LoadLevel, so the scene it names is already known when it
	/// loads.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene("MainMenu", () => Build(MainMenu));
		Engine.RegisterScene("Game", () => Build(Game));
		Engine.RegisterScene("Earth", () => Build(Earth));
	}

	/// <summary>Every scene starts with Settings and the main camera playing music.</summary>
	private static void Build(Action content) {
		// This runs before content(), so Settings exists before any scene-specific object is made.
		Make("Settings").AddComponent<Settings>().PlanetScaling = 20;
		var camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -40);
		camera.AddComponent<Camera>();
		var music = camera.AddComponent<AudioSource>();
		music.clip = new AudioClip("music");
		music.loop = true;
		music.Play();
		// Content comes after the camera, so Camera.main already resolves to the "Main Camera"
		// object while the builders run. AddPlaceholders comes last, so it sees every component
		// the content added and keeps any field a builder already set.
		content();
		AddPlaceholders();
	}

	private static void MainMenu() {
		var ui = Make("UIManager").AddComponent<UIManager>();
		ui.StartScreen = UIManager.FirstScreen.FS_MainMenu;
		var menu = Make("MainMenu", ui.transform).AddComponent<MainMenu>();
		// The field name must match a field declared on MainMenu or one of its base classes. The
		// four presets go in this order, from the smallest counts to the largest.
		Set(menu, "difficultySettings", new[] {
			Preset(2, 4, 3, 1, 8, 8, 20, 5, 4, 5),
			Preset(3, 4, 4, 2, 6, 6, 15, 8, 4, 6),
			Preset(3, 5, 5, 3, 5, 4, 12, 10, 3, 8),
			Preset(4, 5, 6, 4, 3, 3, 10, 15, 3, 10)
		});
	}

	/// <summary>
	/// Arguments map to fields by position, and FirstAsteroidSpawnTime is 3 in every preset. The
	/// first preset reads: 2 villages of 4 villagers, zombie speed 3, 1 graveyard, first wave after
	/// 8 plus an offset of 8, 20 between waves, 5 zombies a wave, 4 asteroids respawning after 5.
	/// </summary>
	private static DifficultySetting Preset(int villages, int villagers, float zombieSpeed, int graveyards, float firstWave, float waveOffset,
		float betweenWaves, int zombiesPerWave, int asteroids, float asteroidRespawn) {
		return new DifficultySetting {
			VillageCount = villages, VillagerPerVillageCount = villagers, ZombieSpeed = zombieSpeed, GraveyardCount = graveyards,
			GraveyardFirstWaveDelay = firstWave, GraveyardFirstWaveDelayAdditionalOffset = waveOffset, DelayBetweenZombieWaves = betweenWaves,
			ZombiesPerWave = zombiesPerWave, FirstAsteroidSpawnTime = 3, AsteroidCount = asteroids, AsteroidRespawnTime = asteroidRespawn
		};
	}

	private static void Game() {
		var prefabs = Make("Prefabs");
		// The templates live under this inactive root. As in Unity, its children are then not
		// active in the hierarchy, so Show, which lists only objects active in the hierarchy,
		// skips them.
		prefabs.SetActive(false);
		// One lightning template serves both MouseControl and LeapControl.
		var lightning = Make("Lightning", prefabs.transform);
		lightning.AddComponent<LineRenderer>();
		lightning.AddComponent<LightningBolt>();

		Make("SfxManager").AddComponent<SfxManager>();
		var gameObject = Make("Game");
		Set(gameObject.AddComponent<Game>(), "leapPrefab", LeapPrefab(prefabs.transform));
		var container = gameObject.AddComponent<PrefabContainer>();
		container.PlanetPrefab = PlanetPrefab(prefabs.transform);
		container.ZombiePrefab = UnitPrefab(prefabs.transform, "Zombie", typeof(Zombie));
		// A villager gets both Villager and Unit, while a zombie gets only Zombie. Both sit
		// between SphericalPosition and PushableEntity in the component order.
		container.VillagerPrefab = UnitPrefab(prefabs.transform, "Villager", typeof(Villager), typeof(Unit));
		// Values come as name, value pairs, and each value must suit the type of the field it
		// fills.
		Set(container.VillagerPrefab.GetComponent<Villager>(), "directionChangeMinDelay", 2f, "directionChangeMaxDelay", 4f,
			"directionMinSpeed", 1f, "directionMaxSpeed", 2f, "directionMaxAngleOffset", 45f, "panicDistance", 4f, "shriekDelay", 3f);
		container.GraveyardPrefab = GraveyardPrefab(prefabs.transform);
		container.VillagePrefab = Prefab("Village", prefabs.transform, typeof(SphericalPosition), typeof(Village), typeof(MeshRenderer));
		container.AsteroidPrefab = AsteroidPrefab(prefabs.transform);
		container.MarkerPrefab = MarkerPrefab(prefabs.transform);

		var ui = Make("UIManager").AddComponent<UIManager>();
		ui.StartScreen = UIManager.FirstScreen.FS_HUD;
		Make("HUD", ui.transform).AddComponent<HUD>();
		Make("Pause", ui.transform).AddComponent<PauseMenu>();
		Make("WinMenu", ui.transform).AddComponent<WinMenu>();
		Make("LostMenu", ui.transform).AddComponent<LoseMenu>();

		// The mask (1 << 8) | (1 << 10) | (1 << 11) is 3328, so the mouse reaches planets, units
		// and asteroids but not the atmosphere (9) or finger (13) layers.
		Set(Make("MouseControl").AddComponent<MouseControl>(), "touchableLayers", (LayerMask)((1 << PlanetLayer) | (1 << UnitsLayer) | (1 << AsteroidLayer)),
			"planetRotationDistanceSubtraction", 10f, "lightningPrefab", lightning);

		// The indicator is a 0.5 trigger on FingerLayer, the same layer as the planet's Surface
		// collider.
		var finger = Prefab("FingerIndicator", prefabs.transform, typeof(LeapFingerPointer), typeof(TriggerContainer), typeof(MeshRenderer), typeof(Rigidbody));
		Trigger(finger, 0.5f);
		finger.layer = FingerLayer;
		var fingerLightning = Make("Lightning", finger.transform);
		fingerLightning.AddComponent<MeshRenderer>();
		Set(finger.GetComponent<LeapFingerPointer>(), "lightning", fingerLightning);
		// The grab collider is a bare 2-unit trigger whose contacts are reported through its
		// TriggerContainer.
		var grab = Prefab("GrabCollider", prefabs.transform, typeof(TriggerContainer), typeof(Rigidbody));
		Trigger(grab, 2f);
		Set(Make("LeapControl").AddComponent<LeapControl>(), "mainFingerIndicatorPrefab", finger, "grabColliderPrefab", grab,
			"lightningPrefab", lightning, "pushZombies", true, "pushVillagers", true, "pushMagnitudeMultiplier", 2f);

		// ScreenshotKey is F12.
		Set(Make("Screenshot").AddComponent<ScreenshotUtility>(), "key", ScreenshotKey);
	}

	private static GameObject LeapPrefab(Transform prefabs) {
		// The bridge, the input wrapper and the event queue sit on one object. The bridge's
		// DontDestroyOnLoad keeps all three across level loads.
		return Prefab("Leap", prefabs, typeof(LeapUnityBridge), typeof(LeapInputWrapper), typeof(LeapEventThreadQueue));
	}

	private static GameObject PlanetPrefab(Transform prefabs) {
		// The planet has three parts: the body on PlanetLayer, an Atmosphere trigger tagged and
		// layered 9, and a solid Surface sphere on FingerLayer. The Planet script's atmosphere
		// field points at the child transform.
		var planet = Prefab("Planet", prefabs, typeof(Planet), typeof(SphereCollider), typeof(MeshRenderer));
		planet.layer = PlanetLayer;
		var atmosphere = Make("Atmosphere", planet.transform);
		atmosphere.tag = "Atmosphere";
		atmosphere.layer = AtmosphereLayer;
		Trigger(atmosphere, 0.5f);
		Make("Surface", planet.transform).AddComponent<SphereCollider>().gameObject.layer = FingerLayer;
		Set(planet.GetComponent<Planet>(), "atmosphere", atmosphere.transform);
		return planet;
	}

	/// <summary>A zombie or a villager: its collider sits on a child just above the ground.</summary>
	private static GameObject UnitPrefab(Transform prefabs, string name, params Type[] kind) {
		// For a villager the component order is SphericalPosition, Villager, Unit, PushableEntity,
		// Rigidbody, MeshRenderer.
		var unit = Prefab(name, prefabs, new[] { typeof(SphericalPosition) }.Concat(kind)
			.Concat(new[] { typeof(PushableEntity), typeof(Rigidbody), typeof(MeshRenderer) }).ToArray());
		unit.layer = UnitsLayer;
		var body = Make("Body", unit.transform);
		body.layer = UnitsLayer;
		// The body collider sits 0.6 up along the unit's local y.
		body.transform.localPosition = new Vector3(0, 0.6f, 0);
		body.AddComponent<SphereCollider>();
		return unit;
	}

	private static GameObject GraveyardPrefab(Transform prefabs) {
		var graveyard = Prefab("Graveyard", prefabs, typeof(SphericalPosition), typeof(Graveyard), typeof(MeshRenderer));
		// The graveyard's trigger is a child of radius 1.5.
		Trigger(Make("Trigger", graveyard.transform), 1.5f);
		var indicator = Make("SpawnIndicator", graveyard.transform);
		indicator.AddComponent<MeshRenderer>();
		indicator.transform.localPosition = new Vector3(0, 1, 0);
		// The explosion is its own template under Prefabs, not a child of the graveyard, and the
		// Graveyard only holds a reference to it.
		var effect = Prefab("Explosion", prefabs, typeof(ParticleSystem), typeof(ParticleSystemOneShot));
		Set(graveyard.GetComponent<Graveyard>(), "spawnTimeIndicator", indicator.transform, "destroyEffectPrefab", effect);
		return graveyard;
	}

	private static GameObject AsteroidPrefab(Transform prefabs) {
		var asteroid = Prefab("Asteroid", prefabs, typeof(SphericalPosition), typeof(DragDropEntity), typeof(Asteroid), typeof(Rigidbody), typeof(MeshRenderer));
		asteroid.layer = AsteroidLayer;
		var flames = Make("Flames", asteroid.transform);
		// Both models get a TriggerContainer. A contact can then be told apart by which container
		// reports it: the main model has radius 1, the damage model radius 3.
		var models = new[] { Make("MainModel", asteroid.transform), Make("DamageModel", asteroid.transform) };
		foreach (var model in models) {
			model.layer = AsteroidLayer;
			model.AddComponent<TriggerContainer>();
		}
		Trigger(models[0], 1f);
		Trigger(models[1], 3f);
		Set(asteroid.GetComponent<Asteroid>(), "speed", 10f, "fallingSpeed", 10f, "flames", flames.transform, "mainModel", models[0], "damageModel", models[1]);
		return asteroid;
	}

	private static GameObject MarkerPrefab(Transform prefabs) {
		var marker = Prefab("Marker", prefabs, typeof(SphericalPosition), typeof(Marker), typeof(Triangle), typeof(MeshFilter), typeof(MeshRenderer));
		Make("Text", marker.transform).AddComponent<TextMesh>();
		// This mask is 1 << 8 = 256, the planet layer alone.
		Set(marker.GetComponent<Marker>(), "layerMaskPlanet", (LayerMask)(1 << PlanetLayer), "markerDistance", 15f, "minDistanceToTarget", 3f);
		// The three points lie in the local xz plane: a tip at z 0.5 and two corners at z -0.3.
		Set(marker.GetComponent<Triangle>(), "points", new[] { new Vector3(0, 0, 0.5f), new Vector3(-0.3f, 0, -0.3f), new Vector3(0.3f, 0, -0.3f) });
		return marker;
	}

	/// <summary>
	/// The Earth scene has no Game object. EarthControl's fields are public, so they are set
	/// directly instead of through Set.
	/// </summary>
	private static void Earth() {
		var globe = Make("Earth");
		globe.AddComponent<MeshRenderer>();
		globe.transform.localScale = Vector3.one * 10;
		var control = Make("EarthControl").AddComponent<EarthControl>();
		control.earth = globe;
		control.earthTransform = globe.transform;
		control.mainCamera = Camera.main;
	}

	private static GameObject Make(string name, Transform parent = null) {
		var gameObject = new GameObject(name);
		// With no parent the object stays at the root.
		if (parent != null) {
			gameObject.transform.parent = parent;
		}
		return gameObject;
	}

	private static GameObject Prefab(string name, Transform prefabs, params Type[] components) {
		var prefab = Make(name, prefabs);
		foreach (var type in components) {
			// Components are added in the order given.
			prefab.AddComponent(type);
		}
		return prefab;
	}

	/// <summary>
	/// Each call adds a new SphereCollider; it does not change an existing one.
	/// </summary>
	private static void Trigger(GameObject gameObject, float radius) {
		var collider = gameObject.AddComponent<SphereCollider>();
		collider.isTrigger = true;
		collider.radius = radius;
	}

	/// <summary>Sets serialized fields by name, as the engine's loader does: name, value, name, value...</summary>
	private static void Set(object target, params object[] namesAndValues) {
		// Names sit at even indices and values at odd ones: Set(x, "a", 1, "b", 2) sets a, then b.
		// An odd count throws IndexOutOfRangeException when the last name has no value.
		for (int i = 0; i < namesAndValues.Length; i += 2) {
			FindField(target.GetType(), (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
		}
	}

	private static FieldInfo FindField(Type type, string name) {
		// GetField with NonPublic does not return private fields that a base class declares. The
		// lookup therefore climbs one type at a time. A name found nowhere reaches past object,
		// where type is null and the call throws NullReferenceException.
		var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return field ?? FindField(type.BaseType, name);
	}

	/// <summary>Fills every empty Texture, Font and AudioClip field with a blank one named after the field.</summary>
	private static void AddPlaceholders() {
		foreach (var component in Engine.GameObjects.SelectMany(o => o.GetComponents(typeof(Component)))) {
			// The walk stops before MonoBehaviour for scripts. For built-in components it runs
			// until BaseType is null. DeclaredOnly means each class's own fields are visited once.
			for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType) {
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object art = Placeholder(field.FieldType, field.Name);
					object current = field.GetValue(component);
					// Only a null value or an empty array is replaced, and an empty AudioClip[]
					// becomes a one-clip array.
					if (art != null && (current == null || (current is Array && ((Array)current).Length == 0))) {
						field.SetValue(component, art);
					}
				}
			}
		}
	}

	private static object Placeholder(Type type, string name) {
		if (type == typeof(Texture)) {
			// "Btn" is checked first, so a name like "BtnBackground" gets 400 by 100. Background
			// or Transparent names get 1920 by 1080, and any other name gets 96 by 96.
			var size = name.Contains("Btn") ? new Vector2(400, 100) : name.Contains("Background") || name.Contains("Transparent") ? new Vector2(1920, 1080) : new Vector2(96, 96);
			return new Texture2D((int)size.x, (int)size.y) { name = name };
		}
		if (type == typeof(Font)) {
			return new Font(name);
		}
		if (type == typeof(AudioClip)) {
			return new AudioClip(name);
		}
		// The types are matched exactly, so a field typed Texture2D, or any other type, gets null
		// and is left as it is.
		return type == typeof(AudioClip[]) ? new[] { new AudioClip(name) } : null;
	}
}
