/*
 * Fade tints this object's tk2d sprite white with the given alpha. If the object has no sprite,
 * Fade does nothing.
 */
using UnityEngine;

public class FadeSpriteScript : MonoBehaviour {

	private tk2dSprite _sprite;

	void Awake () {
		_sprite = gameObject.GetComponent<tk2dSprite>();
	}
	
	void Fade (float fade) {
		if (_sprite != null)
			_sprite.color = new Color(1, 1, 1, fade);
	}
}
