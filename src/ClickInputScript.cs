/*
 * Turns left-button presses and releases into single, double and delayed single click events, each
 * carrying the position of the first press. A count of button captures, kept from ButtonScript's
 * static events, cancels clicks while any button is held.
 */
using UnityEngine;

public class ClickInputScript : MonoBehaviour
{
	public delegate void ClickHandlerDelegate (Vector3 clickPosition);
	public static event ClickHandlerDelegate singleClickEvent;
	public static event ClickHandlerDelegate delayedSingleClickEvent;
	public static event ClickHandlerDelegate doubleClickEvent;
		
	int clickCounter;
	float clickTimer;
	Vector3 initialClickPosition;
	int buttonCaptureCount = 0;
		
	void Start()
	{
		clickCounter = 0;
		clickTimer = 0;
		buttonCaptureCount = 0;
	}
	
	void OnEnable ()
	{
		ButtonScript.buttonCaptureEvent += onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent += onButtonReleaseEvent;
	}
	
	void OnDisable ()
	{
		ButtonScript.buttonCaptureEvent -= onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent -= onButtonReleaseEvent;
	}
	
	void onButtonCaptureEvent (ButtonScript source)
	{
		buttonCaptureCount++;
	}
	
	void onButtonReleaseEvent (ButtonScript source)
	{
		buttonCaptureCount--;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (buttonCaptureCount != 0)
		{
			clickTimer = 0;
			clickCounter = 0;
			return;
		}
		
		//double finger clicks are to be treated as panning
		if (clickCounter > 0 && Input.touchCount > 1)
		{
			clickTimer = 0;
			clickCounter = 0;
			return;			
		}
		
		//panning or ignoring clicks
		if (clickCounter > 0 && Vector3.Distance (Input.mousePosition, initialClickPosition) > GlobalSingleton.inst.screenHeight * 0.05f)
		{
			clickTimer = 0;
			clickCounter = 0;
			return;
		}
				
		if (Input.GetMouseButtonDown (0))
		{
			if (clickCounter == 0)
			{
				initialClickPosition = Input.mousePosition;
			}

			clickTimer = 0;
			clickCounter++;			
		}
		else if (Input.GetMouseButtonUp (0))
		{
			if (clickCounter == 1)
			{
				if (singleClickEvent != null)
					singleClickEvent (initialClickPosition);
			}
			else if (clickCounter == 2)
			{
				if (doubleClickEvent != null)
					doubleClickEvent (initialClickPosition);
			}			
			
			// A second press within 0.15 seconds of release resets the timer and becomes a double
			// click; otherwise the delayed single click fires when the timer runs out. A third
			// quick press reaches count 3 and raises nothing.
			clickTimer = 0.15f;
		}

		if (clickTimer > 0)
		{
			clickTimer -= Time.deltaTime;
			if (clickTimer <= 0)
			{
				clickTimer = 0;			
				if (clickCounter == 1)
				{
	     			if (delayedSingleClickEvent != null)
						delayedSingleClickEvent (initialClickPosition);
				}
				
				clickCounter = 0;
			}
		}
	}
}
