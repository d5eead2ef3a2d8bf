/*
 * Serialized pairing of a provider with its button sprite. Disabling it tints the sprite grey and
 * makes the collider a trigger.
 */
using System;
using UnityEngine;

[Serializable]
class AuthVisSys
{
	[SerializeField]
	internal AuthProvider m_AuthType = AuthProvider.count;
	
	[SerializeField]
	private UIWidget m_Sprite;
	
	private bool isTouchable = true;
	
	internal bool GetIsEnabled()
	{
		return isTouchable;
	}
	
	internal void SetEnabled(bool value)
	{
		isTouchable = value;
		if(m_Sprite != null)
		{
			m_Sprite.color = value ? Color.white : Color.grey;
			
			m_Sprite.collider.isTrigger = !isTouchable;
		}
	}
}
