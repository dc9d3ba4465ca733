/*
 * Draws a full-screen white overlay through OnGUI that fades from opaque to clear over about two
 * seconds, because the timer advances at half of deltaTime. Flash restarts the fade and runs on
 * Awake and on every enable. Once alpha reaches zero, nothing is drawn until the next Flash.
 */
using UnityEngine;

public class FlashScreenScript : MonoBehaviour {
	
	Texture2D _texture;
	float _alpha = 1.0f;
	bool _done;

	float _timer;

	public void Flash() {
		_done = false;
		_alpha = 1.0f;
		_timer = 0.0f;		
	}

	public void Awake() {
		Flash();
	}

	public void OnEnable() {
		Flash();
	}

	public void OnGUI() {

		if (_done)
			return;

		if (_texture == null)
			_texture = new Texture2D(1, 1);		

		_texture.SetPixel(0, 0, new Color(1, 1, 1, _alpha));
		_texture.Apply();

		// OnGUI runs for several events a frame; only the repaint advances the fade.
		if (Event.current.type == EventType.Repaint)
			_timer = _timer + Time.deltaTime * 0.5f;
		
		_alpha = 1.0f - _timer;

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _texture);
		
		if (_alpha <= 0.0f)	
			_done = true;
	}

}
