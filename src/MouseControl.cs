/*
 * Turns mouse input into play on a single planet. A left click raycasts for a touchable object: a
 * hit on the planet starts a drag that rotates it, a zombie is killed with a short lightning
 * effect, and a drag-drop entity is picked up and then follows the cursor over the sphere. Update
 * holds one grab at a time and sends each frame to the rotation handler, the drag handler or a new
 * grab attempt. The planet rotation and the entity dragging share one helper that maps the cursor
 * onto the planet, or onto a fallback point when the cursor misses it.
 */
using UnityEngine;
using System.Collections;
using Leap;
using System;

public class MouseControl : MonoBehaviour
{
    /// <summary>
    /// Only colliders on these layers can be picked by a click.
    /// </summary>
    [SerializeField]
	private LayerMask touchableLayers;

    /// <summary>
    /// Subtracted from the camera-to-planet distance to set the depth at which an off-planet cursor
    /// is projected.
    /// </summary>
    [SerializeField]
    private float planetRotationDistanceSubtraction;

    [SerializeField]
    private GameObject lightningPrefab;

    private Game game;
    private Planet planet;

    private bool grabbedPlanet = false;

    private DragDropEntity grabbedDragDropEntity = null;
    /// <summary>
    /// Set when an entity is grabbed; the dragging code reads the entity's current
    /// DistanceFromCenter instead.
    /// </summary>
    private float grabbedDragDropEntityDistance;

    /// <summary>
    /// Last surface point under the cursor during a planet drag; each frame rotates from here to
    /// the new point.
    /// </summary>
    private Vector3 grabbedPosition;
    private Vector3 previousMousePosition;

    [SerializeField]
    private float lightningBoltDistance = 5f;
    [SerializeField]
    private float lightningBoltDuration = 0.5f;

    private bool ObjectGrabbed
    {
        get { return grabbedPlanet || grabbedDragDropEntity != null; }
    }

    /// <summary>
    /// Reads Game.Instance, so the Game singleton must already exist when this component wakes.
    /// </summary>
    void Awake()
    {
        game = Game.Instance;
        planet = game.Planet;
    }

	void Start()
	{
	}

	/// <summary>
	/// Any cursor movement since the last frame shows the cursor again; the stored position is
	/// updated at the end of this method for the next frame's comparison.
	/// </summary>
	void Update()
	{
        if (previousMousePosition != Input.mousePosition)
        {
            game.ShowCursor = true;
        }

        if (grabbedPlanet)
        {
            HandlePlanet();
        }
        else if (grabbedDragDropEntity != null)
        {
            HandleDragDropEntity();
        }
        else if (Input.GetMouseButtonDown(0))
		{
            GrabObject();
		}

        previousMousePosition = Input.mousePosition;
	}

   private void GrabObject()
    {
        // Update calls this only when nothing is held, so this guards against a grab starting over
        // an existing one.
        if (ObjectGrabbed)
        {
            throw new System.Exception("Already grabbed an object!");
        }
        
        Transform hitTransform;
        Vector3 hitPosition;
        if (!GetObjectAtMousePosition(out hitTransform, out hitPosition)) return;

        var hitPlanet = hitTransform.GetComponent<Planet>();
        if (hitPlanet != null)
        {
            grabbedPlanet = hitPlanet;
            grabbedPosition = hitPosition;

            return;
        }

        // A zombie hit does not return, so the same transform is still checked for a
        // DragDropEntity below.
        var zombie = hitTransform.GetComponent<Zombie>();
        if (zombie != null)
        {
            game.KillZombie(zombie);
            game.Sfx.PlayZombieBurnedByZap();
            StartCoroutine(CreateLightning(zombie.transform.position, zombie.transform.up));
        }

        var dragDropEntity = hitTransform.GetComponent<DragDropEntity>();
        if (dragDropEntity != null)
        {
            grabbedDragDropEntity = dragDropEntity;
            grabbedDragDropEntityDistance = dragDropEntity.GetComponent<SphericalPosition>().DistanceFromCenter;
            dragDropEntity.Grab();

            return;
        }
    }

