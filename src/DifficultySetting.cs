/*
 * Holds one difficulty preset as serializable fields, so Unity can show and save them in the
 * Inspector. Calling Set copies the preset onto a Settings object.
 */
using UnityEngine;

[System.Serializable]
public class DifficultySetting {
  public float AtmosphereLocalScaling = 1.25f;
  public int VillageCount = 2;
  public int VillagerPerVillageCount = 4;
  public float VillagerPanicSpeed = 3;
  public float ZombieSpeed = 5;
  public int GraveyardCount = 1;
  public float GraveyardFirstWaveDelay = 5;
  public float GraveyardFirstWaveDelayAdditionalOffset = 5;
  public float DelayBetweenZombieWaves = 15;
  public int ZombiesPerWave = 10;
  public float FirstAsteroidSpawnTime = 5;
  public int AsteroidCount = 8;
  public float AsteroidRespawnTime = 5;

  /// <summary>
  /// Overwrites each matching Settings field with this preset's value, without merging or checking.
  /// The last Set call therefore decides the values. A null settings throws NullReferenceException
  /// at the first assignment, before any field changes.
  /// </summary>
  public void Set(Settings settings) {
    settings.AtmosphereLocalScaling = this.AtmosphereLocalScaling;
    settings.VillagerPanicSpeed = this.VillagerPanicSpeed;
    settings.ZombieSpeed = this.ZombieSpeed;
    settings.VillageCount = this.VillageCount;
    settings.VillagersPerVillageCount = this.VillagerPerVillageCount;
    settings.GraveyardCount = this.GraveyardCount;
    settings.GraveyardFirstWaveDelay = this.GraveyardFirstWaveDelay;
    settings.GraveyardFirstWaveDelayAdditionalOffset = this.GraveyardFirstWaveDelayAdditionalOffset;
    settings.DelayBetweenZombieWaves = this.DelayBetweenZombieWaves;
    settings.ZombiesPerWave = this.ZombiesPerWave;
    settings.FirstAsteroidSpawnTime = this.FirstAsteroidSpawnTime;
    settings.AsteroidCount = this.AsteroidCount;
    settings.AsteroidRespawnTime = this.AsteroidRespawnTime;
  }
}
