/*
 * Turns a tk2d sprite with a collider into a touch or mouse button. Update raycasts a fresh left
 * press against the collider and starts coHandleButtonPress. That coroutine raises the static
 * capture event and scales and recolours the sprite while the pointer stays over it. It then
 * raises the release event and, if released over the button, plays a sound, sends
 * buttonPressedMessageName to targetObject and raises ButtonPressedEvent. Enabling the button
 * rescales it for resolution and grows it in from zero.
 */
using UnityEngine;
using System.Collections;

public class ButtonScript : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate (ButtonScript source);

	public event ButtonHandlerDelegate ButtonPressedEvent;
	/// <summary>
	/// Raised once per press on any button. CameraDragScript and ClickInputScript pair it with
	/// buttonReleaseEvent to count the buttons being held.
	/// </summary>
	public static event ButtonHandlerDelegate buttonCaptureEvent;
	public static event ButtonHandlerDelegate buttonReleaseEvent;

	public Camera viewCamera;
		

		
	public enum ButtonColor
	{		
		BLACK,
		GREY,
		TRANSPARENT,
		RED,
		NOCOLOUR,
	}
	
	public ButtonColor buttonColor;
	
	Color buttonDownColor;
	Color buttonUpColor;
	
    public bool stickyButton;
    public int priority = 0;
    	
    public string buttonPressedMessageName = string.Empty;
    public GameObject targetObject;
    public float targetScale = 1.1f;
    public float scaleTime = 0.05f;
    public float pressedWaitTime = 0.3f;
    public bool escapeButton;

	tk2dBaseSprite sprite;
	bool buttonDown = false;

	public bool scaleForLowRes;
	Vector3 originalScale;
	Vector3 defaultScale;
	float scaleLowRes = 1f;
	
	void Awake()
	{
		originalScale = transform.localScale;	
		ResolutionChanged ();
	}
	
	/// <summary>
	/// Also reached by name through GlobalScripts.BroadcastToAll when the screen size changes. It
	/// rebuilds defaultScale from the scale saved in Awake, so repeated calls never compound.
	/// </summary>
	void ResolutionChanged ()
	{
		if (scaleForLowRes)
			scaleLowRes = GlobalScripts.ScaleForLowRes ();
		else
			scaleLowRes = 1f;
					
		defaultScale = originalScale * scaleLowRes;

		transform.localScale = defaultScale;			
	}
	
	// Use this for initialization
	void Start ()
	{		
		if (viewCamera == null)
		{
			Transform ancestor = transform;
			
			while (ancestor &&  ancestor.GetComponent<Camera>() == null)
				ancestor = ancestor.parent;
					
			if (ancestor && ancestor.GetComponent<Camera>() != null)
					viewCamera = ancestor.GetComponent<Camera>();
			
			if (viewCamera == null)
				viewCamera = Camera.main;		
		}

		sprite = GetComponent<tk2dBaseSprite>();
		
		if (buttonColor == ButtonColor.BLACK) {
			buttonUpColor = Color.black;
			buttonDownColor = Color.red;
		}
		else if (buttonColor == ButtonColor.GREY) {
			buttonUpColor = new Color (0.2f, 0.2f, 0.2f, 1f);			
			buttonDownColor = Color.red;
		}
		else if (buttonColor == ButtonColor.RED) {
			buttonUpColor = Color.red;			
			buttonDownColor = new Color (1f, 0.2f, 0.2f, 1f);
		}
		else if (buttonColor == ButtonColor.NOCOLOUR) {
			buttonUpColor = Color.white;			
			buttonDownColor = Color.white;
		}
		else 
		{
			// TRANSPARENT and any other value not listed use half-alpha black, which turns
			// half-alpha red while held.
			buttonUpColor = new Color (0f, 0f, 0f, 0.5f);
			buttonDownColor = new Color (1f, 0f, 0f, 0.5f);			
		}
							
		sprite.color = buttonUpColor;
	}
	
   void OnEnable ()
   {
			
		ResolutionChanged ();
		StartCoroutine (Show ());
   }
   
	/// <summary>
	/// Scales from startScale to endScale times defaultScale over scaleTime seconds, one step per
	/// frame. The loop stops before t reaches 1, so the last assignment lands exactly on endScale;
	/// at 0.05 seconds and 60 frames a second this takes about three frames.
	/// </summary>
	IEnumerator coScale (Vector3 defaultScale, float startScale, float endScale)
	{
		Vector3 scale = defaultScale;
		float s = 0;
		while (s < scaleTime)
		{										
			float t = Mathf.Clamp01 (s/scaleTime);
			float scl = Mathf.Lerp (startScale, endScale, t);
			scale = defaultScale * scl;
			transform.localScale = scale;			
			s += Time.deltaTime;
			yield return 0;		
		}

		transform.localScale = defaultScale * endScale;		
	}
   
	IEnumerator coHandleButtonPress ()
	{
		// buttonDown stays true for the whole coroutine, including the pressedWaitTime delay, so
		// Update cannot start a second press on this button.
		buttonDown = true;
		bool buttonPressed = true;
		
		if (buttonCaptureEvent != null)
			buttonCaptureEvent (this);
		
		if (targetScale != 1f)
		{			
			yield return StartCoroutine (coScale (defaultScale, 1f, targetScale));
		}		
		
		AudioOneShot.instance.PlayButtonDown ();
		sprite.color = buttonDownColor;
		
   		// While the button is held it tracks whether the pointer is still over it. Leaving shrinks
   		// and uncolours it; coming back scales it up and replays the down sound.
   		while (Input.GetMouseButton(0))
   		{
			Ray mouseRay = viewCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit mouseHit;
			bool colliderHit = GetComponent<Collider> ().Raycast (mouseRay, out mouseHit, 100000000.0f);
			if (buttonPressed && !colliderHit)
			{
				if (targetScale != 1f)
				{
					yield return StartCoroutine (coScale (defaultScale, targetScale, 1f));
				}
	   			sprite.color = buttonUpColor;
	   			buttonPressed = false;
			}
			else if (!buttonPressed && colliderHit)
			{
				if (targetScale != 1f)
				{
					yield return StartCoroutine (coScale (defaultScale, 1f, targetScale));
				}
				AudioOneShot.instance.PlayButtonDown ();			
	   			sprite.color = buttonDownColor;
	   			buttonPressed = true;
			}
		
			yield return 0;
		}

		// The release event fires whether or not the press counts, which keeps listeners' capture
		// counts balanced.
		if (buttonReleaseEvent != null)
			buttonReleaseEvent (this);
			
		if (buttonPressed)
		{

			if (targetScale != 1f)
			{
				yield return StartCoroutine (coScale (defaultScale, targetScale, 1f));
			}
						
			
			AudioOneShot.instance.PlayButtonPressed ();	
			if (!stickyButton)
				sprite.color = buttonUpColor;
			if (targetObject)
			{
				targetObject.SendMessage (buttonPressedMessageName);
			}	

			if (ButtonPressedEvent != null)
				ButtonPressedEvent (this);	
				
			if (!stickyButton)
			{
				// Non-sticky buttons go back to the up colour after the wait. Sticky ones keep the
				// down colour until Unstick is called.
				yield return new WaitForSeconds (pressedWaitTime);
				sprite.color = buttonUpColor;	
			}
		}

		buttonDown = false;
	}
		
	public void Unstick ()
	{
		sprite.color = buttonUpColor;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Buttons with a priority below the global one ignore both clicks and the escape key.
		if (priority < GlobalSingleton.inst.buttonPriority)
			return;
		
		if (!buttonDown && Input.GetMouseButtonDown(0) && GetComponent<Collider>() != null)
		{
			Ray mouseRay = viewCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit mouseHit;
			if (GetComponent<Collider>().Raycast(mouseRay, out mouseHit, 100000000.0f))
			{
				this.StartCoroutine (coHandleButtonPress ());
			}
		}
		
		// The escape key sends the message at once, with no sound, scaling or events.
		if (escapeButton)
			if (Input.GetKeyDown ("escape"))
				targetObject.SendMessage (buttonPressedMessageName);
	}
	
	public IEnumerator Hide ()
	{	
		yield return StartCoroutine (coScale (defaultScale, targetScale, 0f));					
		gameObject.SetActive (false);
	}
	
	IEnumerator Show ()
	{
		yield return StartCoroutine (coScale (defaultScale, 0f, 1f));			
		if (GetComponent<Collider>() == null)
		{
			// The collider is added only after the grow-in, with depth 0.25 and a height of at
			// least 0.2.
			BoxCollider colliderButton = gameObject.AddComponent<BoxCollider>();				
			Vector3 size = colliderButton.size;
			size.z = 0.25f;
			size.y = Mathf.Max (size.y, 0.2f);		
			colliderButton.size = size;
		}		
		buttonDown = false;
	}
}
