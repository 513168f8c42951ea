/*
 * Holds prefab references assigned in the Inspector for the game's spawning code to read. The
 * component turns itself off on Start, and its fields stay readable.
 */
using UnityEngine;

public class PrefabContainer : MonoBehaviour {
    public GameObject PlanetPrefab;
    public GameObject ZombiePrefab;
    public GameObject VillagerPrefab;
    public GameObject GraveyardPrefab;
    public GameObject VillagePrefab;
    public GameObject AsteroidPrefab;
    public GameObject UIManagerPrefab;
    public GameObject MarkerPrefab;

	// Use this for initialization
	void Start () {
      this.enabled = false;
	}
}