    private IEnumerator CreateLightning(Vector3 position, Vector3 up)
    {
        var target = new GameObject();
        target.transform.position = position;

        // The bolt starts lightningBoltDistance along the zombie's up vector and aims at a
        // temporary empty object placed at the zombie; both are destroyed after
        // lightningBoltDuration seconds.
        var lightning = (GameObject)Instantiate(lightningPrefab, position + up * lightningBoltDistance, Quaternion.identity);
        lightning.GetComponent<LightningBolt>().target = target.transform;

        yield return new WaitForSeconds(lightningBoltDuration);

        Destroy(lightning);
        Destroy(target);
    }

    private void HandlePlanet()
    {
        RotatePlanet();

        if (Input.GetMouseButtonUp(0))
        {
            grabbedPlanet = false;
        }
    }

    private void RotatePlanet()
    {
        Vector3 currentPosition;
        if (GetCurrentMousePositionAtTransform(planet.transform, out currentPosition, true, planet.Radius))
        {
            Vector3 grabbedVector = grabbedPosition - planet.Center;
            Vector3 dragVector = currentPosition - planet.Center;

            // The planet is rotated by only the change since the last frame. If the grab point
            // moved from straight in front of the center to its right, this is a 90° turn that
            // carries the surface point along with the cursor.
            Quaternion rotation = Quaternion.FromToRotation(grabbedVector, dragVector);

            planet.transform.rotation = rotation * planet.transform.rotation;
            // Storing the new point keeps the next frame's rotation incremental, not measured from
            // the first click.
            grabbedPosition = currentPosition;
        }
    }

    private void HandleDragDropEntity()
    {
        // Releasing the left button is checked before the right-click cancel, so a release wins
        // when both happen in the same frame.
        if (Input.GetMouseButtonUp(0))
        {
            grabbedDragDropEntity.Drop();
            grabbedDragDropEntity = null;
        }
        else if (Input.GetMouseButtonDown(1))
        {
            grabbedDragDropEntity.CancelGrab();
            grabbedDragDropEntity = null;
        }
        else
        {
            UpdateDragDropEntityPosition();
        }
    }

    private void UpdateDragDropEntityPosition()
    {
        Vector3 position;
        if (GetCurrentMousePositionAtTransform(planet.transform, out position, true, planet.Radius))
        {
            // Keeps the entity at its current distance from the planet's position and changes only
            // its direction, so it slides over the sphere.
            position = (position - planet.transform.position).normalized * grabbedDragDropEntity.SphericalPosition.DistanceFromCenter;

            grabbedDragDropEntity.MoveTo(position);
        }
    }

    private bool GetObjectAtMousePosition(out Transform hitObject, out Vector3 hitPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;

        // Raycasts with no length limit and reports the first hit on the touchable layers; on a
        // miss the outputs are null and the zero vector.
        if (Physics.Raycast(ray, out hitInfo, float.MaxValue, touchableLayers))
        {
            hitObject = hitInfo.transform;
            hitPosition = hitInfo.point;

            return true;
        }
        else
        {
            hitObject = null;
            hitPosition = new Vector3();

            return false;
        }
    }

    private bool GetCurrentMousePositionAtTransform(Transform usedTransform, out Vector3 hitPosition, bool nearest, float transformRadius)
    {
        var usedCollider = usedTransform.GetComponent<Collider>();

        var camera = Camera.main;
        var ray = camera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hitInfo;
        // Tests only this transform's collider, so objects in front of it cannot block the hit.
        if (usedCollider.Raycast(ray, out hitInfo, float.MaxValue))
        {
            hitPosition = hitInfo.point;
            return true;
        }
        else if(nearest)
        {
            // When the cursor misses, it is projected to a depth in front of the camera. For
            // example, a camera 20 units from the transform with a subtraction of 5 projects onto
            // a depth of 15.
            float zDistance = (camera.transform.position - usedTransform.position).magnitude - planetRotationDistanceSubtraction;
            var mousePosition = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zDistance));
            // The result is the direction from the transform to that projected point, scaled to
            // transformRadius and not added back to the transform's position; with nearest set
            // this branch always reports success.
            hitPosition = (mousePosition - usedTransform.position).normalized * transformRadius;
            return true;
        }
        else
        {
            hitPosition = new Vector3();
            return false;
        }
    }
}
