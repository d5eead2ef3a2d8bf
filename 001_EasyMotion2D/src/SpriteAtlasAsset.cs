/*
 * Unity asset pairing an array of sprites with a single Texture2D.
 */
using UnityEngine;

public class SpriteAtlasAsset : ScriptableObject
{
	public Sprite[] sprites = new Sprite[0];

	public Texture2D texture;
}
