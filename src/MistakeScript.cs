/*
 * Shows a small marker where a mistake happened and plays a sound if sfx is on. The marker fades
 * out over about one second and then hides. Awake builds a 0.2-unit quad that maps the full
 * texture and leaves it hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MistakeScript : MonoBehaviour
{
	public Transform groupGlobal;

	private SaveDataScript saveDataScript;
	private MeshRenderer meshRenderer;
	private AudioSource audioSource;
	private bool mistakeInProgress = false;
	// Use this for initialization
	private void Awake ()
	{
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		audioSource = gameObject.GetComponent<AudioSource>();
		meshRenderer.enabled = false;
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		List<Vector3> vertexlist = new List<Vector3>();
		List<Vector2> uvlist = new List<Vector2>();
		List<int> trilist = new List<int>();
		float size = 0.1f;
		vertexlist.Add(new Vector3(-size,-size,0));
		vertexlist.Add(new Vector3(-size,size,0));
		vertexlist.Add(new Vector3(size,size,0));
		vertexlist.Add(new Vector3(size,-size,0));
		uvlist.Add(new Vector2(0,0));
		uvlist.Add(new Vector2(0,1));
		uvlist.Add(new Vector2(1,1));
		uvlist.Add(new Vector2(1,0));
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
		
	public IEnumerator ShowMistake(Vector3 screenPosition)
	{
		// A call made while a fade is running returns at once, so quick repeated mistakes neither
		// restart nor stack the marker.
		if (mistakeInProgress)
		{
			yield break;
		}
		mistakeInProgress = true;
		if(saveDataScript.globalData.sfx)
			audioSource.Play();
		// The colour comes from the material, so only its alpha is animated and its RGB stays as
		// set.
		Color color = meshRenderer.material.color;
		meshRenderer.enabled = true;
		// Depth is fixed at 12, while x and y come from the given position.
		screenPosition.z = 12;
		transform.position = screenPosition;
		float fade = 1.0f;
		while (fade > 0.0f)
		{
			fade -= Time.deltaTime;
			if (fade < 0.0f)
			{
				fade = 0.0f;
			}
			color.a = fade;
			meshRenderer.material.color = color;
			yield return null;
		}
		meshRenderer.enabled = false;
		mistakeInProgress = false;
	}
}
