/*
 * Exposes the planet's center and radius and applies scale to the planet and its atmosphere
 * transform; Radius is half of Scaling, so a Scaling of 10 gives a radius of 5.
 */
using UnityEngine;

public class Planet : MonoBehaviour {

	[SerializeField]
	private Transform atmosphere;

	public Vector3 Center {
		get {
			return transform.position;
		}
	}

	public float Radius {
		get {
			return _scaling / 2f;
		}
	}

	private float _scaling;

	public float Scaling {
		get {
			return _scaling;
		}
		set {
			_scaling = value;
			transform.localScale = transform.localScale * _scaling;
		}
	}
	
	public float AtmosphereScaling {
		get {
			return this.atmosphere.localScale.x;
		}
		set {
			this.atmosphere.localScale = Vector3.one * value;
		}
	}
}
