/*
 * Builds a flat square mesh on this object's MeshFilter, centred on the origin in the XY plane,
 * with UVs covering the whole texture once. Start builds it only when size is non-zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateQuadMesh : MonoBehaviour
{	
    public float size = 0.0f; // Set to zero to disable creating in Start
	
	void Start()
	{
		if (size != 0.0f)
			New(size);
	}
	
	/// <summary>
	/// Corners run bottom-left, top-left, top-right, bottom-right. For example, insize 2 gives x
	/// and y from -2 to 2, which is a 4-unit square.
	/// </summary>
	void New(float insize)
	{
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();
		
		vertices.Add( new Vector3( -1.0f * insize, -1.0f * insize, 0.0f ) );
		vertices.Add( new Vector3( -1.0f * insize, +1.0f * insize, 0.0f ) );
		vertices.Add( new Vector3( +1.0f * insize, +1.0f * insize, 0.0f ) );
		vertices.Add( new Vector3( +1.0f * insize, -1.0f * insize, 0.0f ) );
		
		uvs.Add( new Vector2( 0.0f, 0.0f ) );
		uvs.Add( new Vector2( 0.0f, 1.0f ) );
		uvs.Add( new Vector2( 1.0f, 1.0f ) );
		uvs.Add( new Vector2( 1.0f, 0.0f ) );
		
		// Triangles 0-1-2 and 2-3-0 split the square along the diagonal from corner 0 to corner 2.
		// Both wind the same way, so both face the same side.
		triangles.Add(0);
		triangles.Add(1);
		triangles.Add(2);

		triangles.Add(2);
		triangles.Add(3);
		triangles.Add(0);
		
		Vector3[] verticesArray = new Vector3[vertices.Count];
		vertices.CopyTo(verticesArray);
		filter.mesh.vertices = verticesArray;
		
		Vector2[] uvsArray = new Vector2[uvs.Count];
		uvs.CopyTo(uvsArray);
		filter.mesh.uv = uvsArray;
		
		int[] trianglesArray = new int[triangles.Count];
		triangles.CopyTo(trianglesArray);
		// Triangles are assigned after the vertices because Unity rejects triangle indices beyond
		// the mesh's current vertex count.
		filter.mesh.triangles = trianglesArray;
	}
}
