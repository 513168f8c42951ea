/*
 * Slides the object along a push heading whose speed fades over time, separate from the heading
 * the object normally walks on.
 */
using UnityEngine;

public class PushableEntity : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	private float pushDeacceleration = 100f;

	#endregion

	#region Own Fields

	private Game game;
	private SphericalPosition sphericalPosition;


	#endregion

	#region Init

	void Awake()
	{
		this.game = Game.Instance;
		this.sphericalPosition = this.GetComponent<SphericalPosition>();
	}

	#endregion

	void Update()
	{
		if (game.IsPaused)
			return;

		if (PushStrength > 0)
		{
			// The walking heading is swapped out for the push and then restored, so a push never
			// changes where the unit faces.
			var oldDirectionAngleGrad = this.sphericalPosition.DirectionAngleGrad;
			this.sphericalPosition.DirectionAngleGrad = this.pushAngle;

			this.sphericalPosition.MoveInDirection(PushStrength * Time.deltaTime);

			// Example: strength 50 with deceleration 100 stops after 0.5 s and covers about 12.5
			// units.
			PushStrength -= pushDeacceleration * Time.deltaTime;
			
			this.sphericalPosition.DirectionAngleGrad = oldDirectionAngleGrad;
		}
	}

	private float pushAngle;
	public float PushStrength { get; private set; }

	public void PushXZ(Vector3 direction, float strength)
	{
		// Adding the direction to the current position turns a relative offset into a heading
		// angle.
		this.pushAngle = this.sphericalPosition.GetAngleTowards(this.transform.position + direction);
		this.PushStrength = strength;
	}
}
