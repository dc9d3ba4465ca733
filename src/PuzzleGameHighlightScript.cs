/*
 * Builds the quad for a puzzle-cell highlight. It uses the same size formula as the puzzle pieces,
 * so a piece built with the same dim and screenSize is covered exactly.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleGameHighlightScript : MonoBehaviour {
	
	public PuzzleGameHighlightScript() {
		
	}
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Init (int dim, float screenSize) {
		
		
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		var vertices = new List<Vector3>();
		var uv = new List<Vector2>();
		var triangles = new List<int>();
		
		// Size is half the cell width. For screenSize 6.4 and dim 4 it is 1.6, so the quad is 3.2
		// units across.
		float size = screenSize / dim;
		
		vertices.Add (new Vector3(-size, -size, 0));
		vertices.Add (new Vector3(-size, size, 0));
		vertices.Add (new Vector3(size, size, 0));
		vertices.Add (new Vector3(size, -size, 0));
		uv.Add (new Vector2(0,0));
		uv.Add (new Vector2(0,1));
		uv.Add (new Vector2(1,1));
		uv.Add (new Vector2(1,0));
		
		triangles.Add(0);
		triangles.Add(1);
		triangles.Add(2);
		
		triangles.Add(2);
		triangles.Add(3);
		triangles.Add(0);

  		meshFilter.mesh.vertices = vertices.ToArray();
  		meshFilter.mesh.uv = uv.ToArray();
  		meshFilter.mesh.triangles = triangles.ToArray();
  		
	}

}
