/*
 * Calls its SphericalPosition's ResetLocation whenever the object collides. Awake caches that
 * component for the handler.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    #region Init

    SphericalPosition sphericalPosition;

	void Awake()		
	{
		sphericalPosition = GetComponent<SphericalPosition>();
	}

	void Update()
	{

	}

    #endregion
    #region Movement

    protected void OnCollisionEnter(Collision collision)
    {
        sphericalPosition.ResetLocation();
    }

    #endregion
}
