using UnityEngine;

public class Marker : MonoBehaviour
{

	[SerializeField] private float markerDistance = 1.0f; // Distance from Planet's Gameobject Center
	[SerializeField] private float minDistanceToTarget = 1.0f;
	private SphericalPosition sphericalPosition;
	private Transform target;
	private Vector3 lastCameraLocation = Vector3.zero;
	[SerializeField] private LayerMask layerMaskPlanet;

	private TextMesh textMesh;

	void Start()
	{
		sphericalPosition = gameObject.GetComponentInChildren<SphericalPosition>();
		textMesh = gameObject.transform.GetChild(0).GetComponent<TextMesh>();
		lastCameraLocation = Vector3.zero;
		textMesh.text=string.Empty;
	}

	public void Initialize(Transform newTarget, Color markerColor)
	{
		target = newTarget;
		GetComponent<Triangle>().renderer.material.SetColor("_Color", markerColor);
	}

	void Update()
	{
		//If there's no target, destroy this object.
		if (target == null)
		{
			Destroy(gameObject);
			return;
		}

		// If the camera has moved, reposition the marker according to the camera position
		if (lastCameraLocation != Camera.mainCamera.transform.position)
		{
			Ray ray = new Ray(Camera.mainCamera.transform.position, Camera.mainCamera.transform.forward);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, Camera.mainCamera.far, layerMaskPlanet))
			{
				sphericalPosition.SetPosition(hitInfo.point);
			}
		}

		// Update the marker's position
		sphericalPosition.SetDirectionTowards(target.transform.position);
		sphericalPosition.MoveInDirection(markerDistance);
		float distanceToTarget = MathHelper.DistanceOnSphere(Game.Instance.Planet.transform.position, Game.Instance.Planet.Radius, gameObject.transform.position, target.transform.position);
		
		if (distanceToTarget < minDistanceToTarget)
		{
			// Hide the marker when close enough to the target
			gameObject.renderer.enabled = false;
			textMesh.gameObject.SetActive(false);
		}
		else
		{
			gameObject.renderer.enabled = true;
			textMesh.gameObject.SetActive(textMesh.text.Length>0);
		}
	}
}
