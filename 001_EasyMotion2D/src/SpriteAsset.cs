/*
 * Unity asset storing an array of sprite groups and an inspector-hidden expand flag.
 */
using UnityEngine;

public class SpriteAsset : ScriptableObject
{
	[HideInInspector]
	public bool isExpand = true;

	public SpriteGroup[] spriteGroups = new SpriteGroup[0];
}
