/*
 * Drives an orthographic camera over a patchwork on the z = 0 plane. One or two fingers, or the
 * mouse if no touch has been seen, pan by keeping the touched world point under them; two fingers
 * pinch-zoom, and the scroll wheel zooms too. Timed zooms set zoomFrom, zoomTo, scrollFrom and
 * scrollTo and reset zoomTimer to 0. Until the timer reaches 1, Update eases between these values
 * and crossfades the title background, and manual input is ignored. A non-zero buttonCaptureCount,
 * fed by button and pause events, also blocks manual input.
 */
using UnityEngine;

public class CameraDragScript : MonoBehaviour
{

	public GameObject titleBackground;
	Material titleBackgroundMaterial;
	
	public TouchTracker touchTracker;
	
	/// <summary>
	/// Corners of the box the camera position is clamped into, set by SetPatchworkSize. Both are
	/// zero until then, so the camera is pulled to the origin.
	/// </summary>
	Vector3 patchworkEdgeClampBL;
	Vector3 patchworkEdgeClampTR;
	/// <summary>
	/// Marks that there is no drag anchor; its z of -1 sets it apart from ground points, which lie
	/// at z = 0.
	/// </summary>
	Vector3 invalidTouchDown;
	Vector3 touchDownPosition;
	Vector3 smoothDampVelocity = Vector3.zero;
	float touchDownSize;
	int lastFingerCount;
	
	Vector3[] currentScreenTouchPosition;

	Plane groundPlane;
	
	float sizeSmoothDampVelocity = 0f;
		 
	float zoomFrom;
	float zoomTo;
	float zoomTimer = 1f;
	Vector3 scrollFrom;
	Vector3 scrollTo = Vector3.zero;
	float zoomSpeed = 1f;
	bool zoomOutIn;
	
	float cameraZoomMin = 1f;
	float cameraZoomMax = 3.2f;

	Camera thisCamera;
	
	public bool gameActive = false;

	Color backgroundColorTitle;
	Color backgroundColorPatchwork;
	Color nextBackgroundColorPatchwork;
	
	bool touched;
	int lastScreenWidth;
	int lastScreenHeight;

	/// <summary>
	/// Starts at 1, so panning, scroll zoom and double-click zoom stay off until a release or
	/// unpause event brings it to zero.
	/// </summary>
	int buttonCaptureCount = 1;

	// Use this for initialization
	void Start ()
	{			
		Vector3 planeNormal = new Vector3 (0f, 0f, 1f);
		Vector3 planePoint = new Vector3 (0f, 0f, 0f);
		groundPlane = new Plane (planeNormal, planePoint);

		currentScreenTouchPosition = new Vector3[2];
		currentScreenTouchPosition[0] = Vector3.zero;
		currentScreenTouchPosition[1] = Vector3.zero;
		
		thisCamera = GetComponent<Camera>();
		backgroundColorTitle = thisCamera.backgroundColor;
		backgroundColorPatchwork = nextBackgroundColorPatchwork = Color.black;
		
		touchDownPosition = invalidTouchDown = new Vector3 (0, 0, -1);
	}
	
	public void SetTitleBackground (GameObject goTitleBackground, Color colorBackground)
	{
		titleBackground = goTitleBackground;
		titleBackgroundMaterial = titleBackground.GetComponent<MeshRenderer>().material;
		backgroundColorTitle = thisCamera.backgroundColor = colorBackground;
	}
		
