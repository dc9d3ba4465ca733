/*
 * Builds one 6.4-unit square quad centred on the origin in Awake, then LoadPatchwork puts a
 * picture from Resources on it and scales the object to the picture's aspect ratio. Show and Hide
 * are coroutines, started with StartCoroutine, that fade the material colour's alpha over about
 * one second. Each fade runs on the fade shader; Show ends on the solid shader and Hide ends by
 * removing the texture. The expected order is LoadPatchwork, then Show, then later Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatchworkMeshScript : MonoBehaviour {

	public Shader fadeShader;
	public Shader solidShader;
	
	/// <summary>
	/// Any shader left unassigned is looked up by name before the mesh data is replaced.
	/// </summary>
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
		
		float width = 6.4f;
		float height = 6.4f;
       	float left = -3.2f;
       	float bottom = -3.2f;
       	
		// The corners run bottom-left, top-left, top-right, bottom-right. Triangles 0-1-2 and
		// 2-3-0 keep that clockwise order, which Unity draws as front-facing for a camera looking
		// along +z.
		vertices.Add (new Vector3(left, bottom, 0));
		vertices.Add (new Vector3(left, bottom+height, 0));
		vertices.Add (new Vector3(left+width, bottom+height, 0));
		vertices.Add (new Vector3(left+width, bottom, 0));
		
		// Each UV matches its vertex's corner, so the whole texture covers the quad exactly once.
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

  		// Vertices go in before triangles so that every triangle index already refers to an
  		// existing vertex when the triangles are assigned.
  		meshFilter.mesh.vertices = vertices.ToArray();
  		meshFilter.mesh.uv = uv.ToArray();
  		meshFilter.mesh.triangles = triangles.ToArray();
	}

	public void LoadPatchwork (string patchworkName) {
		Debug.Log ("PatchworkMeshScript::LoadPatchwork:"+patchworkName);
		string resolution = "4096";
		// For the name "x" the path is "PatchworkPNG/4096/patchwork-x".
		string texturePath = "PatchworkPNG/"+resolution+"/patchwork-"+patchworkName;
		Texture2D texture = Resources.Load<Texture2D>(texturePath);
		Debug.Log(texture.width + "," + texture.height);
		
		// The scale is reset first so that an earlier non-square picture leaves no stretch. A
		// 2048×4096 texture gives an x scale of 0.5, and a square one keeps (1,1,1).
		transform.localScale = Vector3.one;
		if (texture.width < texture.height) {
			transform.localScale = new Vector3((float) texture.width / texture.height, 1, 1);
		}
		else if (texture.width > texture.height) {
			transform.localScale = new Vector3(1, (float) texture.height / texture.width, 1);
		}
		
		texture.name = "patchwork";
		
		// The colour starts as clear black. Show then overwrites it with white at rising alpha.
		GetComponent<Renderer>().material.color = new Color (0,0,0,0);
		GetComponent<Renderer>().material.mainTexture = texture;
		// Clamp keeps edge texels from wrapping around, and trilinear filtering blends between mip
		// levels.
		GetComponent<Renderer>().material.mainTexture.wrapMode = TextureWrapMode.Clamp;
		GetComponent<Renderer>().material.mainTexture.filterMode = FilterMode.Trilinear;
		
	}
	
	public IEnumerator Show () {
		GetComponent<Renderer>().material.shader = fadeShader;
		float timer = 0;
		// The timer grows by frame time and is clamped, so the last frame writes alpha exactly 1
		// after about one second at any frame rate.
		while (timer < 1) {
			timer += Time.deltaTime;
			if (timer > 1) {
				timer = 1;
			}
			GetComponent<Renderer>().material.color = new Color (1,1,1,timer);
			yield return null;
		}
		
		
		GetComponent<Renderer>().material.shader = solidShader;
		
	}
	
	public IEnumerator Hide () {

		GetComponent<Renderer>().material.shader = fadeShader;

		float timer = 1;
		// This mirrors Show from alpha 1 down to 0. Afterwards the texture is dropped, so a later
		// Show without LoadPatchwork has nothing to draw, and the final yield ends the coroutine
		// one frame later.
		while (timer > 0) {
			timer -= Time.deltaTime;
			if (timer < 0) {
				timer = 0;
			}

			GetComponent<Renderer>().material.color = new Color (1,1,1,timer);
			
			yield return null;
		}		



		GetComponent<Renderer>().material.mainTexture = null;
		
		yield return null;
	}
	
}
