/*
 * Moves an object over the planet's surface using its own axes. Up points away from the center,
 * and a stored heading in degrees is kept by rotating the object about its up axis.
 * MoveInDirection orbits the center about the object's right axis, so its argument is an arc in
 * degrees; 90 moves a quarter of the way round.
 */
using UnityEngine;

public class SphericalPosition : MonoBehaviour {

	public float DistanceFromCenter {
		get {
			return (transform.position - planet.Center).magnitude;
		}
	}

	private float _directionAngleGrad;

	private Game game;

	private Planet planet;
	private Quaternion lastRotation;
	private Vector3 lastPosition;

	private void Awake() {
		game = Game.Instance;
		planet = game.Planet;
	}

	private void Start() {
	}
	
	/// <summary>
	/// Records the pose each frame so ResetLocation can return to it.
	/// </summary>
	private void Update() {
		lastPosition = transform.position;
		lastRotation = transform.rotation;
	}

	public void MoveInDirection(float distance) {
		transform.RotateAround(planet.Center, transform.right, distance);
	}

	public void SetPosition(float radius, float polarGrad, float elevationGrad) {
		transform.rotation = Quaternion.Euler(elevationGrad, polarGrad, 0);
		// Reapplies the current heading, which the Euler rotation just discarded.
		transform.RotateAround(transform.position, transform.up, DirectionAngleGrad);
		transform.position = planet.Center + transform.up * radius;
	}

	public void SetTransform(SphericalPosition sphericalPosition) {
		DirectionAngleGrad = sphericalPosition.DirectionAngleGrad;
		transform.position = sphericalPosition.transform.position;
		transform.rotation = sphericalPosition.transform.rotation;
	}
	
	public void SetPosition(Vector3 position) {
		this.transform.position = position;
		this.transform.up = this.transform.position - planet.Center;
	}
	
	public void SetDirectionTowards(Vector3 targetPosition) {
		DirectionAngleGrad = GetAngleTowards(targetPosition);
	}

	public float GetAngleTowards(Vector3 targetPosition)
	{
		// The heading is zeroed during the conversion so the angle is measured in the heading-free
		// frame. A target at local (1, 0, 1) gives 45, and one straight above or below gives 0.
		float myAngle = DirectionAngleGrad;
		DirectionAngleGrad = 0;
		Vector3 localTargetDiff = transform.InverseTransformPoint( targetPosition );
		DirectionAngleGrad = myAngle;
		if(localTargetDiff.x!=0 || localTargetDiff.z!=0 )
			return Mathf.Atan2(localTargetDiff.x, localTargetDiff.z) * Mathf.Rad2Deg;
		return 0;
	}

	public float DirectionAngleGrad {
		get {
			return _directionAngleGrad;
		}
		set {
			if (_directionAngleGrad == value) {
				return;
			}

			var difference = value - _directionAngleGrad;
			_directionAngleGrad = value;
			transform.RotateAround(transform.position, transform.up, difference);
		}
	}

	public void ResetLocation() {
		transform.position = lastPosition;
		transform.rotation = lastRotation;
	}
}
