/*
 * Posts item ids to shop/use/ as one comma-joined "ids" field, with models current_user;user.
 * Constructors take a raw id string, items or id strings; only the (items, _owner) one sets
 * IsOwner.
 */
using System.Collections.Generic;

using UnityEngine;

class UseItemsPacket : Packet
{
	internal UseItemsPacket (string id, bool confirm) 
	{
		m_form.AddField ("ids", id);
		// confirm is always sent here, as the text "true" or "false".
		m_form.AddField ("confirm", confirm ? "true" : "false");
	}

	internal UseItemsPacket (List<Item> items) 
	{
		string ids = string.Empty;
		// Example: ids 7 and 9 give "7,9"; an empty list gives an empty string.
		for(int i = 0; i < items.Count; i++)
		{
			ids += items[i].id;
			if(i < items.Count - 1)
				ids += ",";
		}
		
		m_form.AddField ("ids", ids);
	}

	/// <summary>
	/// Stays false unless the (items, _owner) constructor sets it.
	/// </summary>
	bool m_IsOwner;
	
	internal UseItemsPacket (List<Item> items, bool _owner) 
	{
		m_IsOwner = _owner;

		string ids = string.Empty;
		for(int i = 0; i < items.Count; i++)
		{
			ids += items[i].id;
			if(i < items.Count - 1)
				ids += ",";
		}
		
		m_form.AddField ("ids", ids);
	}


	internal UseItemsPacket (List<string> items) 
	{
		string ids = string.Empty;
		for(int i = 0; i < items.Count; i++)
		{
			ids += items[i];
			if(i < items.Count - 1)
				ids += ",";
		}
		
		if(World.UseDebugLog)
			Debug.LogError("1 use query======== " + ids);
		
		m_form.AddField ("ids", ids);
	}

	
	internal override bool IsOwner ()
	{
		return m_IsOwner;		
	}

	internal override string GetAddUrl() 
	{
		return "shop/use/";
	}

	internal override string GetModelName ()
	{
		return "current_user;user";
	}
}
