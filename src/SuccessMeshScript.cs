/*
 * Builds a flat rectangle mesh in Awake, 2 × width wide and 2 high, centred on the origin; with
 * width 3 it spans x from -3 to 3.
 */
using UnityEngine;

public class SuccessMeshScript : MonoBehaviour
{
	public float width;

	void Awake()
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		System.Collections.Generic.List<Vector3> vList = new System.Collections.Generic.List<Vector3>();
		System.Collections.Generic.List<Vector2> uvList = new System.Collections.Generic.List<Vector2>();
		System.Collections.Generic.List<int> tList = new System.Collections.Generic.List<int>();
		
		vList.Add(new Vector3(-width, -1, 0)); // 0
		vList.Add(new Vector3(-width, 1, 0)); // 1
		vList.Add(new Vector3(width, 1, 0)); // 2
		vList.Add(new Vector3(width, -1, 0)); // 3

		// Every UV is (0, 0), so the whole quad samples a single texel.
		uvList.Add(new Vector2(0.0f, 0));
		uvList.Add(new Vector2(0.0f, 0));
		uvList.Add(new Vector2(0.0f, 0));
		uvList.Add(new Vector2(0.0f, 0));
		
		// Two triangles, wound clockwise as seen from the -z side, which Unity renders as the
		// front face.
		tList.Add(0);
		tList.Add(1);
		tList.Add(2);
		
		tList.Add(2);
		tList.Add(3);
		tList.Add(0);

		// Vertices are assigned before triangles so the triangle indices refer to vertices that
		// already exist.
		meshFilter.mesh.vertices = vList.ToArray();
		meshFilter.mesh.uv = uvList.ToArray();
		meshFilter.mesh.triangles = tList.ToArray();
	}
}
