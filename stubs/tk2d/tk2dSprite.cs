// Stand-in for 2D Toolkit's sprites: a sprite id over the sprite names that the scene gives the sprite, and a tint.
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string[] spriteNames = new string[0];
	public int spriteId;
	public Color color = Color.white;

	public string CurrentSpriteName { get { return spriteId >= 0 && spriteId < spriteNames.Length ? spriteNames[spriteId] : ""; } }

	public int GetSpriteIdByName (string name) { return Array.IndexOf (spriteNames, name); }

	public void SetSprite (string name) { spriteId = GetSpriteIdByName (name); }
}

public class tk2dSprite : tk2dBaseSprite
{
}
