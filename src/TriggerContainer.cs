/*
 * Passes its object's trigger contacts on as events, so a script elsewhere can tell which of its
 * trigger colliders was touched and by what.
 */
using System;
using UnityEngine;

public class TriggerContainer : MonoBehaviour {

	public event Action<TriggerContainer, Collider> EventTriggerEnter;
	public event Action<TriggerContainer, Collider> EventTriggerStay;

	private void OnTriggerEnter(Collider other) {
		if (EventTriggerEnter != null) {
			EventTriggerEnter(this, other);
		}
	}

	private void OnTriggerStay(Collider other) {
		if (EventTriggerStay != null) {
			EventTriggerStay(this, other);
		}
	}
}
