/*
 * Works like the single-quad patchwork script, but splits the 6.4-unit square into a 4×4 grid.
 * Each object draws one 1.6-unit tile, placed by id, and loads only its own numbered slice of the
 * picture. A tile whose slice does not load gets no texture and a clear colour. Its Show and Hide
 * still switch shaders and take the same time as the other tiles, but they leave the colour
 * untouched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatchworkMeshX4Script : MonoBehaviour {

	/// <summary>
	/// Ids 0 to 15 fill the grid. Id 16 would give left 3.2, which places the tile outside the 6.4
	/// square.
	/// </summary>
	public int id;
	public Shader fadeShader;
	public Shader solidShader;
	
	void Awake () {
		if (fadeShader == null) {
			fadeShader = Shader.Find ("Unlit/TransparentWithColorPremultiplied");
		}
		if (solidShader == null) {
			solidShader = Shader.Find ("Unlit/TransparentPremultiplied");
		}
  		
		// make udim mesh
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		var vertices = new List<Vector3>();
		var uv = new List<Vector2>();
		var triangles = new List<int>();
		
		// Each tile is a quarter of the 6.4-unit side of the single-quad version.
		float width = 1.6f;
		float height = 1.6f;
       	// id must be set before Awake runs. Integer division gives the column and modulo gives the
       	// row; each tile is 1.6 units and the grid spans -3.2 to 3.2. For example, id 6 gives left
       	// -1.6 and bottom 0.
       	float left = id / 4 * width - width * 2;
       	float bottom = id % 4 * height - height * 2;
		
		vertices.Add (new Vector3(left, bottom, 0));
		vertices.Add (new Vector3(left, bottom+height, 0));
		vertices.Add (new Vector3(left+width, bottom+height, 0));
		vertices.Add (new Vector3(left+width, bottom, 0));
		
		uv.Add (new Vector2 (0,0));
		uv.Add (new Vector2 (0,1));
		uv.Add (new Vector2 (1,1));
		uv.Add (new Vector2 (1,0));
		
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

	public void LoadPatchwork (string patchworkName) {
		string resolution = "4096x16";
		// For the name "x" and id 5 the path is "PatchworkPNG/4096x16/patchwork-x.png.5".
		string texturePath = "PatchworkPNG/"+resolution+"/patchwork-"+patchworkName+".png."+id;
		Texture2D texture = Resources.Load<Texture2D>(texturePath);
		
		if (texture != null) {
			
			texture.name = "patchwork";
			
			// The scale always goes back to one, so tiles stay square whatever the slice's
			// dimensions.
			transform.localScale = Vector3.one;
			
			GetComponent<Renderer>().material.color = new Color (0,0,0,0);
			GetComponent<Renderer>().material.mainTexture = texture;
			GetComponent<Renderer>().material.mainTexture.wrapMode = TextureWrapMode.Clamp;
			GetComponent<Renderer>().material.mainTexture.filterMode = FilterMode.Trilinear;
		
		}
		else {
			
			// With no slice, the tile is left with no texture and a clear colour, and Show and
			// Hide then skip the colour changes.
			GetComponent<Renderer>().material.mainTexture = null;
			GetComponent<Renderer>().material.color = new Color (0,0,0,0);
			
		}
	}
	
	public IEnumerator Show () {
		
		// This is checked once at the start. An empty tile keeps its clear colour, but it still
		// runs the full one-second loop and the shader swaps, so it finishes alongside its
		// neighbours.
		bool textureIsNull = GetComponent<Renderer>().material.mainTexture == null;
		
		GetComponent<Renderer>().material.shader = fadeShader;
		float timer = 0;
		while (timer < 1) {
			timer += Time.deltaTime;
			if (timer > 1) {
				timer = 1;
			}
			if (!textureIsNull) {
				GetComponent<Renderer>().material.color = new Color (1,1,1,timer);
			}
			yield return null;
		}
		
		
		// The tile ends on the solid shader, as in the single-quad version.
		GetComponent<Renderer>().material.shader = solidShader;
		
	}
	
	public IEnumerator Hide () {

		// As in Show, an empty tile keeps its colour but waits out the full fade.
		bool textureIsNull = GetComponent<Renderer>().material.mainTexture == null;
		
		GetComponent<Renderer>().material.shader = fadeShader;

		float timer = 1;
		while (timer > 0) {
			timer -= Time.deltaTime;
			if (timer < 0) {
				timer = 0;
			}

			if (!textureIsNull) {
				GetComponent<Renderer>().material.color = new Color (1,1,1,timer);
			}
			
			yield return null;
		}		

		// The texture is removed, so showing this tile again needs another LoadPatchwork.
		GetComponent<Renderer>().material.mainTexture = null;
		
			
		yield return null;
	}
	
}
