/*
 * Holds one friend entry and fills it from a server dictionary, deciding which user id belongs to
 * the other player and which social network the entry comes from. FriendEvents pairs a friend with
 * a list of events. Friend also builds its own UI row under a table, sends a Tango invite and
 * opens the Tango message dialog for itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendEvents
{
	public Friend friend;
	public ArrayList eventsList;

	public FriendEvents(object eventsList, Friend friend)
	{
		// The cast turns null into null and throws InvalidCastException for anything that is not
		// an ArrayList.
		this.eventsList = (ArrayList)eventsList;
		this.friend = friend;
	}
}


public class Friend
{
	public string gameName;
	public string gameId;

	public string socialName;
	public string socialId;

	public string gameAvatar;
	public Texture2D socialAvatar;
	public string socialAvatarUrl;
	
	public ESocialType socialType;

	public bool confirmedFriendship;
	public bool inGame;

	public EGender gender;
	public ERace race;
	public int level;
	public int bodyID;

	public List<string> tangoSupportedPlatforms;
	public bool isMyFriend;

	public Friend()
	{
		gameName = string.Empty;
		gameId = string.Empty;
		
		socialName = string.Empty;
		socialId = string.Empty;
		
		gameAvatar = string.Empty;
		socialAvatarUrl = string.Empty;
		socialAvatar = null;
		
		gender = EGender.male;
		race = ERace.human;
		level = 1;
		
		tangoSupportedPlatforms = new List<string>();	
	}

	public Friend(Dictionary<string, object> dic)
	{
		// These are the same defaults as the parameterless constructor, so a null dictionary
		// returns an entry with those values.
		gameName = string.Empty;
		gameId = string.Empty;

		socialName = string.Empty;
		socialId = string.Empty;

		gameAvatar = string.Empty;
		socialAvatarUrl = string.Empty;
		socialAvatar = null;

		gender = EGender.male;
		race = ERace.human;
		level = 1;

		tangoSupportedPlatforms = new List<string>();	

		if(dic == null)
            return;
        
        string id0 = string.Empty;
        string id1 = string.Empty;
        if(dic.ContainsKey("user_id"))
            id0 = dic["user_id"].ToString();
        if(dic.ContainsKey("user_id1"))
            id1 = dic["user_id1"].ToString();

		// A friendship record names both users. If user_id is the current player, the friend is
		// user_id1. For example, player "5" with user_id "5" and user_id1 "9" gives gameId "9".
		if(id0 == World.Instance.Character.m_UserID)
            gameId = id1;
        else
            gameId = id0;

		if(dic.ContainsKey("confirmed"))
		{
			string confirmed = dic["confirmed"].ToString();
			// Only the string "1" confirms the friendship. Any other value leaves
			// confirmedFriendship false.
			if(confirmed == "1")
				confirmedFriendship = true;
		}

		if(dic.ContainsKey("name"))
			gameName = dic["name"].ToString();

		if(dic.ContainsKey("level"))
			level = (int)dic["level"];

		// A missing gender key, or any value other than "m", gives female.
		if(dic.ContainsKey("gender"))
		{
			string _gender = dic["gender"].ToString();
			if(_gender == "m")			
				gender = EGender.male;
			else
				gender = EGender.female;			
		}
		else
			gender = EGender.female;


		if(dic.ContainsKey("race"))
			race = (ERace)(int)dic["race"];

		if(dic.ContainsKey("body"))
			bodyID = (int)dic["body"];

		// The avatar name is built after gender, race and body are set. bodyID stays 0 when "body"
		// is absent.
		gameAvatar = InfoBoardTools.BuildAvatarTextureName(gender, race, bodyID);

		// The keys are checked in the order facebook, vk, tango, so when several are present the
		// last one found wins. With none of them, socialType keeps its default value.
		if(dic.ContainsKey("facebook_id"))
		{
			socialId = dic["facebook_id"].ToString();
			socialType = ESocialType.facebook;
		}
		
		if(dic.ContainsKey("vk_id"))
		{
			socialId = dic["vk_id"].ToString();
			socialType = ESocialType.vk;
		}

		if(dic.ContainsKey("tango_id"))
		{
			socialId = dic["tango_id"].ToString();
			socialType = ESocialType.tango;
		}		
	}

	/// <summary>
	/// Entries of the game type are keyed by gameId and all others by socialId. The key is prefixed
	/// with the type name, giving a form such as "vk_" followed by the id.
	/// </summary>
	public string GetCustomID()
	{
		if (this.socialType == ESocialType.game)
			return this.socialType.ToString() + "_" + this.gameId;
		else
			return this.socialType.ToString() + "_" + this.socialId;
	}
	
	internal void CreateFriendRow(Transform form, UITableChat table, Vector3 startPos, int frId, ref List<string> lstObj)
	{
		GameObject obj = UnityEngine.Object.Instantiate(form.gameObject) as GameObject;
		obj.transform.parent = table.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = startPos;
        // For example, frId 42 gives "f0000000042". With this padding, names of non-negative ids
        // up to ten digits sort in id order as strings. The same name is added to lstObj.
        obj.name = "f" + frId.ToString().PadLeft(10, '0');
		
		InfoboardFriendHandler infoboardNewField = obj.GetComponent<InfoboardFriendHandler>();
        infoboardNewField.Init(this); 

		lstObj.Add("f" + frId.ToString().PadLeft(10, '0'));
	}

	internal void InviteOnTango()
	{
        // An invite is sent only for a Tango contact with a social id, and only when Tango is in
        // use.
        if(this.socialType == ESocialType.tango && World.UseTango && !string.IsNullOrEmpty(this.socialId))
        {
            World.Instance.tango.SendInviteToFriend(this.socialId);
        }
	}

    internal void OpenTangoMessage()
    {
        GameObject current = World.LoadGuiObjectWithSnap("GUISendTangoMessage", PanelNames.GetDialogPanel(), true, true);
        // Returns quietly if the dialog does not load or has no handler.
        if(current == null)
            return;

        GUITangoSendMessageHandler handler = current.GetComponent<GUITangoSendMessageHandler>();
        if(handler == null)
            return;

        handler.Init(this);
    }
}
