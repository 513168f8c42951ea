/*
 * Owns the hand-tracking controller and the one shared LeapListener, built from the serialized
 * thresholds. Each frame it compares the pointable ids of the controller's newest frame with the
 * previous frame's and reports the new ones and the lost ones.
 */
using System;
using System.Linq;
using Leap;
using UnityEngine;

public class LeapInputWrapper : MonoBehaviour {

	public static LeapListener listener;

	public static event Action<Pointable> PointableFound;
	public static event Action<int> PointableLost;

	[SerializeField] private int handsAllowed = 1;
	[SerializeField] private int fingersAllowed = 2;
	[SerializeField] private int minGrapDistance = 20;
	[SerializeField] private int maxGrapDistance = 40;
	[SerializeField] private int minCrushDistance = 10;
	[SerializeField] private int maxUnhandDistance = 60;
	[SerializeField] private bool debugOutput = false;

	private Controller controller;

	private void Awake() {
		controller = new Controller();
		listener = new LeapListener(handsAllowed, fingersAllowed, minGrapDistance, maxGrapDistance, minCrushDistance, maxUnhandDistance, debugOutput);
		controller.AddListener(listener);
	}

	private void Update() {
		PointableList current = controller.Frame().Pointables;
		PointableList previous = controller.Frame(1).Pointables;

		foreach (Pointable pointable in current) {
			if (PointableFound != null && !previous.Any(p => p.Id == pointable.Id)) {
				PointableFound(pointable);
			}
		}
		foreach (Pointable pointable in previous) {
			if (PointableLost != null && !current.Any(p => p.Id == pointable.Id)) {
				PointableLost(pointable.Id);
			}
		}
	}

	private void OnDestroy() {
		controller.RemoveListener(listener);
	}
}
