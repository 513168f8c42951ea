/*
 * Gives controllers the finger indicator's lightning object to show or hide.
 */
using UnityEngine;

public class LeapFingerPointer : MonoBehaviour {

	[SerializeField] private GameObject lightning;
	
	public GameObject Lightning {
		get { return lightning; }
	}
	
}
