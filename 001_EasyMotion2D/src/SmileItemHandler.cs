/*
 * On click, sends its sprite name upward as the selected smile, then toggles the picker.
 */
using UnityEngine;

public class SmileItemHandler : MonoBehaviour {
	
	public UISprite sprite;
	
	void Start () {
	
	}
	
	void OnClick()
	{
		gameObject.SendMessageUpwards("OnSelectSmile", sprite.spriteName);
		gameObject.SendMessageUpwards("OnSmileClick");
	}
}
