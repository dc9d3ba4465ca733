/*
 * Places the object at one of nine anchor points of the screen safe area, converted to world space
 * through overrideCamera, which falls back to Camera.main. It then adds worldOffset, scaled for
 * low resolution when scaleForLowRes is set, plus small fixed edge offsets. This runs on enable,
 * also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode] public class ScreenAnchorScript : MonoBehaviour {
	/// <summary>
	/// Row-major: value divided by 3 is the row (top, middle, bottom), modulo 3 the column; e.g.
	/// LowerRight is 8, row 2, column 2.
	/// </summary>
	public enum Anchor
	{
		UpperLeft,      UpperCenter,    UpperRight,
		MiddleLeft,     MiddleCenter,   MiddleRight,
		LowerLeft,      LowerCenter,    LowerRight
	}

	public Camera overrideCamera;
	public Anchor anchor = Anchor.MiddleCenter;
	public Vector2 worldOffset;
	public bool scaleForLowRes;

	private float offsetTop;
	private float offsetBottom;
	private float offsetLeft;
	private float offsetRight;

	void Awake() {
		if (overrideCamera == null) {
			overrideCamera = Camera.main;
		}
		offsetTop = 0.05f;
		offsetBottom = 0.05f;
		offsetLeft = 0.0f;
		offsetRight = 0.0f;
	}

	void OnEnable() {
		UpdateObjectPosition();
	}

	void ResolutionChanged() {
		UpdateObjectPosition();
	}

	void UpdateObjectPosition() {

		Rect safeArea = Screen.safeArea; 
		
		float scaleForLowResMultiplier = 1.0f;
		if (scaleForLowRes) {
			scaleForLowResMultiplier = GlobalScripts.ScaleForLowRes();
		}
		// The original z is restored after the screen-to-world conversion, so only x and y move.
		float worldZ = transform.position.z;

		float screenY = 0f;
		float screenX = 0f;
		Vector2 additionalOffset = new Vector2(0f,0f);

		// Work out Y based on whether row 0,1,2
		switch ((int)anchor/3)
		{
			case 0:
				screenY = safeArea.y + safeArea.height;
				// Top anchors are shifted down by offsetTop in world units.
				additionalOffset.y = -offsetTop;
				break;
			case 1:
				screenY = safeArea.y + safeArea.height * 0.5F;
				break;
			case 2:
				screenY = safeArea.y + offsetBottom;
				additionalOffset.y = offsetBottom;
				break;
		}

		// Work out X based on whether col 0,1,2
		switch ((int)anchor % 3)
		{
			case 0:
				screenX = safeArea.x + offsetLeft;
				additionalOffset.x = offsetLeft;
				break;
			case 1:
				screenX = safeArea.x + safeArea.width * 0.5F;
				break;
			case 2:
				screenX = safeArea.x + safeArea.width - offsetRight;
				additionalOffset.x = -offsetRight;
				break;
		}

		Vector3 screenPos = new Vector3(screenX, screenY, 0.0f);
		Vector3 worldPos = overrideCamera.ScreenToWorldPoint(screenPos);
		worldPos.x += worldOffset.x * scaleForLowResMultiplier + additionalOffset.x;
		worldPos.y += worldOffset.y * scaleForLowResMultiplier + additionalOffset.y;
		worldPos.z = worldZ;
		transform.position = worldPos;
	}
}
