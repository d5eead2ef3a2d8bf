/*
 * Rebuilds the guild event list from server data. FillEvents destroys the rows already in the
 * table. Then, for each entry holding an "event" dictionary, FillEventLine clones the hidden
 * template into the table, picks an icon and a localized text by "action_id", fills the text's &
 * placeholders through ReplaceInText, removes unused widgets and sets the date. ReplaceInText
 * swaps a placeholder for the dictionary value or a default, optionally wrapped in a color code
 * and the "[-]" closing tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildInfoBoardTools
{
	public static void FillEvents(ArrayList list, Transform blank, UITableChat table)
	{	
		// Each existing row carries an InfoboardEventHandler, so this empties the table before
		// refilling it; GetComponentsInChildren without arguments finds only active rows.
		foreach(var it in table.GetComponentsInChildren<InfoboardEventHandler>())
		{
			GameObject.Destroy(it.gameObject);
		}
		
		// Every list item must be a Dictionary<string, object>; items without an "event" key add
		// no row.
		foreach (Dictionary<string, object> dic in list)
        {		
			if(dic.ContainsKey("event"))
			{
				FillEventLine(blank, (Dictionary<string,object>)dic["event"], table);
			}
		}
	}
	public static void FillEventLine(Transform blank, Dictionary<string, object> dic, UITableChat table)
	{
		// Create event
		GameObject go = GameObject.Instantiate(blank.gameObject) as GameObject;
		// The clone is parented to the table with a zeroed position and unit scale, so the table's
		// Reposition can place it.
		go.transform.parent = table.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		// Get event's handler
		InfoboardEventHandler it = go.GetComponent<InfoboardEventHandler>();
		
		// Get data from input dictionary
		int action_id = 0;
        // Fallback icon for rows whose action id sets none.
        string icon_string = "inf_inf";
        string shortText = string.Empty;
        string longText = string.Empty;
		
		// No branch below changes these two flags, so every row loses its accept button's parent
		// and its info button.
		int btnAccept = 0; // 0 - none, 1 - accept
		bool btnInfo = false; // true - yes, false - no
		
		// Each row is named by its creation time.
		if(dic.ContainsKey("created_at")) go.name = dic["created_at"].ToString(); 
		if(dic.ContainsKey("action_id")) action_id = (int)dic["action_id"]; 
		
		
		
		// Action ids 1 to 9 each pick an icon and a localized template; any other id destroys the
		// clone.
		switch(action_id)
		{
		case 1:// - строительство
			icon_string = "inf_bui_up";		
			longText = Locale.GetText(2223);
			// When the event has no creator name, the current guild's creator name is used
			// instead.
			ReplaceInText(dic, "creator_name", "&user", ref longText, World.CurrentGuild.creatorName, ColorManager.GetColorNGUI(EColor.playerName));
			string building = JsonUtils.Parse<string>(dic, "building_name", string.Empty);
			// The building key is passed through World.GetGuildBuildingNameByKey and colored here,
			// because ReplaceInText would insert the raw key; a missing key becomes an empty
			// string.
			longText = longText.Replace("&building", ColorManager.GetColorNGUI(EColor.playerName) + World.GetGuildBuildingNameByKey(building) + "[-]");
			// A missing level prints as "0".
			ReplaceInText(dic, "building_level", "&level", ref longText, "0", ColorManager.GetColorNGUI(EColor.level));
			break;
		case 2:// - кто чего положил в гильдию
			icon_string = "inf_gold";	
			longText = Locale.GetText(2253);
			ReplaceInText(dic, "member_name", "&user", ref longText, string.Empty, ColorManager.GetColorNGUI(EColor.playerName));
			ReplaceInText(dic, "money1", "&money1", ref longText, "0", ColorManager.GetColorNGUI(EColor.gold));
			ReplaceInText(dic, "money2", "&money2", ref longText, "0", ColorManager.GetColorNGUI(EColor.shrooms));
			break;
		case 3:// - approve request in guild
			icon_string = "inf_add";
			longText = Locale.GetText(2252);
			ReplaceInText(dic, "member_name", "&user", ref longText, string.Empty, ColorManager.GetColorNGUI(EColor.playerName));
			ReplaceInText(dic, "creator_name", "&name", ref longText, World.CurrentGuild.creatorName, ColorManager.GetColorNGUI(EColor.playerName));
			break;
		case 4:// - remove member from external request
			icon_string = "inf_delfr";
			longText = Locale.GetText(2251);
			ReplaceInText(dic, "member_name", "&user", ref longText, string.Empty, ColorManager.GetColorNGUI(EColor.playerName));
			ReplaceInText(dic, "creator_name", "&name", ref longText, World.CurrentGuild.creatorName, ColorManager.GetColorNGUI(EColor.playerName));
			break;
		case 5:// - remove member from me
			icon_string = "inf_delfr";
			longText = Locale.GetText(2254);
			ReplaceInText(dic, "member_name", "&user", ref longText, string.Empty, ColorManager.GetColorNGUI(EColor.playerName));
			break;
		case 6:// - назначен вице-лидер
			icon_string = "inf_guild_vice";
			longText = Locale.GetText(2307);
			ReplaceInText(dic, "creator_name", "&name", ref longText, World.CurrentGuild.creatorName, ColorManager.GetColorNGUI(EColor.playerName));
			ReplaceInText(dic, "alternate_name", "&user", ref longText, string.Empty, ColorManager.GetColorNGUI(EColor.playerName));
			break;
		case 7:// - снят вице-лидер
			icon_string = "inf_delfr";
			longText = Locale.GetText(2308);
			ReplaceInText(dic, "creator_name", "&name", ref longText, World.CurrentGuild.creatorName, ColorManager.GetColorNGUI(EColor.playerName));
			ReplaceInText(dic, "alternate_name", "&user", ref longText, string.Empty, ColorManager.GetColorNGUI(EColor.playerName));
			break;
		case 8:// - сделал гильдию открытой
			icon_string = "inf_guild_open";
			longText = Locale.GetText(2309);
			ReplaceInText(dic, "creator_name", "&name", ref longText, World.CurrentGuild.creatorName, ColorManager.GetColorNGUI(EColor.playerName));
			ReplaceInText(dic, "alternate_name", "&user", ref longText, string.Empty, ColorManager.GetColorNGUI(EColor.playerName));
			break;
		case 9:// - отредактировал информацию гильдии
			icon_string = "inf_guild_edit";
			longText = Locale.GetText(2310);
			ReplaceInText(dic, "creator_name", "&name", ref longText, World.CurrentGuild.creatorName, ColorManager.GetColorNGUI(EColor.playerName));
			break;
		default:
			GameObject.Destroy(go); // delete blank before assign content
			break;
		}
		
		// Hide unnecessary things
		if(btnAccept == 0)
		{
			GameObject.Destroy(it.labelButton.transform.parent.gameObject);
		}
		
		if(!btnInfo)
		{
			GameObject.Destroy(it.infoButton.gameObject);
		}
		
		// Fill event's texts
		if(shortText == string.Empty)
		{
			it.longLabel.text = longText;
			it.longLabel.eventReciever = it.transform;
			it.longLabel.functionNameOnRecalc = "OnLabelCalc";
			GameObject.Destroy(it.shortLabel.gameObject);
		}
		else
		{
			it.shortLabel.text = shortText;
			it.shortLabel.eventReciever = it.transform;
			it.shortLabel.functionNameOnRecalc = "OnLabelCalc";
			GameObject.Destroy(it.longLabel.gameObject);
		}
		
        it.icon.spriteName = icon_string;		
        // Reads "created_at" directly, so every event needs that key.
        it.dateLabel.text = ChatHandler.ConvertChatDate(dic["created_at"]);
	}
	
	/// <summary>
	/// Without a color, the value is inserted bare and no closing tag is added.
	/// </summary>
	public static bool ReplaceInText(Dictionary<string, object> dictionary, string keyInDic, string keyInText, ref string text, string defValue)
	{
		return ReplaceInText(dictionary, keyInDic, keyInText, ref text, defValue, string.Empty);
	}
	
	public static bool ReplaceInText(Dictionary<string, object> dictionary, string keyInDic, string keyInText, ref string text, string defValue, string color)
	{
		// Replace swaps every occurrence. Example: "&user left" with member_name "X" and color
		// prefix c becomes "cX[-] left" and returns true; with no member_name and default "", it
		// becomes "c[-] left" and returns false.
		if(dictionary.ContainsKey(keyInDic))
		{
			text = text.Replace(keyInText, color + dictionary[keyInDic].ToString() + (String.IsNullOrEmpty(color) ? string.Empty : "[-]"));
			return true;
		}
		text = text.Replace(keyInText, color + defValue + (String.IsNullOrEmpty(color) ? string.Empty : "[-]"));
		return false;
	}
}
