/*
 * Sets the cloud sprite's name, but only when a sprite is assigned and the name is non-empty.
 */
using UnityEngine;

public class TaskBtnHandler : MonoBehaviour 
{
	[SerializeField] UISprite           m_CloudSprite;
	
	
	void SetCloudSprite( string str)
	{
		if ( m_CloudSprite != null && !string.IsNullOrEmpty(str) )
		{
			m_CloudSprite.spriteName = str;
		}
	}
	

	void Start () 
	{
	
	}
	

	void Update () 
	{
	
	}
}
