/*
 * Shows online or offline state through a localized label and a status sprite, starting offline in
 * Awake.
 */
using UnityEngine;

public class OnlineFrameHandler : MonoBehaviour
{
	public UISlicedSprite frameSprite;
	public UILabel labelText;
	public UISprite statusSprite;
	
	void Awake()
	{
		SetStatus(false);
	}
	
	public void SetStatus(bool online)
	{
		labelText.text = Locale.GetText(online ? 1969 : 1970);
		statusSprite.spriteName = online ? "green_point" : "female_point";
	}
}
