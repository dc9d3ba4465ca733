/*
 * Drives one tile of a dim×dim rotating picture puzzle. Init records the four
 * position-and-rotation poses that count as solved, cuts the tile's UV window, and places the tile
 * in its home cell. A caller moves it with StartDrag, Drag every frame, then DragEnd. DragEnd only
 * proposes a cell; SpringBack then animates to whatever the public currentPosRot holds. Rotate
 * turns the tile in 90° steps. isInCorrectPosition stores which solved pose matches, or -1, and
 * static events report grab and release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleGamePieceScript : MonoBehaviour {
	
	public delegate void PuzzleHandlerDelegate();
	public static event PuzzleHandlerDelegate puzzleGrabEvent;
	public static event PuzzleHandlerDelegate puzzleReleaseEvent;
	
	public Camera guiCamera;
	
	public GameObject highlightPiece;
	
	private float size;
	
	private int dim;
	
	/// <summary>
	/// A dragged tile grows to 115% of its size.
	/// </summary>
	private Vector3 dragScale = new Vector3(1.15f, 1.15f, 1.15f);
	
	public PosRot currentPosRot;
	private PosRot[] correctPosRot;
	/// <summary>
	/// This holds -1 when no pose matches, otherwise the index 0–3 of the matching entry in
	/// correctPosRot.
	/// </summary>
	public int isInCorrectPosition;
	
	private Vector3 dragOrigin;
	
	/// <summary>
	/// dragging stops a running spring-back. rotating makes spring-back aim at a lifted z.
	/// springingback stops the rotation from lowering z when it finishes.
	/// </summary>
	private bool dragging;
	private bool rotating;
	private bool springingback;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Init (int dim, float size, int x, int y, Material material) {
		
		// Entry r is the tile's home cell after the whole picture is turned r quarter-turns,
		// paired with rotation r. For dim 4 and home (0,3), the entries are (0,3), (3,3), (3,0)
		// and (0,0).
		correctPosRot = new PosRot[4];
		
		correctPosRot[0].x = x;
		correctPosRot[0].y = y;
		correctPosRot[0].rot = 0;
		
		correctPosRot[1].x = y;
		correctPosRot[1].y = dim-x-1;
		correctPosRot[1].rot = 1;
		
		correctPosRot[2].x = dim-x-1;
		correctPosRot[2].y = dim-y-1;
		correctPosRot[2].rot = 2;
		
		correctPosRot[3].x = dim-y-1;
		correctPosRot[3].y = x;
		correctPosRot[3].rot = 3;
		
		
		// The tile starts solved at rotation 0, which matches the isInCorrectPosition value of 0
		// set below.
		currentPosRot = correctPosRot[0];
		
		
		CreateMesh (dim, size, x, y);
		
		gameObject.GetComponent<MeshRenderer>().material = material;
		
		dragging = false;
		springingback = false;
		
		isInCorrectPosition = 0;
		
	}
	
	private void CreateMesh (int indim, float inScreenSize, int x, int y) {
		
		dim = indim;
		
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		var vertices = new List<Vector3>();
		var uv = new List<Vector2>();
		var triangles = new List<int>();
		
		// Size is half a cell. Cell centres are 2·size apart.
		size = inScreenSize / dim;
		
		vertices.Add (new Vector3(-size, -size, 0));
		vertices.Add (new Vector3(-size, size, 0));
		vertices.Add (new Vector3(size, size, 0));
		vertices.Add (new Vector3(size, -size, 0));
		// For dim 4 and cell (1,2), the tile shows u from 0.25 to 0.5 and v from 0.5 to 0.75 of
		// the texture.
		float p = 1/((float)dim);
		uv.Add (new Vector2(p*x, p*y));
		uv.Add (new Vector2(p*x, p*(y+1)));
		uv.Add (new Vector2(p*(x+1), p*(y+1)));
		uv.Add (new Vector2(p*(x+1), p*y));

		triangles.Add(0);
		triangles.Add(1);
		triangles.Add(2);
		
		triangles.Add(2);
		triangles.Add(3);
		triangles.Add(0);

  		meshFilter.mesh.vertices = vertices.ToArray();
  		meshFilter.mesh.uv = uv.ToArray();
  		meshFilter.mesh.triangles = triangles.ToArray();
  		
  		// The centre is size·(2x−(dim−1)). With dim 4 and size 0.8, x 0 gives −2.4 and x 3 gives
  		// 2.4, so the grid is centred on the parent.
  		transform.localPosition = new Vector3 (size*x*2-(dim-1)*size, size*y*2-(dim-1)*size, 0);
		
	}
	
	public void Highlight (bool set) {
		
		if (set) {
			highlightPiece.SetActive(true);
			// The highlight is re-parented to this tile and reset, so it follows the tile's drag,
			// scale and rotation at a z offset of -0.1.
			highlightPiece.transform.parent = transform;
			highlightPiece.transform.localPosition = new Vector3 (0, 0, -0.1f);
			highlightPiece.transform.localScale = Vector3.one;
			highlightPiece.transform.localRotation = Quaternion.identity;
		}
		else {
			highlightPiece.SetActive(false);
			
		}
		
	}
	
	public bool StartDrag (int inx, int iny) {
		// Only the cell the tile currently occupies can start a drag. The drag origin is that
		// cell's centre, lifted to z -0.1.
		if (inx == currentPosRot.x && iny == currentPosRot.y) {
			
			dragOrigin = new Vector3 (size*currentPosRot.x*2-(dim-1)*size, size*currentPosRot.y*2-(dim-1)*size, -0.1f);
			dragging = true;
			
			if (puzzleGrabEvent != null) {
				puzzleGrabEvent ();
			}
			
			return true;
		}
		else {
			return false;
		}
	}
	
	public bool IsHover (int inx, int iny) {
		return (inx == currentPosRot.x && iny == currentPosRot.y);
	}
	
	public void Drag (Vector3 offset) {
		if (dragging) {
			// Each call closes half the gap to the target position and a fifth of the gap to
			// dragScale, so the easing speed depends on how often Drag is called.
			transform.localPosition = Vector3.Lerp (transform.localPosition, dragOrigin + offset, 0.5f);
			transform.localScale = Vector3.Lerp (transform.localScale, dragScale, 0.2f);
		}
	}	
	
	public PosRot DragEnd () {
		
		// If no drag is in progress, the current pose comes back unchanged and no release event
		// fires.
		if (!dragging) {
			return currentPosRot;			
		}
		
		if (puzzleReleaseEvent != null) {
			puzzleReleaseEvent ();
		}
			
		
		dragging = false;

		// This searches every cell for the nearest centre by squared distance. It snaps only when
		// that distance is under size² + 0.25; for size 0.8 that limit is 0.89, about 0.94 units.
		// Otherwise the current cell is kept. The rotation is never changed here.
		float minDist = 9999999;
		int posx = -1;
		int posy = -1;
		
		for (int x = 0; x < dim; x++) {
			for (int y = 0; y < dim; y++) {
				
				float dist = (transform.localPosition - new Vector3 (size*x*2-(dim-1)*size, size*y*2-(dim-1)*size, 0)).sqrMagnitude;
				
				if (dist < minDist) {
					minDist = dist;
					posx = x;
					posy = y;
					
				}
				
	
				
			}
		}

		PosRot outPosRot = currentPosRot;
		if (minDist < (size*size )+ 0.25f) {
			outPosRot.x = posx;
			outPosRot.y = posy;
		}
		return outPosRot;
		
		
	}
	
	public void SpringBack () {	
		// Correctness is read from currentPosRot, so the caller sets the accepted cell before
		// calling this.
		isInCorrectPosition = IsInCorrectPosition ();
		StartCoroutine (SpringBackCoroutine());
	}
	
	public IEnumerator SpringBackCoroutine () {
		
		springingback = true;
		
		Vector3 oldPosition = transform.localPosition;
		// A tile not clearly lifted starts from z -0.01 and settles to 0, or to -0.1 while a
		// rotation is running.
		if (oldPosition.z > -0.020f) {
			oldPosition.z = -0.010f;
		}
		Vector3 newPosition = new Vector3 (size*currentPosRot.x*2-(dim-1)*size, size*currentPosRot.y*2-(dim-1)*size, 0);
		
		Vector3 oldScale = transform.localScale;
		
		float timer = 0;
		
		// The timer runs at double speed, for about half a second. A new drag ends the loop at
		// once and hands the position back to Drag.
		while (timer < 1 && !dragging) {
		
			timer += Time.deltaTime*2;
			if (timer > 1) {
				timer = 1;			
			}
			
			float smoothTimer = GlobalScripts.EaseInOut (timer);
			if (rotating) {
				Vector3 rp = newPosition;
				rp.z = -0.1f;
				transform.localPosition = Vector3.Lerp (oldPosition, rp, smoothTimer);
			}
			else {
				transform.localPosition = Vector3.Lerp (oldPosition, newPosition, smoothTimer);
			}
			
			transform.localScale = Vector3.Lerp (oldScale, Vector3.one, smoothTimer);
				
			yield return null;
		}
		
		springingback = false;
		
	}
	
	public void Rotate () {
		
		// Clicks during a turn are ignored, so the rotation advances by only one step per
		// animation.
		if (rotating) {
			return;
		}
		currentPosRot.rot++;
		if (currentPosRot.rot >= 4) {
			currentPosRot.rot = 0;
		} 	
		isInCorrectPosition = IsInCorrectPosition ();
		
		
		StartCoroutine (RotateCoroutine());
	}
	
	
	
	private IEnumerator RotateCoroutine () {
		
		Quaternion oldRotation = transform.localRotation;
		// The target angle is 90·(4−rot): rot 1 gives 270°, or −90°, and rot 0 gives 360°, which
		// is the identity. Each step turns the tile a quarter clockwise.
		Quaternion newRotation = Quaternion.Euler (new Vector3(0,0,90*(4-currentPosRot.rot)));
		
		// The tile is lifted to z -0.1 for the 0.25-second turn.
		Vector3 p = transform.localPosition;
		p.z = -0.1f;
		transform.localPosition = p;
		
		
		rotating = true;
		
		float timer = 0;
		
		while (timer < 1) {
		
			timer += Time.deltaTime*4;
			if (timer > 1) {
				timer = 1;			
			}
			
			float smoothTimer = GlobalScripts.EaseInOut (timer);
			
			transform.localRotation = Quaternion.Lerp (oldRotation, newRotation, smoothTimer);
				
			yield return null;
		}
		
		// The z value goes back to 0 only when neither a drag nor a spring-back is controlling the
		// position.
		if (!dragging && !springingback) {
			p = transform.localPosition;
			p.z = 0f;
			transform.localPosition = p;
		}
		
		rotating = false;
		
	}
	
	/// <summary>
	/// This snaps straight to currentPosRot.rot with no animation, for when the rotation has been
	/// set directly.
	/// </summary>
	public void UpdateInitialRotation () {
		transform.localRotation = Quaternion.Euler (new Vector3(0,0,90*(4-currentPosRot.rot)));
		isInCorrectPosition = IsInCorrectPosition ();
	}
	
	
	private int IsInCorrectPosition () {
		
		
		// This returns the index of the first solved pose equal to the current one.
		for (int i = 0; i < 4; i++) {
			if (currentPosRot == correctPosRot[i]) {
				return i;
			}
		}
			
		return -1;
		
	}
	
	/// <summary>
	/// The tile shrinks to zero over half a second and is then deactivated.
	/// </summary>
	public IEnumerator Hide () {
		

		float timer = 0;
		
		while (timer < 1) {
		
			timer += Time.deltaTime*2;
			if (timer > 1) {
				timer = 1;			
			}
			
			float smoothTimer = GlobalScripts.EaseInOut (timer);

			
			transform.localScale = Vector3.Lerp (Vector3.one, Vector3.zero, smoothTimer);
				
			yield return null;
		}
		
		gameObject.active = false;
		
	}
	
}
