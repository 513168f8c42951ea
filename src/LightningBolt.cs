/*
 * Lays a jagged bolt from its own position to the target through its LineRenderer, with a new
 * zigzag every frame. The end points stay fixed; the points between are shifted at random.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour {

	public Transform target;

	[SerializeField]
	private int segments = 8;

	[SerializeField]
	private float jitter = 0.5f;

	private LineRenderer line;

	private void Awake() {
		line = GetComponent<LineRenderer>();
	}

	private void Update() {
		if (target == null) {
			return;
		}

		line.SetVertexCount(segments + 1);
		for (int i = 0; i <= segments; i++) {
			Vector3 point = Vector3.Lerp(transform.position, target.position, i / (float)segments);
			if (i > 0 && i < segments) {
				point += new Vector3(Random.Range(-jitter, jitter), Random.Range(-jitter, jitter), Random.Range(-jitter, jitter));
			}
			line.SetPosition(i, point);
		}
	}
}
