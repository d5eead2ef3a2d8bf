/*
 * A row of the online-users list: name label and gender sprite.
 */
using UnityEngine;

public class ChatOnlineElement : MonoBehaviour {

	public ChatOnlineHandler chatOnlineHandler;
		
    public UILabel labelName;
    public UISprite genderSprite;
}
