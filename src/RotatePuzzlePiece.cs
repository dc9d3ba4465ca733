using UnityEngine;

public class RotatePuzzlePiece : MonoBehaviour {
	

	
	public RotatePuzzlePiece () {
		
	}
	
	// Update is called once per frame
	void Update () {		
		// Spins at 80 degrees per second, clockwise as seen from the default camera.
		transform.Rotate(Vector3.back*Time.deltaTime*80);
	}
	

	
}
