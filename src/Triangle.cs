/*
 * Builds a fan mesh from the serialized points around their centroid, in edit mode as well as play
 * mode. It assigns the mesh to the MeshFilter and, if one is present, to the MeshCollider.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class Triangle : MonoBehaviour
{
	void OnEnable()
	{
		UpdateMesh();
	}

	void OnDisable()
	{
		GetComponent<MeshFilter>().mesh = null;
		// The mesh is flagged hidden and not saved, so it is destroyed explicitly here.
		DestroyImmediate(mesh);
	}

	void Reset()
	{
		UpdateMesh();
	}

	[SerializeField]
	Vector3 normal = Vector3.back;

	[SerializeField]
	Vector3[] points = new Vector3[3];

	Mesh mesh;

	Vector3[] vertices;
	int[] triangles;
	Color[] colors;
	Vector3[] normals;

	public void UpdateMesh()
	{
		// The previous mesh is hidden and not saved too, so it goes before a new one is made.
		DestroyImmediate(mesh);
		mesh = new Mesh();
		mesh.name = "Generated Triangle Mesh";
		mesh.hideFlags = HideFlags.HideAndDontSave;

		vertices = new Vector3[points.Length + 1];
		colors = new Color[vertices.Length];
		normals = new Vector3[vertices.Length];
		triangles = new int[points.Length * 3];

		for (int i = 0; i < vertices.Length; i++)
		{
			colors[i] = Color.white;
			// Every vertex gets the same normal: the serialized normal, in the mesh's local space.
			normals[i] = normal;
		}

		Vector3 centroid = points.Aggregate(new Vector3(), (current, point) => current + point) / points.Length;
		vertices[0] = centroid;

		// The first slot of each index triple stays 0, the centroid. Example with three points:
		// 0,1,2, 0,2,3, 0,3,4. The line after the loop then changes the final index to 1, closing
		// the fan without a vertex 4.
		for (int i = 1, o = 1; i < vertices.Length; i++)
		{
			vertices[i] = points[i - 1];
			triangles[o] = i;
			triangles[o + 1] = i + 1;
			o += 3;
		}

		triangles[triangles.Length - 1] = 1;

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = new Vector2[vertices.Length];
		mesh.colors = colors;
		mesh.normals = normals;

		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null)
		{
			filter.mesh = mesh;
		}

		MeshCollider coll = GetComponent<MeshCollider>();
		if (coll != null)
		{
			coll.sharedMesh = mesh;
		}
	}
}
