/*
 * Replaces this object's shared mesh at start with a copy whose triangles and normals are
 * reversed, so its surfaces render from the other side.
 */
using UnityEngine;

public class InvertMesh : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		MeshFilter filter = this.gameObject.GetComponent<MeshFilter>();
		Mesh m = filter.sharedMesh;
		Mesh n = new Mesh();
		n.vertices = m.vertices;
		int[] triangles = m.triangles;
		for (int i = 0; i < triangles.Length; i += 3) {
			// Swapping each triangle's first and third index reverses its winding order.
			int temp = triangles[i + 0];
			triangles[i + 0] = triangles[i + 2];
			triangles[i + 2] = temp;
		}
		n.triangles = triangles;
		Vector3[] normals = m.normals;
		for (int i=0;i<normals.Length;i++)
			normals[i] = -normals[i];
		n.normals = normals;
		n.uv = m.uv;
		n.uv2 = m.uv2;
		n.RecalculateBounds();
		filter.sharedMesh = n;
	}
}