	void Update ()
	{
		CheckForResolutionChange ();
				
		float distanceToPlane;
						
		bool buttonCaptured = false;
		if (buttonCaptureCount != 0)
			buttonCaptured = true;

		if (buttonCaptured)
		{
			touchDownSize = 0f;
			touchDownPosition = invalidTouchDown;
		}
					
		Vector3 centrePointCurrentScreenTouches = Vector3.zero;
		int fingerCount = 0;
		bool updateFingerCount = false;

		foreach (Touch touch in Input.touches)
		{		
			// Only fingers that touchTracker maps to ids 0 and 1 count; a third finger is ignored.
			int fingerID = touchTracker.GetFingerId (touch.fingerId);		
			if (fingerID == 0 || fingerID == 1)
			{
				touched = true;

				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary|| touch.phase == TouchPhase.Began)
				{
					Ray screenRay = thisCamera.ScreenPointToRay (touch.position);
					groundPlane.Raycast (screenRay, out distanceToPlane);				
					centrePointCurrentScreenTouches += screenRay.GetPoint(distanceToPlane);

					currentScreenTouchPosition[fingerID] = touch.position;
					fingerCount ++;
				}
				
				if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Ended)
				{
					updateFingerCount = true;
				}
			}
		}
		// The mouse is read only while no tracked touch has ever been seen. For the mouse, a
		// change in count stands in for the touch Began and Ended phases.
		if (!touched)
		{		
			if (Input.GetMouseButton (0))
			{
				Ray screenRay = thisCamera.ScreenPointToRay (Input.mousePosition);
				groundPlane.Raycast (screenRay, out distanceToPlane);				
				centrePointCurrentScreenTouches += screenRay.GetPoint(distanceToPlane);
				fingerCount ++;
			}
			if (fingerCount != lastFingerCount)
				updateFingerCount = true;
			lastFingerCount = fingerCount;
		}
							
		if (fingerCount > 0)
			centrePointCurrentScreenTouches /= fingerCount;
					
		if (!buttonCaptured && zoomTimer == 1f)
		{				
			// When the finger count changes, the drag restarts from the new centre instead of
			// jumping. For a pinch, touchDownSize stores size times finger distance: size 2 with
			// fingers 200 pixels apart stores 400, and spreading them to 400 pixels then gives
			// size 1.
			if (updateFingerCount)
			{
				//set puctures on new touch
				if (fingerCount > 0)
					touchDownPosition = centrePointCurrentScreenTouches;
											
				if (fingerCount == 2)
					touchDownSize = thisCamera.orthographicSize * Vector3.Distance(currentScreenTouchPosition[0], currentScreenTouchPosition[1]);
				else
					touchDownSize = 0f;
			}
			else if (fingerCount > 0)
			{
				//drag pan
				if (touchDownPosition != invalidTouchDown)
					thisCamera.transform.position += touchDownPosition - centrePointCurrentScreenTouches;
			
				//zoom
				if (fingerCount == 2 && touchDownSize != 0f)
					thisCamera.orthographicSize = touchDownSize /Vector3.Distance(currentScreenTouchPosition[0], currentScreenTouchPosition[1]);
			}

			//clamping
			float clampedSize = Mathf.Clamp (thisCamera.orthographicSize, cameraZoomMin, cameraZoomMax);
			// Overshoot past the zoom limits eases back. With fewer than two fingers it uses
			// SmoothDamp; during a pinch it closes a fraction of the gap each frame, 0.5 at the
			// lower limit and 0.8 at the upper.
			if (fingerCount < 2)
				thisCamera.orthographicSize = Mathf.SmoothDamp (thisCamera.orthographicSize, clampedSize, ref sizeSmoothDampVelocity, 0.08f);
			else						
				thisCamera.orthographicSize = Mathf.Lerp (thisCamera.orthographicSize, clampedSize, (clampedSize == cameraZoomMin ? 0.5f : 0.8f));
		}
		
		if (!buttonCaptured && zoomTimer == 1 && Input.GetAxis ("Mouse ScrollWheel") != 0f)
		{
			// Zooms by 35 percent of the current size times the axis value; an axis of 0.1 at size
			// 2 gives 1.93.
			thisCamera.orthographicSize -= (Input.GetAxis ("Mouse ScrollWheel") * thisCamera.orthographicSize * 0.35f);
			thisCamera.orthographicSize = Mathf.Clamp (thisCamera.orthographicSize, cameraZoomMin, cameraZoomMax);
		}
			
		//deal with zooming
		if (zoomTimer < 1)
		{
			// zoomSpeed is progress per second, so 0.5 takes two seconds and 0.25 takes four.
			zoomTimer += Time.deltaTime * zoomSpeed;
			if (zoomTimer >= 1.0)
			{
				zoomTimer = 1f;
				zoomSpeed = 1.0f;
				zoomOutIn = false;			
			}			
			
			float easedZoomTimer = GlobalScripts.EaseInOut (zoomTimer);
			
			thisCamera.orthographicSize = Mathf.Lerp (zoomFrom, zoomTo, easedZoomTimer);
			thisCamera.transform.position = Vector3.Lerp (scrollFrom, scrollTo, easedZoomTimer);
			
			if (zoomOutIn)
				thisCamera.orthographicSize += 10 -10*Mathf.Cos (zoomTimer * Mathf.PI * 2f);
									
			// Between sizes 4 and 10, the title background and camera colour fade from the
			// patchwork colour toward the title colours; size 7 gives t = 0.5. Above 10, the next
			// patchwork colour is adopted so the fade back uses it.
			if (thisCamera.orthographicSize < 4f)
			{				
				titleBackground.SetActive (false);
			}
			else if (thisCamera.orthographicSize > 10f)
			{
					backgroundColorPatchwork = nextBackgroundColorPatchwork;
			}
			else
			{
				titleBackground.SetActive (true);
				
				float zoom = Mathf.Clamp (thisCamera.orthographicSize, 4f, 10f);
				float t = (zoom -4f)/6f;
				
							
				titleBackgroundMaterial.color = Color.Lerp (backgroundColorPatchwork, Color.white, t);
				thisCamera.backgroundColor = Color.Lerp (backgroundColorPatchwork, backgroundColorTitle, t);
			}
		}
			
		//edge clamping
		Vector3 targetPosition = Vector3.Max (thisCamera.transform.position, patchworkEdgeClampBL);
		targetPosition = Vector3.Min (targetPosition, patchworkEdgeClampTR);
		
		// With no fingers down the camera eases back into the box; during a drag it closes half
		// the gap each frame.
		if (fingerCount == 0)
			thisCamera.transform.position = Vector3.SmoothDamp( thisCamera.transform.position, targetPosition, ref smoothDampVelocity, 0.08f);
		else
			thisCamera.transform.position = Vector3.Lerp (thisCamera.transform.position, targetPosition, 0.5f);
	}
	
	public void SetPatchworkBackgroundColor (Color color)
	{
		nextBackgroundColorPatchwork = color;
	}
	
	public void SetPatchworkSize (Vector2 patchworkSizeInPixels)
	{	
		// A 4096 by 4096 patchwork on a 16:9 screen puts the corners at ±3.2 and gives
		// cameraZoomMax = max(3.2, 1.8) × 1.15 = 3.68. The result is never below cameraZoomMin.
		patchworkEdgeClampTR = new Vector3 (patchworkSizeInPixels.x/1280f, patchworkSizeInPixels.y/1280f, 0);
		patchworkEdgeClampBL = new Vector3( -patchworkEdgeClampTR.x, -patchworkEdgeClampTR.y, 0);
		
		float aspectRatio = (float)GlobalSingleton.inst.screenWidth/GlobalSingleton.inst.screenHeight;
		float changeInHeight = 3.2f * patchworkSizeInPixels.y/4096f;
		float changeInWidth = 3.2f / aspectRatio * patchworkSizeInPixels.x/4096f;
								
		cameraZoomMax = Mathf.Max (changeInHeight, changeInWidth) * 1.15f;
				
		if (cameraZoomMax < cameraZoomMin)
			cameraZoomMax = cameraZoomMin;
	}
	
	void CheckForResolutionChange ()
	{
		// The stored size starts at zero, so this also broadcasts on the first frame.
		if (GlobalSingleton.inst.screenWidth != lastScreenWidth || GlobalSingleton.inst.screenHeight != lastScreenHeight)
		{
			GlobalScripts.BroadcastToAll ("ResolutionChanged");
			lastScreenWidth = GlobalSingleton.inst.screenWidth;
			lastScreenHeight = GlobalSingleton.inst.screenHeight;
		}
	}
	
	void ResolutionChanged ()
	{
		float factor = 0.5f;
		cameraZoomMin = 1.25f * factor;
	}
	
	void Zoom ()
	{
		ZoomToggle (thisCamera.transform.position);
	}
		
	void ZoomToggle (Vector3 zoomPoint)
	{			
		scrollFrom = transform.position;
			
		zoomFrom = thisCamera.orthographicSize;

		// Uses exact equality: only a camera sitting at cameraZoomMin zooms out to the whole
		// patchwork. Any other size zooms in to the minimum at zoomPoint, clamped into the box.
		if (zoomFrom == cameraZoomMin)
		{
			zoomTo = cameraZoomMax;
			scrollTo = new Vector3 (0, 0, 0); 
		}
		else
		{
			zoomTo = cameraZoomMin;
			scrollTo = Vector3.Max (zoomPoint, patchworkEdgeClampBL);
			scrollTo = Vector3.Min (scrollTo, patchworkEdgeClampTR);  		
		}
		
		zoomTimer = 0;
	}

	void ZoomOut()
	{
		zoomFrom = thisCamera.orthographicSize;
		scrollFrom = transform.position;
		zoomTo = cameraZoomMax;
		scrollTo = new Vector3 (0, 0, 0); 
		zoomTimer = 0;
	}
	
	public void ZoomOutInSlow ()
	{
		zoomOutIn = true;
		zoomSpeed = 0.25f;
		ZoomOut ();
	}
	
	public void ZoomOutSlow ()
	{
		zoomSpeed = 0.5f;
		ZoomOut ();
	}
	
	void ZoomTitleSlow ()
	{
		ZoomTitleSpeed (0.33f);
	}
	
	void ZoomTitle()
	{	
		ZoomTitleSpeed (0.5f);
	}
	
	void ZoomTitleSpeed (float speed)
	{
		zoomSpeed = speed;
		
		zoomFrom = thisCamera.orthographicSize;
		scrollFrom = transform.position;
		zoomTo = 22;  
		scrollTo = new Vector3 (0, 0, 0);  
		zoomTimer = 0; 		
	}
	
   void OnEnable ()
   {
        ButtonScript.buttonCaptureEvent += onButtonCaptureEvent;
        ButtonScript.buttonReleaseEvent += onButtonReleaseEvent;        
        FlowControllerScript.gamePauseEvent += onGamePauseEvent;	
        ClickInputScript.doubleClickEvent += onDoubleClickEvent;
   }
   
    void OnDisable ()
    {
        ButtonScript.buttonCaptureEvent -= onButtonCaptureEvent;
        ButtonScript.buttonReleaseEvent -= onButtonReleaseEvent;                
        FlowControllerScript.gamePauseEvent -= onGamePauseEvent;
        ClickInputScript.doubleClickEvent -= onDoubleClickEvent;
    }

    void onButtonCaptureEvent (ButtonScript source)
    {
    	buttonCaptureCount++;
    }
    
    void onButtonReleaseEvent (ButtonScript source)
    {
    	buttonCaptureCount--;
    }				

    void onGamePauseEvent (bool pause)
    {
    	// A pause counts as one more capture and blocks manual input until the game is unpaused.
    	if (pause)
    		buttonCaptureCount++;
    	else
    		buttonCaptureCount--;
    }
    
   	void onDoubleClickEvent (Vector3 position)
   	{
   		if (buttonCaptureCount != 0)
   			return;
   			
		scrollFrom = transform.position;
			
		zoomFrom = thisCamera.orthographicSize;

		if (zoomFrom == cameraZoomMin)
		{
			zoomTo = cameraZoomMax;
			scrollTo = new Vector3 (0, 0, 0); 
		}
		else
		{
			zoomTo = cameraZoomMin;
			


		
			// Shifting by the ground point under the click minus the one under the screen centre
			// ends the zoom with the clicked point centred.
			Ray middleScreenRay = thisCamera.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0));		
			float distanceToPlane;
			float middleDistanceToPlane;
			groundPlane.Raycast (middleScreenRay, out middleDistanceToPlane);								
			


		
			Ray doubleClickScreenRay = thisCamera.ScreenPointToRay (position);		
			groundPlane.Raycast (doubleClickScreenRay, out distanceToPlane);								
								
			scrollTo = scrollFrom + doubleClickScreenRay.GetPoint (distanceToPlane) - middleScreenRay.GetPoint (middleDistanceToPlane);
		
			scrollTo = Vector3.Max (scrollTo, patchworkEdgeClampBL);
			scrollTo = Vector3.Min (scrollTo, patchworkEdgeClampTR);  		
		}
		
		zoomTimer = 0;
   	}
}
