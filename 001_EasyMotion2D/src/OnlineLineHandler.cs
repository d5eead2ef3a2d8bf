/*
 * Holds one online-player row's labels and id; Init turns both sliced sprites to c_gre when that
 * id equals the current character's user id.
 */
using UnityEngine;

public class OnlineLineHandler : MonoBehaviour
{
	public UILabel PlayerPosition;

	public UILabel PlayerName;

	public int PlayerID;

    public UISlicedSprite sprite1;
    public UISlicedSprite sprite2;

	internal void Init()
	{
        if (PlayerID == World.GetCharacter().m_UserID_int)
        {
            sprite1.spriteName = "c_gre";
            sprite2.spriteName = "c_gre";
        }
	}
}
