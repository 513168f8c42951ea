/*
 * An empty component whose transform marks the point villagers wander toward.
 */
using UnityEngine;

public class Village : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
