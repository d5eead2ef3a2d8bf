/*
 * Fills one row of the tournament rating table and opens a player profile from it. Init switches
 * the backgrounds to a highlight sprite for the player's own row and removes the info sprite
 * unless CanShowInfo is set. Clicking info asks the server for that row's user and builds an
 * opponent from the reply. A profile window then opens for that opponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TournamentResultsLineInfo : MonoBehaviour
{
	public UILabel labelplace;
	public UILabel labelname;
	public UILabel labelscore;
	public UILabel labelmedal;

	public UISlicedSprite spriteBg1;
	public UISlicedSprite spriteBg2;
	public UISprite spriteInfo;
	public UISlicedSprite spriteBg3;

	internal bool CanShowInfo = false;
	internal int UserId = 0;
	internal bool IsOwnLine = false;
	
	void OnInfoClick()
	{
		// A UserId of 0 means the row has no user, so no request is sent.
		if (UserId == 0) return;
		PlayerInfoPacket packet = new PlayerInfoPacket(UserId.ToString());
		ServerHandler.QueuePacket(packet, new EventHandler(OnGetUserProfile));
	}

	void OnGetUserProfile(object sender, EventArgs e)
	{
		if (sender == null)
		{
			return;
		}
		if (this == null) return;
		CharacterInfo opponent = new CharacterInfo(EPoliticalSide.opponent);
		opponent.CreateBag();
		Dictionary<string, object> data = (Dictionary<string, object>)sender;
		// Stays empty when the reply has no user key, leaving the opponent with only its new bag.
		Dictionary<string, object> data1 = new Dictionary<string, object>();
		if (data.ContainsKey("user"))
		{
			data1 = (Dictionary<string, object>)data["user"];
			opponent.ApplyTable(data1, false);
		}
		if (data.ContainsKey("user_items"))
		{
			opponent.ApplyItemsFromServer(data);
		}

        GameObject obj = World.LoadGuiObjectWithSnap("GUIInterface/GUIPlayerProfile", PanelNames.GetAnotherObjectContainer(), true, true);
		if (obj == null)
		{
			return;
		}
		UserProfileHandler profile = obj.GetComponent<UserProfileHandler>();
		if (profile == null)
		{
			return;
		}
		profile.SetPlayer(opponent);
		profile.LockSendMessage = true;
	}
	
	internal void Init()
	{
		if (IsOwnLine)
		{
			spriteBg1.spriteName = "c_gre";
			spriteBg2.spriteName = "c_gre";
			spriteBg3.spriteName = "c_gre";
		}
		if (!CanShowInfo)
		{
			// Destroys only the sprite component, not its game object.
			Destroy(spriteInfo);
		}
	}
}
