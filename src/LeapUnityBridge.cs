/*
 * Sets hand tracking up once per run: Awake marks it created and keeps its object (with the input
 * wrapper and the event queue beside it) across level loads. Its scale and offset map the
 * device's millimetres to world units.
 */
using UnityEngine;

public class LeapUnityBridge : MonoBehaviour {

	public static bool m_Created = false;

	public static float Scale { get; private set; }
	public static Vector3 Offset { get; private set; }

	[SerializeField]
	private float scale = 0.05f;
	[SerializeField]
	private Vector3 offset = new Vector3(0, -10, 0);

	private void Awake() {
		m_Created = true;
		Scale = scale;
		Offset = offset;
		DontDestroyOnLoad(gameObject);
	}
}
