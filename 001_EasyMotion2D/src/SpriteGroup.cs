/*
 * Unity asset for one named group of sprite frames, holding a parent SpriteAsset reference.
 */
using UnityEngine;

public class SpriteGroup : ScriptableObject
{
	public Sprite[] frames = new Sprite[0];

	[HideInInspector]
	public string groupName = string.Empty;

	[HideInInspector]
	public bool isExpand = true;

	public SpriteAsset parent;
}
