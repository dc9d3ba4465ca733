/*
 * Draws a hint overlay that wanders toward a target box. Start builds a 3x3 grid of quads: the
 * centre one spans ±3.2 and samples the whole texture, and the eight around it reach out to ±256
 * and sample only texel (0,0). Show centres the object on the box and picks five random waypoints
 * that end at the box centre. Update fades the overlay in, then eases it through those waypoints
 * while shrinking it toward a size taken from the box. Hide and ShowToggle only flip hintShow;
 * Update then fades the overlay out and disables the renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintScript : MonoBehaviour
{
	public float hintAlpha = 0.75f;
	
	private Vector2 hintBoundingBoxBL;
	private Vector2 hintBoundingBoxTR;
	private float hintSize;
	private bool hintShow;
	private float hintColor;
	private MeshFilter meshFilter; 
	private MeshRenderer meshRenderer;
	private float hintTimer;
	private Vector3 hintStartScale;
	private Vector3 hintEndScale;
	private Vector3[] hintPosition;
	
	private void Start ()
	{
		hintPosition = new Vector3[5];
		hintColor = 0;

		meshFilter = gameObject.GetComponent<MeshFilter>();
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		List<Vector3> vertexlist = new List<Vector3>();
		List<Vector2> uvlist = new List<Vector2>();
		List<int> trilist = new List<int>();
		int v = 0;
		// These are the four grid edges on each axis. The inner ±3.2 matches the range Show clamps
		// its waypoints to.
		float[] base4glow = {-256.0f,-3.2f,3.2f,256.0f};
		for (int x = -1; x <= 1; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				// Each quad's corners go bottom-left, top-left, top-right, bottom-right, which
				// fits the two triangles (v,v+1,v+2) and (v+2,v+3,v).
				vertexlist.Add(new Vector3(base4glow[x+1],base4glow[y+1],0));
				vertexlist.Add(new Vector3(base4glow[x+1],base4glow[y+2],0));
				vertexlist.Add(new Vector3(base4glow[x+2],base4glow[y+2],0));
				vertexlist.Add(new Vector3(base4glow[x+2],base4glow[y+1],0));
				if (x == 0 && y == 0)
				{
					uvlist.Add(new Vector2(0.0f,0.0f));
					uvlist.Add(new Vector2(0.0f,1.0f));
					uvlist.Add(new Vector2(1.0f,1.0f));
					uvlist.Add(new Vector2(1.0f,0.0f));					
				}
				else
				{
					uvlist.Add(new Vector2(0.0f,0.0f));
					uvlist.Add(new Vector2(0.0f,0.0f));
					uvlist.Add(new Vector2(0.0f,0.0f));
					uvlist.Add(new Vector2(0.0f,0.0f));
				}
				trilist.Add(v);
				trilist.Add(v+1);
				trilist.Add(v+2);
				trilist.Add(v+2);
				trilist.Add(v+3);
				trilist.Add(v);
				v+=4;
			}
		}	
		meshFilter.mesh.vertices = vertexlist.ToArray();
		meshFilter.mesh.uv = uvlist.ToArray();
		meshFilter.mesh.triangles = trilist.ToArray();
		// The overlay starts transparent with its renderer off; Update turns it on once a hint
		// shows.
		meshRenderer.material.color = new Color(1,1,1,0);
		meshRenderer.enabled = false;
		hintShow = false;
	}
	
	public void ShowToggle()
	{
		hintShow = !hintShow;
	}
	
	public void Show(Vector2 boundingBoxBL, Vector2 boundingBoxTR)
	{
		hintBoundingBoxBL = boundingBoxBL;
		hintBoundingBoxTR = boundingBoxTR;
		Vector3 temppos = transform.position;
		temppos.x = (hintBoundingBoxBL.x + hintBoundingBoxTR.x) * 0.5f;
		temppos.y = (hintBoundingBoxBL.y + hintBoundingBoxTR.y) * 0.5f;
		transform.position = temppos;
		hintShow = true;
		hintTimer = 0;
		// Half the box diagonal times 0.4, clamped to 0.1–0.2, sets the end scale. A 0.5 by 0.5
		// box has a half diagonal of about 0.354, which gives about 0.141.
		float distance = Vector2.Distance(temppos, hintBoundingBoxBL);
		float scale = Mathf.Clamp(distance * 0.4f, 0.1f, 0.2f);
		float startScale = 0.7f;
		hintStartScale = new Vector3(startScale,startScale,startScale);
		hintEndScale = new Vector3(scale,scale,scale);
		// The random spread shrinks with i: ±1.26, ±0.945, ±0.63, ±0.315 and 0. The last waypoint
		// is therefore the box centre, clamped to ±3.2.
		for (int i = 0; i < 5; i++)
		{
			hintPosition[i] = temppos;
			float pos = startScale - (startScale*i/4.0f);
			pos *= 1.8f;
			hintPosition[i].x += Random.Range(-pos,pos);
			hintPosition[i].y += Random.Range(-pos,pos);
			hintPosition[i].x = Mathf.Clamp(hintPosition[i].x,-3.2f,3.2f);
			hintPosition[i].y = Mathf.Clamp(hintPosition[i].y,-3.2f,3.2f);
		}
	}
	
	public void Hide()
	{
		hintShow = false;
	}
	
	private void Update()
	{
		if (hintShow)
		{
			// hintColor is exactly 0 only before the first show or after a full fade-out, so that
			// is when the renderer gets switched on.
			if (hintColor == 0)
			{
				meshRenderer.enabled = true;
			}
			if (hintColor < 1)
			{
				hintColor += Time.deltaTime;
				if (hintColor >= 1)
				{
					hintColor = 1;
				}
				meshRenderer.material.color = new Color(1,1,1,hintColor * hintAlpha);
			}
			if (hintTimer < 1) 
			{
				// At 0.02 per second, the path takes about 50 seconds to finish.
				hintTimer += Time.deltaTime * 0.02f;
				if (hintTimer >= 1)
				{
					hintTimer = 1;
				}
				// At the end the overlay snaps to the last waypoint and keeps the scale from the
				// frame before.
				if (hintTimer ==1)
				{
					transform.localPosition = hintPosition[4];
				}
				else
				{
					// hintTimer times 4 picks one of four segments between waypoints. For example,
					// 0.6 gives 2.4, which is segment 2 at an eased 0.4. Because hintTimer stays
					// below 1 here, frame+1 is at most 4.
					float msFrame = hintTimer* 4.0f;
					int frame = Mathf.FloorToInt(msFrame);
					msFrame -=  frame;
					float easeInOut = GlobalScripts.EaseInOut(msFrame);
					transform.localPosition = Vector3.Lerp (hintPosition[frame], hintPosition[frame+1], easeInOut);
					transform.localScale = Vector3.Lerp(hintStartScale, hintEndScale, (frame+easeInOut)*0.25f); 
				}
			}
		}
		else
		{
			// The fade-out takes about one second, and the renderer goes off only when the alpha
			// reaches 0.
			if (hintColor > 0)
			{
				hintColor -= Time.deltaTime;
				if (hintColor <= 0)
				{
					hintColor = 0;
					meshRenderer.enabled = false;
				}
				meshRenderer.material.color = new Color(1,1,1,hintColor * hintAlpha);
			}
		}
	}

}
