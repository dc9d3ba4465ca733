/*
 * Awake builds a single flat quad from x −4 to 4 and y −height to height. All four UVs are (0,0),
 * so the whole band shows one texel's colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorizontalMeshScript : MonoBehaviour 
{
	public float height;
	// Use this for initialization
	void Awake () 
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		List<Vector3> vertexlist = new List<Vector3>();
		List<Vector2> uvlist = new List<Vector2>();
		List<int> trilist = new List<int>();
		vertexlist.Add(new Vector3(-4,-height,0));
		vertexlist.Add(new Vector3(-4,height,0));
		vertexlist.Add(new Vector3(4,height,0));
		vertexlist.Add(new Vector3(4,-height,0));
		uvlist.Add(new Vector2(0,0));
		uvlist.Add(new Vector2(0,0));
		uvlist.Add(new Vector2(0,0));
		uvlist.Add(new Vector2(0,0));	
		trilist.Add(0);
		trilist.Add(1);
		trilist.Add(2);
		trilist.Add(2);
		trilist.Add(3);
		trilist.Add(0);
		meshFilter.mesh.vertices = vertexlist.ToArray();
		meshFilter.mesh.uv = uvlist.ToArray();
		meshFilter.mesh.triangles = trilist.ToArray();
	}
}
