/*
 * Defines empty Start and Update callbacks and adds no behaviour.
 */
using UnityEngine;

public class InputManager : MonoBehaviour 
{
	void Start() {
	}
	
	void Update() {
	}
	
}
