/*
 * Destroys its object once the attached particle system has stopped and holds no live particles.
 */
using UnityEngine;

public class ParticleSystemOneShot : MonoBehaviour {
	void Update ()
	{
		if (particleSystem.IsAlive())
			return;
		
		Destroy(this.gameObject);
	}
}
