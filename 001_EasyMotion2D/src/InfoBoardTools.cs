/*
 * Turns server event, news, friend and rating records, each a string-keyed dictionary, into rows
 * of a UITableChat. Each row is a clone of a template Transform whose handler component gets
 * filled in. FillEvents first drops paired dragon events so that the player's own dragon result
 * replaces the matching global notice. It then passes each remaining event to FillEvent, which
 * uses the EKind to pick the localized text, icon, button and parameters with help from
 * GetEventText, GetName, GetReward and the key lookup tables. Event, news and friend rows record a
 * prefixed, zero-padded key in a list owned by the caller, and later calls check that list to skip
 * records already shown. The static canReturn flag is reset by FillEvents and cleared when a
 * friends-mode event has no matching friend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class InfoBoardTools
{
	/// <summary>
	/// Shared by every caller. FillEvents sets it to true on entry, and FillEvent sets it to false
	/// just before it returns false in friends mode. No member of this class reads it.
	/// </summary>
	public static System.Boolean canReturn = true;

	/// <summary>
	/// Fills the dragon placeholders in shortText from e. When e holds dragon_id, it also points
	/// the row's button at a dragon rating through the ref parameters. Every value read here with
	/// an (Int32) cast must be a boxed Int32, or the cast throws.
	/// </summary>
	private static void ApplyDragonReward(Dictionary<String,Object> e, ref String shortText, ref Int32 btnLocaleID, ref Int32 intParam, ref String strParam)
	{
		if (e != null)
		{
			if (e.ContainsKey("total_users"))
			{
				Int32 user_count = (Int32)e["total_users"];
				// Each "[xxxxxx]...[-]" pair is NGUI color markup: the value is colored, and "[-]"
				// closes the color.
				shortText = shortText.Replace("&value", "[FEA388]" + user_count + "[-]");
			}
			if (e.ContainsKey("total_money"))
			{
				Int32 prize = (Int32)e["total_money"];
				shortText = shortText.Replace("&count", "[e9b93d]" + prize + "[-]");
			}
			else
			{
				// Without total_money, &count is replaced by a plain "0" with no markup.
				shortText = shortText.Replace("&count", "0");
			}
			// extraText gathers the reward parts in a fixed order: money, money2, experience,
			// karma. Only the money part has no leading " + ". Example: with only money2 = 5,
			// extraText is " + [bb44bb]5[-] [i:i_shroo]".
			string extraText = string.Empty;
			bool canretextr = false;
			if (e.ContainsKey("money"))
			{
				canretextr = true;
				extraText += ("[e9b93d]" + e["money"].ToString() + "[-] [i:i_gold]");
			}
			if (e.ContainsKey("money2"))
			{
				canretextr = true;
				extraText += (" + [bb44bb]" + e["money2"].ToString() + "[-] [i:i_shroo]");
			}
			if (e.ContainsKey("experience"))
			{
				canretextr = true;
				extraText += (" + " + e["experience"].ToString() + "[i:i_exper]");
			}
			if (e.ContainsKey("karma"))
			{
				canretextr = true;
				extraText += (" +[a071fc] " + e["karma"].ToString() + " [-][i:i_karma]");
			}
            // With no reward key at all, extraText becomes "0". So extraText is never empty at the
            // check below, and the locale 2093 text is always appended.
            if (!canretextr)
            {
                extraText += "0";
            }
			if (extraText != string.Empty)
			{
				// The 2093 text is appended after shortText, not substituted into it. Its own
				// &value receives the reward list.
				shortText += Locale.GetText(2093).Replace("&value", extraText);
			}
			if (e.ContainsKey("dragon_id"))
			{
				// In FillEvent these refs are btnLocaleID, param and type. A dragon row therefore
				// gets a button labeled by locale 1089, carrying "dragon_rating" and the dragon
				// id.
				btnLocaleID = 1089;
				strParam = "dragon_rating";
				intParam = (Int32)e["dragon_id"];
			}
		}
	}

	/// <summary>
	/// Функция наполняет таблицу списка событий
	/// </summary>
	/// <param name="list">List of records</param>
	/// <param name="form">Prebuild item of list</param>
	/// <param name="table">List where datas must be added</param>
	/// <param name="startPos">Position where items of list must be added</param>
	/// <param name="functionName">Function name for analize press event</param>
	/// <param name="isFriends">This var is true if list is from friends</param>
	public static bool FillEvents(ArrayList list, Transform form, UITableChat table, Vector3 startPos, String functionName, Boolean isFriends, ref List<String> lstOj)
	{
		// Overload for callers without a friend; it passes null. With isFriends true, FillEvent
		// reads friend.gameId as soon as an event has opponent_id or user_id, so this overload
		// needs isFriends false for such events.
		return FillEvents(list, form, table, startPos, functionName, isFriends, ref lstOj, null);
	}

	/// <summary>
	/// Returns false as soon as one FillEvent call returns false. Rows already created for earlier
	/// events stay in the table, and later events are not rendered. Returns true otherwise,
	/// including when form is null.
	/// </summary>
	public static bool FillEvents(ArrayList list, Transform form, UITableChat table, Vector3 startPos, String functionName, Boolean isFriends, ref List<String> lstOj, Friend friend)
	{
		if (form == null)
			return true;


		InfoBoardTools.canReturn = true;

		// removeCaseList keeps, per dragon_id, the dragon event currently chosen for that dragon.
		// forAddList keeps every record that will be rendered, in input order.
		Dictionary<Int32, DragonSlot> removeCaseList = new Dictionary<Int32, DragonSlot>();
		ArrayList forAddList = new ArrayList();

		// Each entry must be a Dictionary<String, Object> whose "event" entry is another such
		// dictionary holding an Int32 "kind". The foreach cast and the unboxing throw otherwise.
		foreach (Dictionary<String, Object> item in list)
		{
			Dictionary<String, Object> e = (Dictionary<String, Object>)item["event"];
			
			Int32 class_kind = (Int32)e["kind"];
			
			// Kinds with no EKind member are dropped here, so FillEvent never receives them.
			if (!Enum.IsDefined(typeof(EKind), class_kind))
				continue;
			
			EKind m_kind = (EKind)class_kind;
			
			if (m_kind == EKind.DRAGON_LOSE
				|| m_kind == EKind.DRAGON_WIN
				|| m_kind == EKind.GLOBAL_DRAGON_FLY_OUT
				|| m_kind == EKind.GLOBAL_DRAGON_KILLED)
			{
				// All four dragon kinds require an Int32 dragon_id.
				Int32 dragon_id = (Int32)e["dragon_id"];

				// The player's own result outranks the global notice for the same dragon:
				// DRAGON_LOSE beats GLOBAL_DRAGON_FLY_OUT, and DRAGON_WIN beats
				// GLOBAL_DRAGON_KILLED. If the own result came first, the global one is skipped.
				// If the global one came first, it is taken back out and the own result is stored
				// instead. Example: FLY_OUT for dragon 7 followed by LOSE for dragon 7 leaves only
				// the LOSE record.
				if (removeCaseList.ContainsKey(dragon_id))
				{
					EKind stored = removeCaseList[dragon_id].m_kind;
					if (stored == EKind.DRAGON_LOSE && m_kind == EKind.GLOBAL_DRAGON_FLY_OUT)
						continue;
					else if (stored == EKind.GLOBAL_DRAGON_FLY_OUT && m_kind == EKind.DRAGON_LOSE)
					{
						// ArrayList.Remove matches by Equals, which for a Dictionary is reference
						// identity. So exactly the stored record object is removed, first
						// occurrence only.
						forAddList.Remove(removeCaseList[dragon_id].m_Stored);
						removeCaseList.Remove(dragon_id);
					}
					
					if (stored == EKind.DRAGON_WIN && m_kind == EKind.GLOBAL_DRAGON_KILLED)
						continue;
					else if (stored == EKind.GLOBAL_DRAGON_KILLED && m_kind == EKind.DRAGON_WIN)
					{
						forAddList.Remove(removeCaseList[dragon_id].m_Stored);
						removeCaseList.Remove(dragon_id);
					}
				}
				
				DragonSlot newItem = new DragonSlot();
				newItem.dragon_id = dragon_id;
				newItem.m_kind = m_kind;
				newItem.m_Stored = item;
				
				// For every other combination, such as two DRAGON_LOSE events for one dragon, both
				// records are rendered and the dictionary keeps the first one.
				if (!removeCaseList.ContainsKey(dragon_id))
				{
					removeCaseList.Add(dragon_id, newItem);
				}

				forAddList.Add(item);
				continue;
			}

			forAddList.Add(item);
		}



		// Second pass: renders the filtered records in their original order. The kind is unboxed
		// again because forAddList holds the raw records.
		foreach (Dictionary<String, Object> item in forAddList)
		{
			Dictionary<String, Object> e = (Dictionary<String, Object>)item["event"];
			EKind m_kind = (EKind)(Int32)e["kind"];

			Dictionary<String, Object> data = e;
			if (!FillEvent(m_kind, data, form, table, startPos, functionName, isFriends, ref lstOj, friend))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Function to fill one event line in list of records 
	/// </summary>
	public static bool FillEvent(EKind m_kind, Dictionary<String, Object> e, Transform form, UITableChat table, Vector3 startPos, String functionName, Boolean isFriends, ref List<String> lstOj)
	{
		// Overload without a friend; it forwards null, with the same isFriends restriction as the
		// FillEvents overload.
		return FillEvent(m_kind, e, form, table, startPos, functionName, isFriends, ref lstOj, null);
	}

	/// <summary>
	/// Builds one row for event e. Returns true when the row is made, and also when the event is
	/// skipped or the row cannot be completed. Returns false only in friends mode, when neither
	/// opponent_id nor user_id matches friend.gameId.
	/// </summary>
	public static bool FillEvent(EKind m_kind, Dictionary<String, Object> e, Transform form, UITableChat table, Vector3 startPos, String functionName, Boolean isFriends, ref List<String> lstOj, Friend friend)
	{
		if (form == null)
			return true;

		// The id feeds the key "e" plus the id left-padded with zeros to ten characters; id 42
		// gives "e0000000042". Only non-friend rows are checked against lstOj and added to it, so
		// friend lists never skip a record on this basis.
		String tmpKey = e["id"].ToString();

		// Skip the record if it is already on the infoboard
		if (!isFriends && lstOj.Contains("e" + tmpKey.PadLeft(10, '0')))
			return true;

		// Build up all parts of the information field

		String icoName = TextureManager.GetTexture(m_kind);
		// Only one of the two texts is shown. A non-empty strShortText wins and the long label is
		// destroyed; otherwise strLongText is shown.
		String strShortText = string.Empty;
		String strLongText = string.Empty;

		// A btnLocaleID of 0 means no action button, and the row's button container is destroyed
		// further down. locationButton is only set by the quest kinds.
		Int32 btnLocaleID = 0;
		Int32 locationButton = 0;

		Boolean showProfileButt = false;

		String type = string.Empty;
		String param2Str = string.Empty;
		
		// param, type and param2Str are stored on the row's InfoboardEventHandler for its buttons.
		// param stays -1 when the kind sets none.
		Int32 param = -1;
		
		// GetDate returns an empty string when created_at is missing or not an Int32, so the date
		// label can be blank.
		String strDate = GetDate(e);

        switch (m_kind)
        {
            #region GLOBAL_DRAGON_KILLED

            case EKind.GLOBAL_DRAGON_KILLED:

                // Needs both counts. If either is missing, the locale 2150 text is used with no
                // substitutions.
                if (e.ContainsKey("total_money") && e.ContainsKey("total_users"))
                {
                    Int32 users = (Int32)e["total_users"];
                    Int32 prize = (Int32)e["total_money"];

                    strShortText = Locale.GetText(2047).Replace("&value", "[feb7b5]" + users.ToString() + "[-]").Replace("&count", "[e9b93d]" + prize.ToString() + "[-]");
                }
                else
                {
                    strShortText = Locale.GetText(2150);
                }

                break;

            #endregion

            #region GLOBAL_DRAGON_FLY_OUT

            case EKind.GLOBAL_DRAGON_FLY_OUT:

                if (e.ContainsKey("total_users"))
                {
                    Int32 users = (Int32)e["total_users"];

                    strShortText = Locale.GetText(2233).Replace("&value", "[feb7b5]" + users.ToString() + "[-]");
                }
                else
                {
                    strShortText = Locale.GetText(2150);
                }

                // When total_money is missing, strShortText is reset to the 2150 text, replacing
                // the user count inserted just above.
                if (e.ContainsKey("total_money"))
                {
                    Int32 prize = (Int32)e["total_money"];

                    strShortText = strShortText.Replace("&count", "[feb7b5]" + prize.ToString() + "[-]");
                }
                else
                {
                    strShortText = Locale.GetText(2150);
                }

                break;

            #endregion
            
            #region FIGHT_USER_WON

            case EKind.FIGHT_USER_WON:

                // If used_boost is true, a dedicated locale text is used, with a friend or own
                // variant. Otherwise GetEventText supplies the text. Both paths fill &reward and
                // &name.
                if (e.ContainsKey("used_boost") && ((Boolean)e["used_boost"]))
                {
                    strShortText = Locale.GetText(isFriends ? 1502 : 1482).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }
                else
                {
                    strShortText = GetEventText(m_kind, e, isFriends).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }

                // Friend lists use type "fight" with the opponent id, while the own board uses
                // "arena" with the fight log id. The chosen key must be present as an Int32.
                btnLocaleID = isFriends ? 616 : 1024;
                type = isFriends ? "fight" : "arena";
                param = isFriends ? (Int32)e["opponent_id"] : (Int32)e["fight_log_id"];

                // param2Str carries the opponent name without color markup, unlike the name placed
                // in the text.
                param2Str = InfoBoardTools.GetPlainName(m_kind, e);

                break;

            #endregion

            #region FIGHT_USER_LOOSE

            case EKind.FIGHT_USER_LOOSE:

                if (e.ContainsKey("used_boost") && ((Boolean)e["used_boost"]))
                {
                    strShortText = Locale.GetText(isFriends ? 1500 : 1479).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }
                else
                {
                    strShortText = GetEventText(m_kind, e, isFriends).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }

                btnLocaleID = isFriends ? 1025 : 1024;
                type = isFriends ? "fight" : "arena";
                param = isFriends ? (Int32)e["opponent_id"] : (Int32)e["fight_log_id"];

                param2Str = InfoBoardTools.GetPlainName(m_kind, e);

                break;

            #endregion

            #region FIGHT_OPPONENT_WON

            case EKind.FIGHT_OPPONENT_WON:

                if (e.ContainsKey("used_boost") && ((Boolean)e["used_boost"]))
                {
                    strShortText = Locale.GetText(isFriends ? 1501 : 1480).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }
                else
                {
                    strShortText = GetEventText(m_kind, e, isFriends).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }

                btnLocaleID = isFriends ? 616 : 1024;
                type = isFriends ? "fight" : "arena";
                param = isFriends ? (Int32)e["opponent_id"] : (Int32)e["fight_log_id"];

                param2Str = InfoBoardTools.GetPlainName(m_kind, e);

                break;

            #endregion

            #region FIGHT_OPPONENT_LOOSE

            case EKind.FIGHT_OPPONENT_LOOSE:

                if (e.ContainsKey("used_boost") && ((Boolean)e["used_boost"]))
                {
                    strShortText = Locale.GetText(isFriends ? 1503 : 1481).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }
                else
                {
                    strShortText = GetEventText(m_kind, e, isFriends).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                }

                btnLocaleID = isFriends ? 1025 : 1024;
                type = isFriends ? "fight" : "arena";
                param = isFriends ? (Int32)e["opponent_id"] : (Int32)e["fight_log_id"];

                param2Str = InfoBoardTools.GetPlainName(m_kind, e);

                break;

            #endregion

            #region FIGHT_USER_DRAW

            case EKind.FIGHT_USER_DRAW:

                // Draws only fill &name; the button still opens the fight log through "arena".
                strShortText = GetEventText(m_kind, e, isFriends).Replace("&name", InfoBoardTools.GetName(m_kind, e));

                btnLocaleID = 1024;
                type = "arena";
                param = (Int32)e["fight_log_id"];
                
                break;

            #endregion

            #region FIGHT_ZOMBIE_USER_WON

            case EKind.FIGHT_ZOMBIE_USER_WON:

                strShortText = GetEventText(m_kind, e, isFriends).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));

                // token_items is read only when its runtime type is exactly ArrayList. Each entry
                // must hold a "user_item" dictionary; Item.FromJson turns it into an Item, whose
                // icon tag is appended to the text.
                if (e.ContainsKey("token_items") && e["token_items"].GetType() == typeof(ArrayList))
                {
                    ArrayList items = (ArrayList)e["token_items"];
                    for (Int32 i = 0; i < items.Count; i++)
                    {
                        Dictionary<String, Object> inner = (Dictionary<String, Object>)items[i];
                        
                        Item it = Item.FromJson((Dictionary<String, Object>)inner["user_item"]);
                        
                        strShortText += InfoBoardTools.GetIngredientsIco(it);
                    }
                }

                btnLocaleID = 1024;
                type = "arena";
                param = (Int32)e["fight_log_id"];
                
                break;

            #endregion

            #region FIGHT_ZOMBIE_USER_LOOSE

            case EKind.FIGHT_ZOMBIE_USER_LOOSE:

                strShortText = GetEventText(m_kind, e, isFriends).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                
                btnLocaleID = 1024;
                type = "arena";
                param = (Int32)e["fight_log_id"];
                
                break;

            #endregion

            #region FIGHT_ZOMBIE_DRAW

            case EKind.FIGHT_ZOMBIE_DRAW:

                strShortText = GetEventText(m_kind, e, isFriends).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                
                btnLocaleID = 1024;
                type = "arena";
                param = (Int32)e["fight_log_id"];
                
                break;

            #endregion

            #region FIGHT_OPPONENT_DRAW

            case EKind.FIGHT_OPPONENT_DRAW:

                strShortText = GetEventText(m_kind, e, isFriends).Replace("&name", InfoBoardTools.GetName(m_kind, e));
                
                btnLocaleID = 1024;
                type = "arena";
                param = (Int32)e["fight_log_id"];
                
                break;

            #endregion

            #region FIGHT_OPPONENT_AVOID_BATTLE

            case EKind.FIGHT_OPPONENT_AVOID_BATTLE:

                // Avoided battles show long text only, with no button and no parameter.
                strLongText = GetEventText(m_kind, e, isFriends).Replace("&name", InfoBoardTools.GetName(m_kind, e));


                break;

            #endregion

            #region FIGHT_USER_AVOID_BATTLE

            case EKind.FIGHT_USER_AVOID_BATTLE:

                strLongText = GetEventText(m_kind, e, isFriends).Replace("&name", InfoBoardTools.GetName(m_kind, e));

                break;

            #endregion

            #region SHROOMS_CAVE_SUCCESS

            case EKind.SHROOMS_CAVE_SUCCESS:

                // Cave results use the plain GetEventText string with no placeholders filled.
                strLongText = GetEventText(m_kind, e, isFriends);

                break;

            #endregion

            #region SHROOMS_CAVE_FAIL

            case EKind.SHROOMS_CAVE_FAIL:

                strLongText = GetEventText(m_kind, e, isFriends);

                break;

            #endregion

            #region QUEST_SUCCESS

            case EKind.QUEST_SUCCESS:

                // Same text and token-item handling as a won zombie fight, but the row becomes a
                // quest row.
                strShortText = GetEventText(m_kind, e, isFriends).Replace("&reward", InfoBoardTools.GetReward(m_kind, e)).Replace("&name", InfoBoardTools.GetName(m_kind, e));

                if (e.ContainsKey("token_items") && e["token_items"].GetType() == typeof(ArrayList))
                {
                    ArrayList items = (ArrayList)e["token_items"];
                    for (Int32 i = 0; i < items.Count; i++)
                    {
                        Dictionary<String, Object> inner = (Dictionary<String, Object>)items[i];

                        Item it = Item.FromJson((Dictionary<String, Object>)inner["user_item"]);

                        strShortText += InfoBoardTools.GetIngredientsIco(it);
                    }
                }

                btnLocaleID = 1024;
                type = "quest";
                // Quest rows require Int32 location and fight_log_id. locationButton ends up in
                // info.LocationID.
                locationButton = (Int32)e["location"];
                param = (Int32)e["fight_log_id"];
                // param2Str holds the full reward string, markup included, rather than a name.
                param2Str = GetReward(m_kind, e);

                break;

            #endregion

            #region QUEST_FAIL

            case EKind.QUEST_FAIL:

                strShortText = GetEventText(m_kind, e, isFriends).Replace("&name", InfoBoardTools.GetName(m_kind, e));

                btnLocaleID = 1024;
                type = "quest";
                locationButton = (Int32)e["location"];
                param = (Int32)e["fight_log_id"];

                break;

            #endregion

            #region GUARD_FINISHED

            case EKind.GUARD_FINISHED:

                strLongText = GetEventText(m_kind, e, isFriends);
				// &hours is filled only when time is present. &reward is always filled and wrapped
				// in markup; GetReward still yields the zero-gold part when money1 is missing.
				if (e.ContainsKey("time"))
				{
					strLongText = strLongText.Replace("&hours", "[feb7b5]" + e["time"].ToString() + "[-]");	
				}
				strLongText = strLongText.Replace("&reward","[feb7b5]" + GetReward(m_kind, e) + "[-]");
                break;

            #endregion

            #region GIFT

            case EKind.GIFT:

                String textGift = String.Empty;
                textGift = GetEventText(m_kind, e, isFriends);
                // With from_id, the gift shows as short text with a profile button (type
                // "profile", param from_id). Without it, the gift shows as long text with no
                // buttons. btnLocaleID stays 0 in both cases.
                if (e.ContainsKey("from"))
                {
                    textGift = textGift.Replace("&name","[FEA388]" + e["from"].ToString()+"[-]");
                }
                if(e.ContainsKey("from_id"))
                {
                    strShortText = textGift;
                    param = (Int32)e["from_id"];
                    type = "profile";
                    showProfileButt = true;
                }
                else
                {
                    strLongText = textGift;
                }
                

                break;

            #endregion

            #region LEVEL_UP

            case EKind.LEVEL_UP:

                strLongText = GetEventText(m_kind, e, isFriends);

				// &level and &value are replaced only when level is present. Within that branch, a
				// missing money4 puts "0" into &value.
				if (e.ContainsKey("level"))
				{
					strLongText = strLongText.Replace("&level","[feb7b5]" + e["level"].ToString() + "[-]");
                    if (e.ContainsKey("money4"))
                    {
                        strLongText = strLongText.Replace("&value", "[feb7b5]" + ((Int32)e["money4"]).ToString() + "[-]");
                    }
                    else
                    {
                        strLongText = strLongText.Replace("&value", "0");
                    }
				}
                break;

            #endregion

            #region MANSION_UPDATE_BLD

            case EKind.MANSION_UPDATE_BLD:

				strLongText = GetEventText(m_kind, e, isFriends);
				
				if (e.ContainsKey("level"))
				{
					strLongText = strLongText.Replace("&level", "[feb7b5]" + e["level"].ToString() +"[-]");	
				}
				if (e.ContainsKey("userbuilding"))
				{
					// Translate returns an empty string for building keys outside its table, which
					// leaves empty markup in the text.
					strLongText = strLongText.Replace("&building", "[feb7b5]" + InfoBoardTools.Translate(e["userbuilding"].ToString()) + "[-]");
				}

                break;

            #endregion

            #region GAME_WELLCOME

            case EKind.GAME_WELLCOME:

                strLongText = GetEventText(m_kind, e, isFriends);

                break;

            #endregion

            #region SHROOMS_BOUGHT

            case EKind.SHROOMS_BOUGHT:
				strLongText = GetEventText(m_kind, e, isFriends);
				// money3 must be present as an Int32. Example: money3 100 and money3_bonus 20 give
				// "100+20". A bonus of 0 or less leaves "100".
				string tempRealMoney3 = ((Int32)e["money3"]).ToString();
				if (e.ContainsKey("money3_bonus"))
				{
					Int32 temp3Bonus = (Int32)e["money3_bonus"];
					if (temp3Bonus > 0)
					{
						tempRealMoney3 += "+" + temp3Bonus.ToString();
					}
				}
                strLongText = strLongText.Replace("&value", tempRealMoney3);

                break;

            #endregion


            #region TEMP_ERN_MONEY
                
            case EKind.TEMP_ERN_MONEY:
                
                // This kind takes locale 1248 directly, because GetEventText has no case for it.
                // Without ern_money, the long text stays empty.
                if (e != null && e.ContainsKey("ern_money"))
                {
                    strLongText = Locale.GetText(1248);
                    strLongText = strLongText.Replace("&value", e["ern_money"].ToString());
                }
                
                break;

            #endregion

            #region BUILDING_EXPIRE
				
			case EKind.BUILDING_EXPIRE:
			{
				String tempBuildingType = String.Empty;
				if (e.ContainsKey("userbuilding"))
				{
					tempBuildingType = (String)e["userbuilding"];
				}
				// Only the two treasury buildings produce a text. Any other or missing building
				// leaves both texts empty, giving a row with an empty long label.
				if (tempBuildingType == EBuildings.gold_treasury.ToString())
				{
					strLongText = Locale.GetText(1249);
				}
				if (tempBuildingType == EBuildings.shrooms_treasury.ToString())
				{
					strLongText = Locale.GetText(1250);
				}
			}
			break;
			#endregion
			
			#region GLOBAL_WON_MONEY2_JACKPOT

			case EKind.GLOBAL_WON_MONEY2_JACKPOT:

				strLongText = GetEventText(m_kind, e, isFriends);
				// Both jackpot kinds share locale 1315 and differ only in kind, so their rows look
				// alike apart from the icon.
				if ((e != null) && (e.ContainsKey("username")))
				{
					strLongText = strLongText.Replace("&username", "[FEA388]" + e["username"].ToString() + "[-]");
				}

				break;

			#endregion

			#region GLOBAL_WON_MONEY1_JACKPOT

			case EKind.GLOBAL_WON_MONEY1_JACKPOT:

				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("username")))
				{
					strLongText = strLongText.Replace("&username", "[FEA388]" + e["username"].ToString() + "[-]");
				}

				break;

			#endregion
			
			#region FRIENDSHIP_CONFIRMED

			case EKind.FRIENDSHIP_CONFIRMED:

				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("user_name")))
				{
					strLongText = strLongText.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
				}

				break;

			#endregion

			#region FRIENDSHIP_CANCELED

			case EKind.FRIENDSHIP_CANCELED:
				
				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("user_name")))
				{
					strLongText = strLongText.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
				}
				
				break;
			
			#endregion

			#region FRIENDSHIP_REQUEST
			
			case EKind.FRIENDSHIP_REQUEST:
				
				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("user_name")))
				{
					strLongText = strLongText.Replace("&name", "[fea388]" + e["user_name"].ToString() + "[-]");
				}
				
				break;
			
			#endregion
			
			#region ITEM_EXPIRED
			
			case EKind.ITEM_EXPIRED:
				
				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("key")))
				{
					// The key prefix selects the text. "g_" selects locale 1903 with &gift and the
					// inf_gift_time icon. "d_" selects locale 1931 with &name and the
					// inf_discount_time icon. Anything else keeps the ITEM_EXPIRED text with
					// &potion.
					String key = e["key"].ToString();
					
					if (key.StartsWith("g_"))
					{
						strLongText = Locale.GetText(1903);
						// Both prefixed branches require an Int32 title; the catch-all branch
						// below does not.
						String title = Locale.GetText((Int32)e["title"]);
						strLongText = strLongText.Replace("&gift", "[FEA388]" + title + "[-]");
						
						icoName = "inf_gift_time";
					}
					else if (key.StartsWith("d_"))
					{
						strLongText = Locale.GetText(1931);
						String title = Locale.GetText((Int32)e["title"]);
						strLongText = strLongText.Replace("&name", "[FEA388]" + title + "[-]");
						
						icoName = "inf_discount_time";
					}
					else
					{
						String title = String.Empty;
						if (e.ContainsKey("title"))
						{
							Int32 s = 0;
							// The title's string form is parsed, so it may arrive as any type. On
							// a failed parse, s stays 0 and locale 0 is looked up.
							Int32.TryParse(e["title"].ToString(), out s);
							title = Locale.GetText(s);
						}
						
						// The fixed key table is consulted only when the locale lookup produced
						// empty text. Keys outside that table also give an empty title.
						if (title == String.Empty)
						{
							title = GetItemTitle(e["key"].ToString());
						}
						
						strLongText = strLongText.Replace("&potion", "[FEA388]" + title + "[-]");
					}
				
				}
				
				break;
			
			#endregion
			
			#region DISCOUNT_EXPIRED
			
			case EKind.DISCOUNT_EXPIRED:
				
				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("key")))
				{
					// The guard checks key, but the value read is title. Any discount event with
					// key must therefore also carry an Int32 title.
					String key = (String)Locale.GetText((Int32)e["title"]);
					
					strLongText = strLongText.Replace("&name", "[FEA388]" + key + "[-]");
				}
				
				break;
			
			#endregion
			
			#region DISCOUNT_USED
			
			case EKind.DISCOUNT_USED:
				
				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("key")))
				{
					String key = (String)Locale.GetText((Int32)e["title"]);
					
					strLongText = strLongText.Replace("&name", "[FEA388]" + key + "[-]");
				}
				
				break;
			
			#endregion
			
			#region DISCOUNT_USED_EXPIRED

			case EKind.DISCOUNT_USED_EXPIRED:

				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("key")))
				{
					String key = (String)Locale.GetText((Int32)e["title"]);

					strLongText = strLongText.Replace("&name", "[FEA388]" + key + "[-]");
				}

				break;

			#endregion

			#region YOU_INVITE

			case EKind.YOU_INVITE:

				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("user_name")))
				{
					strLongText = strLongText.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
				}

				break;

			#endregion

			#region YOU_HAVE_BEEN_INVITED
			
			case EKind.YOU_HAVE_BEEN_INVITED:
				
				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("user_name")))
				{
					strLongText = strLongText.Replace("&name", "[FEA388]" + e["user_name"].ToString() + "[-]");
				}
				
				break;
			
			#endregion


			#region REFERRAL_GAIN_MIN_LEVEL_BONUS
			
			case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
				
				strLongText = GetEventText(m_kind, e, isFriends);

				if ((e != null) && (e.ContainsKey("referal_name")))
				{
					strLongText = strLongText.Replace("&name", "[FEA388]" + e["referal_name"].ToString() + "[-]");
				}

				if ((e != null) && (e.ContainsKey("money3")))
				{
					strLongText = strLongText.Replace("&money3", e["money3"].ToString());
				}

				break;
			
			#endregion			


			#region GIFT_FROM_ADMIN
			
			case EKind.GIFT_FROM_ADMIN:
				
				strLongText = GetEventText(m_kind, e, isFriends);

				break;
			
			#endregion	

			#region MARKET_ITEM

			case EKind.MARKET_ITEM:

				strLongText = GetEventText(m_kind, e, isFriends);

				//Т.к. у события нет title - считаем его по key.
				if ((e != null) && (e.ContainsKey("key")))
				{
					// GetItemTitle covers a fixed set of keys; any other key gives an empty name
					// inside the markup.
					String key = GetItemTitle(e["key"].ToString());

					strLongText = strLongText.Replace("&potion", "[FEA388]" + key + "[-]");
				}

				break;

			#endregion

			#region MARKET_ITEM_RETURNED

			case EKind.MARKET_ITEM_RETURNED:

				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("key")))
				{
					String key = GetItemTitle(e["key"].ToString());

					strLongText = strLongText.Replace("&potion", "[FEA388]" + key + "[-]");
				}
				
				break;

			#endregion

			#region DRAGON_LOSE

			case EKind.DRAGON_LOSE:

				strShortText = GetEventText(m_kind, e, isFriends);
				if ((e != null))
				{
					// type and param are passed as strParam and intParam, so a dragon_id in e
					// gives this row the rating button.
					ApplyDragonReward(e, ref strShortText, ref btnLocaleID, ref param, ref type);

					if (e.ContainsKey("first_place_id"))
					{
						// Compares with the current character's integer user id. When the first
						// place is the player's and first_place_item is present, a
						// CurrentItemsPacket is queued. Rendering this row therefore also causes a
						// network request.
						Int32 firstId = (Int32)e["first_place_id"];
						if (firstId == World.GetCharacter().m_UserID_int && e.ContainsKey("first_place_item"))
						{
							ServerHandler.QueuePacket(new CurrentItemsPacket());
						}
					}
				}

				break;

			#endregion

			#region DRAGON_WIN

			case EKind.DRAGON_WIN:

				strShortText = GetEventText(m_kind, e, isFriends);
				if ((e != null))
				{
					ApplyDragonReward(e, ref strShortText, ref btnLocaleID, ref param, ref type);
				}
				
				break;

			#endregion

			#region TOURNAMENT_IS_FINISHED

			case EKind.TOURNAMENT_IS_FINISHED:

				strShortText = GetEventText(m_kind, e, isFriends);
				
				if (e.ContainsKey("tournament_id"))
				{
					// Without tournament_id, the row has text but no button.
					btnLocaleID = 2117;
					type = "tournament_results";
					param = (System.Int32)e["tournament_id"];
				}
				
				break;

			#endregion

			#region TOURNAMENT_WEEKLY_IS_FINISHED

			case EKind.TOURNAMENT_WEEKLY_IS_FINISHED:

				strShortText = GetEventText(m_kind, e, isFriends);

				if (e.ContainsKey("tournament_id"))
				{
					btnLocaleID = 2117;
					type = "tournament_results";
					param = (System.Int32)e["tournament_id"];
				}

				break;

			#endregion

			#region ORACUL_NOTE_EXPIRED

			case EKind.ORACUL_NOTE_EXPIRED:

				strLongText = GetEventText(m_kind, e, isFriends);

				break;

			#endregion

			#region SPONSOR_EARNED

			case EKind.SPONSOR_EARNED:

				strLongText = GetEventText(m_kind, e, isFriends);
				if ((e != null) && (e.ContainsKey("money3")))
				{
					String tempMoney3 = e["money3"].ToString();
					strLongText = strLongText.Replace("&value", "[bb44bb]" + tempMoney3 + "[-]");
				}

				break;

			#endregion

			#region GUILD_KICKED

			case EKind.GUILD_KICKED:

				strLongText = GetEventText(m_kind, e, isFriends);

				if ((e != null) && (e.ContainsKey("guild_name")))
				{
					// The guild name is colored through World.GetPlayerNameColored rather than
					// inline markup.
					strLongText = strLongText.Replace("&guild", World.GetPlayerNameColored(e["guild_name"].ToString()));
				}

				break;

			#endregion

			#region GUILD_REQUEST_ACCEPTED

			case EKind.GUILD_REQUEST_ACCEPTED:

				strLongText = GetEventText(m_kind, e, isFriends);

				if ((e != null))
				{
					if (e.ContainsKey("guild_name"))
					{
						strLongText = strLongText.Replace("&guild", World.GetPlayerNameColored(e["guild_name"].ToString()));
					}

					if (e.ContainsKey("guild_creator_name"))
					{
						strLongText = strLongText.Replace("&name", World.GetPlayerNameColored(e["guild_creator_name"].ToString()));
					}
				}

				break;

			#endregion

			#region GUILD_REQUEST_DECLINED

			case EKind.GUILD_REQUEST_DECLINED:

				strLongText = GetEventText(m_kind, e, isFriends);

				if ((e != null))
				{
					if (e.ContainsKey("guild_name"))
					{
						strLongText = strLongText.Replace("&guild", World.GetPlayerNameColored(e["guild_name"].ToString()));
					}

					if (e.ContainsKey("guild_creator_name"))
					{
						strLongText = strLongText.Replace("&name", World.GetPlayerNameColored(e["guild_creator_name"].ToString()));
					}
				}

				break;

			#endregion

			#region ITEM_EXTEND_FINISHED

			case EKind.ITEM_EXTEND_FINISHED:

				strLongText = GetEventText(m_kind, e, isFriends);

				if ((e != null))
				{
					if (e.ContainsKey("title"))
					{
						// The title is a locale id, so it must be an Int32. The resolved text is
						// colored like a player name.
						strLongText = strLongText.Replace("&item_name", World.GetPlayerNameColored(Locale.GetText((Int32)e["title"])));
					}

					if (e.ContainsKey("item_level"))
					{
						strLongText = strLongText.Replace("&level", World.GetPlayerNameColored(e["item_level"].ToString()));
					}
				}

				break;

			#endregion

		}

		// In friends mode, the friend's name comes from comparing friend.gameId, as a string, with
		// opponent_id and then user_id. A user_id match overrides an opponent_id match.
		if (isFriends)
		{
			String frName = String.Empty;
			if (e.ContainsKey("opponent_id") && friend.gameId == e["opponent_id"].ToString())
				frName = friend.gameName;
			if (e.ContainsKey("user_id") && friend.gameId == e["user_id"].ToString())
				frName = friend.gameName;

			// No match means no row is built. The shared flag is cleared and false is returned,
			// which stops FillEvents.
			if (frName == String.Empty)
			{
				InfoBoardTools.canReturn = false;
				return false;
			}

			// &friend is filled in both texts after the kind-specific replacements, whichever text
			// ends up shown.
			strLongText = strLongText.Replace("&friend", "[FEA388]" + frName + "[-]");
			strShortText = strShortText.Replace("&friend", "[FEA388]" + frName + "[-]");
		}
		
		// From loaded table we create one cell


		if (form == null)
			return true;
		
		// Each event gets its own clone of form, placed under the table at startPos with unit
		// scale.
		GameObject labelIcoLine = (GameObject)GameObject.Instantiate(form.gameObject);
		TransformTools.SetActiveRecursively(labelIcoLine, true);
		
		if (labelIcoLine == null)
			return true;
		
		labelIcoLine.transform.parent = table.transform;
		labelIcoLine.transform.localScale = Vector3.one;
		labelIcoLine.transform.localPosition = startPos;
		startPos.y -= 60;
		
		// The row is named with the padded id alone, without the "e" prefix that the lstOj key
		// carries.
		labelIcoLine.name = tmpKey.PadLeft(10, '0');
		
		InfoboardEventHandler info = labelIcoLine.GetComponent<InfoboardEventHandler>();
		
		// If the clone has no InfoboardEventHandler, it stays in the table unfilled and its key is
		// not recorded.
		if (info == null)
			return true;
		
		info.icon.spriteName = icoName;
		
		if (btnLocaleID == 0)
		{
			// Destroying the button's parent removes the whole button container. Unity's Destroy
			// takes effect at the end of the frame, so the labelButton assignment below still
			// reaches the component.
			GameObject.Destroy(info.labelButton.transform.parent.gameObject);
		}
		else
		{
			// GetComponentInChildren returns the first UIButtonMessage in the clone, which is then
			// routed to the caller's functionName.
			labelIcoLine.GetComponentInChildren<UIButtonMessage>().functionName = functionName;
		}

		if (!showProfileButt)
		{
			// The profile button survives only for gifts with from_id. Its own UIButtonMessage
			// gets the same functionName as the main button.
			GameObject.Destroy(info.infoButton.gameObject);
		}
		else
		{
			info.infoButton.GetComponentInChildren<UIButtonMessage>().functionName = functionName;
		}

		// All parameters are stored on the handler even when a button was destroyed. For a row
		// without a button, LocaleID is simply 0.
		info.labelButton.LocaleID = btnLocaleID;
		info.strParam = type;
		info.intParam = param;
		info.strParam2 = param2Str;
		info.LocationID = locationButton;
		info.dateLabel.text = strDate;
		info.isFriends = isFriends;
		
		// Whichever label is kept gets its recalculation notice sent to the row's transform under
		// the method name OnLabelCalc. The other label is destroyed.
		if (strShortText == string.Empty)
		{
			info.longLabel.text = strLongText;
			info.longLabel.eventReciever = info.transform;
			info.longLabel.functionNameOnRecalc = "OnLabelCalc";
			
			GameObject.Destroy(info.shortLabel.gameObject);
		}
		else
		{
			info.shortLabel.text = strShortText;
			info.shortLabel.eventReciever = info.transform;
			info.shortLabel.functionNameOnRecalc = "OnLabelCalc";

			GameObject.Destroy(info.longLabel.gameObject);
		}
		
		// The key is recorded only after the row is fully built, so a row that failed earlier can
		// be attempted again on a later call.
		if (!isFriends)
		{
			lstOj.Add("e" + tmpKey.PadLeft(10,'0'));
		}

        // If the table is currently inactive, the new row is deactivated too, so it does not show
        // on its own.
        if (!table.gameObject.active)
        {
            TransformTools.SetActiveRecursively(labelIcoLine, false);
        }

		return true;
	}
	
	/// <summary>
	/// Returns the inline icon tag for an ingredient or discount item, with a leading space. Keys
	/// i_001 to i_008 and d_001 to d_004 map to fixed sprites. Other keys get " [i:i_" + key + "]"
	/// only if the icon atlas has a sprite named "i_" + key; otherwise the result is empty. Any
	/// exception, such as a null item, yields an empty string.
	/// </summary>
	private static String GetIngredientsIco(Item it)
	{
		String strShortText = String.Empty;
		
		try
		{
			String currType = it.key;

			#region Типа ингредиент
			
			if (currType == "i_001")
			{
				strShortText += " [i:alch_sl_fang]";
			}
			else if (currType == "i_002")
			{
				strShortText += " [i:alch_sl_bat]";
			}
			else if (currType == "i_003")
			{
				strShortText += " [i:alch_sl_tooth]";
			}
			else if (currType == "i_004")
			{
				strShortText += " [i:alch_sl_cola]";
			}
			else if (currType == "i_005")
			{
				strShortText += " [i:alch_sl_hair]";
			}
			else if (currType == "i_006")
			{
				strShortText += " [i:alch_sl_glasses]";
			}
			else if (currType == "i_007")
			{
				strShortText += " [i:alch_sl_tail]";
			}
			else if (currType == "i_008")
			{
				strShortText += " [i:alch_sl_horn]";
			}
			else if (currType == "d_001")
			{
				strShortText += " [i:i_d_001]";
			}
			else if (currType == "d_002")
			{
				strShortText += " [i:i_d_002]";
			}
			else if (currType == "d_003")
			{
				strShortText += " [i:i_d_003]";
			}
			else if (currType == "d_004")
			{
				strShortText += " [i:i_d_004]";
			}

			#endregion

			// The atlas fallback runs only when none of the fixed keys matched.
			if (strShortText == string.Empty)
			{
				if (World.GetIconAtlas().GetListOfSprites().Contains("i_" + it.key))
				{
					strShortText += " [i:i_" + it.key + "]";
				}
			}

		}
		catch (Exception)
		{
			
		}
		
		return strShortText;
	}


	/// <summary>
	/// Maps the same alchemy keys to "[t:...]" tags with no leading space, and adds e_001. It has
	/// no d_ keys and no atlas fallback, so any unlisted key returns an empty string.
	/// </summary>
	public static string GetIngredientsIcoByKey(string key)
	{
		String strShortText = String.Empty;
	    switch (key)
	    {
	        case "i_001":
	            strShortText = "[t:alch_sl_fang]";
	            break;
	        case "i_002":
	            strShortText = "[t:alch_sl_bat]";
	            break;
	        case "i_003":
	            strShortText = "[t:alch_sl_tooth]";
	            break;
	        case "i_004":
	            strShortText = "[t:alch_sl_cola]";
	            break;
	        case "i_005":
	            strShortText = "[t:alch_sl_hair]";
	            break;
	        case "i_006":
	            strShortText = "[t:alch_sl_glasses]";
	            break;
	        case "i_007":
	            strShortText = "[t:alch_sl_tail]";
	            break;
	        case "i_008":
	            strShortText = "[t:alch_sl_horn]";
	            break;
            case "e_001":
                strShortText = "[t:i_essence]";
                break;
	    }
		
		return strShortText;
	}
	
	
	/// <summary>
	/// Maps a kind to its base locale text. Several kinds use a different id on friend lists. Kinds
	/// with no case here, such as GLOBAL_DRAGON_KILLED or BUILDING_EXPIRE, return an empty string,
	/// and FillEvent sets their text itself or leaves it empty.
	/// </summary>
	private static String GetEventText(EKind m_kind, Dictionary<String, Object> e, Boolean isFriends)
	{
		String strShortText = string.Empty;
		
		switch (m_kind)
		{
		case EKind.FIGHT_USER_WON:
			strShortText = Locale.GetText(isFriends?1347:1013);
			break;
		case EKind.FIGHT_USER_LOOSE:
			strShortText = Locale.GetText(isFriends?1348:1014);
			break;
		case EKind.FIGHT_OPPONENT_WON:
			strShortText = Locale.GetText(isFriends?1347:1015);
			break;
		case EKind.FIGHT_OPPONENT_LOOSE:
			strShortText = Locale.GetText(isFriends?1348:1016);
			break;
		case EKind.FIGHT_USER_DRAW:
			strShortText = Locale.GetText(1090);
			break;
		case EKind.FIGHT_ZOMBIE_USER_WON:
			strShortText = Locale.GetText(1013);
			break;
		case EKind.FIGHT_ZOMBIE_USER_LOOSE:
			strShortText = Locale.GetText(1014);
			break;
		case EKind.FIGHT_ZOMBIE_DRAW:
			strShortText = Locale.GetText(1090);
			break;
		case EKind.FIGHT_OPPONENT_DRAW:
			strShortText = Locale.GetText(1091);
			break;
		case EKind.SHROOMS_CAVE_SUCCESS:
			strShortText = Locale.GetText(1017);
			break;
		case EKind.SHROOMS_CAVE_FAIL:
			strShortText = Locale.GetText(1018);
			break;
		case EKind.QUEST_SUCCESS:
			strShortText = Locale.GetText(1019);
			break;
		case EKind.QUEST_FAIL:
			strShortText = Locale.GetText(1020);
			break;
		case EKind.GUARD_FINISHED:
			strShortText = Locale.GetText(1021);
			break;
		case EKind.GIFT:
			strShortText = Locale.GetText(1022);
			break;
		case EKind.LEVEL_UP:
			strShortText = Locale.GetText(isFriends?1350:1094);
			break;
		case EKind.FIGHT_USER_AVOID_BATTLE:
			strShortText = Locale.GetText(1095);
			break;
		case EKind.FIGHT_OPPONENT_AVOID_BATTLE:
			strShortText = Locale.GetText(1096);
			break;
		case EKind.MANSION_UPDATE_BLD:
			strShortText = Locale.GetText(isFriends?1349:1097);
			break;
		case EKind.GAME_WELLCOME:
			strShortText = Locale.GetText(1144);
			break;
		case EKind.SHROOMS_BOUGHT:
			strShortText = Locale.GetText(725);
			break;
		case EKind.GLOBAL_WON_MONEY1_JACKPOT:
			strShortText = Locale.GetText(1315);
			break;
		case EKind.GLOBAL_WON_MONEY2_JACKPOT:
			strShortText = Locale.GetText(1315);
			break;
		case EKind.FRIENDSHIP_CONFIRMED:
			strShortText = Locale.GetText(1335);
			break;
		case EKind.FRIENDSHIP_CANCELED:
			strShortText = Locale.GetText(1337);
			break;
		case EKind.FRIENDSHIP_REQUEST:
			strShortText = Locale.GetText(1333);
			break;
		case EKind.ITEM_EXPIRED:
			strShortText = Locale.GetText(1483);
			break;
		case EKind.YOU_INVITE:
			strShortText = Locale.GetText(1341);
			break;
		case EKind.YOU_HAVE_BEEN_INVITED:
			strShortText = Locale.GetText(1511);
			break;
		case EKind.REFERRAL_GAIN_MIN_LEVEL_BONUS:
			strShortText = Locale.GetText(1340);
			break;
		case EKind.BONUS_FOR_REFERRAL_REGISTRATION:
			strShortText = Locale.GetText(1511);
			break;
		case EKind.GIFT_FROM_ADMIN:
			strShortText = Locale.GetText(1724);
			break;

		case EKind.MARKET_ITEM:

			string value = string.Empty;
			// MARKET_ITEM chooses among three texts: money1 first, then money2, and otherwise 1888
			// with an empty value. Example: money2 = 30 and no money1 give locale 1887 with &value
			// "30".
			if (e.ContainsKey("money1"))
			{
				strShortText = Locale.GetText(1886);
				value = ((Int32)e["money1"]).ToString();
			}
			else if (e.ContainsKey("money2"))
			{
				strShortText = Locale.GetText(1887);
				value = ((Int32)e["money2"]).ToString();
			}
			else
			{
				strShortText = Locale.GetText(1888);
			}
				
			string name = string.Empty;
			if (e.ContainsKey("buyer_name"))
			{
				name = (String)e["buyer_name"];
			}

			string item = string.Empty;
			if (e.ContainsKey("item_title"))
			{
				Int32 itemLoc = (Int32)e["item_title"];
				item = Locale.GetText(itemLoc);
			}

			// A missing buyer_name or item_title leaves empty markup in place of the name or item.
			strShortText = strShortText.Replace("&name", "[feb7b5]" + name + "[-]").Replace("&item", "[feb7b5]" + item + "[-]").Replace("&value", value);

			break;

		case EKind.MARKET_ITEM_RETURNED:
			
			// Returned items reuse the 1888 text and fill only &item; &name and &value stay as
			// they are.
			strShortText = Locale.GetText(1888);
			string item1 = string.Empty;
			if (e.ContainsKey("item_title"))
			{
				Int32 itemLoc = (Int32)e["item_title"];
				item1 = Locale.GetText(itemLoc);
			}
			
			strShortText = strShortText.Replace("&item", "[feb7b5]" + item1 + "[-]");
			
			break;

		//Discount
		case EKind.DISCOUNT_EXPIRED:
			strShortText = Locale.GetText(1932);
			break;

		case EKind.DISCOUNT_USED:
			strShortText = Locale.GetText(1933);
			break;
			
		case EKind.DISCOUNT_USED_EXPIRED:
			strShortText = Locale.GetText(1931);
			break;

			//Dragon

		case EKind.DRAGON_LOSE:
			strShortText = Locale.GetText(2233);
			break;

		case EKind.DRAGON_WIN:
			strShortText = Locale.GetText(2047);
			break;

		//Tournament
		case EKind.TOURNAMENT_IS_FINISHED:
			strShortText = Locale.GetText(2114);
			break;

		case EKind.TOURNAMENT_WEEKLY_IS_FINISHED:
			strShortText = Locale.GetText(2172);
			break;

		case EKind.ORACUL_NOTE_EXPIRED:
			strShortText = Locale.GetText(2159);
			break;

		case EKind.SPONSOR_EARNED:
			strShortText = Locale.GetText(2193);
			break;

		case EKind.GUILD_KICKED:
			strShortText = Locale.GetText(2245);
			break;

		case EKind.GUILD_REQUEST_ACCEPTED:
			strShortText = Locale.GetText(2246);
			break;

		case EKind.GUILD_REQUEST_DECLINED:
			strShortText = Locale.GetText(2247);
			break;

		case EKind.GUILD_LEFT:
			strShortText = Locale.GetText(2193);
			break;

		case EKind.ITEM_EXTEND_FINISHED:
			strShortText = Locale.GetText(2303);
			break;
		}
		
		return strShortText;
	}

	
	/// <summary>
	/// Reads created_at as Unix time. A missing key or a non-Int32 value throws; the exception is
	/// caught, logged only when World.UseDebugLog is set, and an empty string is returned. The
	/// Int32 to UInt32 cast is unchecked by default, so a negative value wraps to a large one.
	/// </summary>
	public static String GetDate(Dictionary<String, Object> data)
	{
		UInt32 tempuInt;
		try
		{
			tempuInt = (UInt32) (System.Int32)data["created_at"];
		}
		catch (Exception ex)
		{
			if (World.UseDebugLog)
			{
				Debug.LogError("ERROR : " + ex.Message);
			}
			return string.Empty;
		}
		
	    DateTime tempdate = Utility.GetDateTimeFromUnixTime(tempuInt);
		
		// In a .NET custom format, "/" is the current culture's date separator. The result is day,
		// month and four-digit year, followed by the time on a 24-hour clock.
		return string.Format("{0:dd/MM/yyyy HH:mm}", tempdate);
    }

    /// <summary>
    /// Same formatting for a raw timestamp, with no error handling.
    /// </summary>
    public static String GetDate(UInt32 dateUint)
    {
        DateTime tempdate = Utility.GetDateTimeFromUnixTime(dateUint);

        return string.Format("{0:dd/MM/yyyy HH:mm}", tempdate);
    }
	
	/// <summary>
	/// Prefers name over user_name. Both must be strings, or the cast throws. Returns an empty
	/// string if neither is present; m_kind is not consulted.
	/// </summary>
	private static String GetName(EKind m_kind, Dictionary<String, Object> e)
	{
		if (e.ContainsKey("name"))
		{
			return "[FEA388]" + (String)e["name"] + "[-]";
		}
		else if (e.ContainsKey("user_name"))
		{
			return "[FEA388]" + (String)e["user_name"] + "[-]";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Same lookup order as GetName, but without color markup, so the result can be used as a
	/// button parameter.
	/// </summary>
	private static String GetPlainName(EKind m_kind, Dictionary<String, Object> e)
	{
		if (e.ContainsKey("name"))
		{
			return (String)e["name"];
		}
		else if (e.ContainsKey("user_name"))
		{
			return (String)e["user_name"];
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Concatenates colored reward parts in a fixed order: gains money1, money2, experience, money4
	/// and karma, then losses loose_money, loose_money2 and loose_money4. Example: money1 120 and
	/// experience 15 give "[e9b93d]120[-] [i:i_gold] [feb7b5]15[-] [i:i_exper] ".
	/// </summary>
	public static String GetReward(EKind m_kind, Dictionary<String, Object> e)
	{
		String strText = string.Empty;

		// A missing money1 renders an explicit zero-gold part. A money1 that is present but zero
		// or negative renders nothing.
		if (e.ContainsKey("money1"))
		{
			Int32 tempInt = (Int32)e["money1"];
			if (tempInt > 0)
			{
				strText += "[e9b93d]" + tempInt.ToString() + "[-] [i:i_gold] ";	
			}
		}
		else
		{
			strText += "[e9b93d]" + "0[-] [i:i_gold] ";
		}
		
		if (e.ContainsKey("money2"))
		{
			Int32 tempInt = (Int32)e["money2"];
			if (tempInt > 0)
			{
				strText += "[dc66c2]" + tempInt.ToString() + "[-] [i:i_shroo] ";	
			}
		}
		
		if (e.ContainsKey("experience"))
		{
			Int32 tempInt = (Int32)e["experience"];
			if (tempInt > 0)
			{
				strText += "[feb7b5]" + tempInt.ToString() + "[-] [i:i_exper] ";
			}
		}
        //money4
        if (e.ContainsKey("money4"))
        {
            Int32 tempInt = (Int32)e["money4"];
            if (tempInt > 0)
            {
                strText += "[e9b93d]" + tempInt.ToString() + "[-] [i:i_token] ";
            }
        }

        if (e.ContainsKey("karma"))
        {
            Int32 tempInt = (Int32)e["karma"];
            // Zero karma is skipped. A positive value gets "+", and a negative one keeps its own
            // minus sign. Unlike the other parts, this one starts with a space and ends without
            // one.
            if (tempInt != 0)
            {
                String prefix = "+";
                if (tempInt < 0)
                {
                    prefix = String.Empty;
                }
                strText += " [i:i_karma] " + ColorManager.GetColorNGUI(EColor.karma) + prefix + tempInt.ToString() + "[-]";
            }
        }

		// Lost amounts use the same icons as gains and carry no minus sign. Only values above zero
		// appear.
		if (e.ContainsKey("loose_money"))
		{
			Int32 tempInt = (Int32)e["loose_money"];
			if (tempInt > 0)
			{
				strText += "[e9b93d]" + tempInt.ToString() + "[-] [i:i_gold] ";	
			}
		}
		
		if (e.ContainsKey("loose_money2"))
		{
			Int32 tempInt = (Int32)e["loose_money2"];
			if (tempInt > 0)
			{
				strText += "[dc66c2]" + tempInt.ToString() + "[-] [i:i_shroo] ";	
			}
		}

        //money4
        if (e.ContainsKey("loose_money4"))
        {
            Int32 tempInt = (Int32)e["loose_money4"];
            if (tempInt > 0)
            {
                strText += "[e9b93d]" + tempInt.ToString() + "[-] [i:i_token] ";
            }
        }
		
		return strText;
	}

    /// <summary>
    /// Turns a building key into its locale text; any key outside the table returns an empty
    /// string.
    /// </summary>
    private static String Translate(String str_key)
    {
        switch (str_key)
        {
            case "gold_treasury":
                str_key = Locale.GetText(681);
                break;

            case "golden_mine":
                str_key = Locale.GetText(660);
                break;

            case "landscape":
                str_key = Locale.GetText(662);
                break;

            case "road":
                str_key = Locale.GetText(658);
                break;

            case "shrooms_treasury":
                str_key = Locale.GetText(682);
                break;

            case "stable":
                str_key = Locale.GetText(661);
                break;

            case "tower":
                str_key = Locale.GetText(659);
                break;

            case "wall":
                str_key = Locale.GetText(657);
                break;

            case "cage":
                str_key = Locale.GetText(653);
                break;

            default:
                str_key = String.Empty;
                break;
        }

        return str_key;
    }

	/// <summary>
	/// Turns an item key into its locale title; any key outside the table returns an empty string.
	/// </summary>
	private static String GetItemTitle(String key)
	{
	    switch (key)
	    {
	        case "b_001":
	            key = Locale.GetText(30365);
	            break;
	        case "b_002":
	            key = Locale.GetText(30366);
	            break;
	        case "b_003":
	            key = Locale.GetText(30367);
	            break;
	        case "b_004":
	            key = Locale.GetText(30369);
	            break;
	        case "b_005":
	            key = Locale.GetText(30368);
	            break;
	        case "b_006":
	            key = Locale.GetText(30370);
	            break;
	        case "b_007":
	            key = Locale.GetText(30371);
	            break;
	        case "b_008":
	            key = Locale.GetText(30372);
	            break;
	        case "b_009":
	            key = Locale.GetText(30374);
	            break;
	        case "b_010":
	            key = Locale.GetText(30373);
	            break;
	        case "p_008":
	            key = Locale.GetText(30396);
	            break;
	        case "p_009":
	            key = Locale.GetText(30397);
	            break;
	        default:
	            key = String.Empty;
	            break;
	    }
			
		return key;
	}
	
	/// <summary>
	/// Each list entry must hold a "news" dictionary. Every item is given the same startPos, and
	/// nothing is built when form is null.
	/// </summary>
	public static void FillNews(ArrayList list, Transform form, UITableChat table, Vector3 startPos, String functionName, ref List<String> lstObj)
	{
		if (form == null)
			return;
		
		foreach (Dictionary<String, Object> item in list)
		{
			Dictionary<String, Object> n = (Dictionary<String, Object>)item["news"];

			FillNewsOne(n, form, table, startPos, functionName, ref lstObj);
		}
	}
	
	/// <summary>
	/// Builds one news row unless "n" plus the id padded to ten characters is already in lstObj.
	/// Unlike FillEvent, it checks for neither the handler nor the button, so the template must
	/// contain both an InfoboardEventHandler and a UIButtonMessage.
	/// </summary>
	public static void FillNewsOne(Dictionary<String, Object> news, Transform form, UITableChat table, Vector3 startPos, String functionName, ref List<String> lstObj)
	{
		if (form == null)
			return;

		String tmpKey = news["id"].ToString();
		
		if (lstObj.Contains("n" + tmpKey.PadLeft(10, '0')))
			return;


		String icoName = string.Empty;
		String strShortText = string.Empty;	
		
		String type = "news";
		Int32 param = -1;

		String strDate = GetDate(news);
		
		if (news.ContainsKey("icon"))
		{
			// Server icon names beginning with "ib_" are switched to the "inf_" sprite names; a
			// missing icon leaves an empty sprite name.
			icoName = ConvertIconName((string)news["icon"]);
		}

		// The id is read above through ToString, but here it must be a boxed Int32.
		param = (Int32)news["id"];
		
		if (news.ContainsKey("short_description"))
		{
			strShortText = (String)news["short_description"];
		}
		
		// From loaded table we create one cell
		
		GameObject labelIcoLine = (GameObject)GameObject.Instantiate(form.gameObject);
		TransformTools.SetActiveRecursively(labelIcoLine, true);
		
		labelIcoLine.transform.parent = table.transform;
		labelIcoLine.transform.localScale = Vector3.one;
		labelIcoLine.transform.localPosition = startPos;
		
		// Unlike event rows, the row name is identical to the key stored in lstObj.
		labelIcoLine.name = "n" + tmpKey.PadLeft(10, '0');
		
		labelIcoLine.GetComponentInChildren<UIButtonMessage>().functionName = functionName;
		InfoboardEventHandler info = labelIcoLine.GetComponent<InfoboardEventHandler>();
		
		info.icon.spriteName = icoName;
		
		info.strParam = type;
		info.intParam = param;
		info.dateLabel.text = strDate;

		// The text is set even when empty, but the recalculation notice is hooked up only for
		// non-empty text.
		info.shortLabel.text = strShortText;
		if (strShortText != String.Empty)
		{
			info.shortLabel.eventReciever = info.transform;
			info.shortLabel.functionNameOnRecalc = "OnLabelCalc";
		}
		
		lstObj.Add("n" + tmpKey.PadLeft(10, '0'));

        if (!table.gameObject.active)
        {
            TransformTools.SetActiveRecursively(labelIcoLine, false);
        }
	}

	/// <summary>
	/// Example: "ib_gold" becomes "inf_gold". String.Replace changes every occurrence of "ib_", not
	/// just the prefix. Names without the prefix come back unchanged.
	/// </summary>
	internal static String ConvertIconName(String ib_icon)
	{
		String tempString = ib_icon;
		if (ib_icon.StartsWith("ib_"))
		{
			tempString = tempString.Replace("ib_","inf_");
		}
		return tempString;
	}




	/// <summary>
	/// Delegates row creation to each Friend's CreateFriendRow, passing positionChecker, which
	/// stays 0 for every friend.
	/// </summary>
	internal static void FillFriendList(List<Friend> friendsList, Transform form, UITableChat table, Vector3 startPos, ref List<String> lstObj)
	{
		if (form == null)
			return;

		Int32 positionChecker = 0;
		foreach(Friend fr in friendsList)
		{
			fr.CreateFriendRow(form, table, startPos, positionChecker, ref lstObj);	
		}
	}
	
	/// <summary>
	/// The "user" record holds the pair user_id and user_id1. Whichever id is not the current
	/// character's becomes the friend id stored on the row.
	/// </summary>
	internal static void FillFriendEntry(Dictionary<String, Object> friendHash, Transform form, UITableChat table, Vector3 startPos, Int32 frId, ref List<String> lstObj)
	{
		if (form == null)
			return;

		Dictionary<String, Object> tempFriends = (Dictionary<String, Object>)friendHash["user"];

		String sUserId = tempFriends["user_id"].ToString();
		String sUserId1 = tempFriends["user_id1"].ToString();

		String frID = "0";
		if (sUserId == World.Instance.Character.m_UserID)
		{
			frID = sUserId1;
		}
		else
		{
			frID = sUserId;
		}

		// The key joins both ids with "_" and pads the result to ten characters. Ids 12 and 34
		// give "f0000012_34". A pair already listed is skipped.
		if (lstObj.Contains("f" + (sUserId + "_" + sUserId1).PadLeft(10, '0')))
			return;

		String avatarName = string.Empty;
		String nickName = string.Empty;
		Int32 lvl = 1;

		int body = 0;
		ERace race = ERace.human;
		EGender gender = EGender.male;
		Boolean confirmed = true;
		
		// Only a value whose string form is "0" marks the friendship as pending. A missing key
		// counts as confirmed.
		if (tempFriends.ContainsKey("confirmed") && (tempFriends["confirmed"].ToString() == "0"))
		{
			confirmed = false;
		}
			
		if (tempFriends.ContainsKey("name"))
		{
			nickName = tempFriends["name"].ToString();
		}
		if (tempFriends.ContainsKey("level"))
		{
			lvl = (Int32)tempFriends["level"];
		}
		if (tempFriends.ContainsKey("gender"))
		{
			// "m" gives male and any other value gives female. Missing fields keep their defaults:
			// male, human, body 0, level 1.
			if (tempFriends["gender"].ToString() == "m")
			{
				gender = EGender.male;
			}
			else
			{
				gender = EGender.female;
			}
		}
		if (tempFriends.ContainsKey("race"))
		{
			race = (ERace)(int)tempFriends["race"];
		}
		if (tempFriends.ContainsKey("body"))
		{
			body = (int)tempFriends["body"];
		}
			
		avatarName = BuildAvatarTextureName(gender,race,body);

		// Unlike event and rating rows, the clone is neither activated here nor matched to an
		// inactive table.
		GameObject avatarLine = (GameObject)GameObject.Instantiate(form.gameObject);
		
		avatarLine.transform.parent = table.transform;
		avatarLine.transform.localScale = Vector3.one;
		avatarLine.transform.localPosition = startPos;
		

		avatarLine.name = "f" + (sUserId + "_" + sUserId1).PadLeft(10, '0');
		InfoboardFriendHandler info = avatarLine.GetComponent<InfoboardFriendHandler>();

		// Pending requests get the green frame and the inf_add sprite in place of the template's
		// ones.
		if (!confirmed)
			info.Background.spriteName = "win_frame_green";

		if (!confirmed)
			info.MsgSprite.spriteName = "inf_add";

		info.isConfirmed = confirmed;
		info.avatar.TextureName = avatarName;
		info.id = frID;

		info.nameLabel.text = nickName;

        // The description reads as the race name, a line break, the locale 624 text, and the
        // level.
        info.descrLabel.text = World.GetRaceName(race) + "\n" + Locale.GetText(624) + " " + lvl;
		
		lstObj.Add("f" + (sUserId + "_" + sUserId1).PadLeft(10, '0'));
    }
	
	/// <summary>
	/// Example: female, human, body 3 give "female_hum_03_head". Only the human race is
	/// abbreviated. PadLeft never truncates, so body 123 stays "123".
	/// </summary>
	internal static String BuildAvatarTextureName(EGender gender, ERace race, Int32 indexBody)
	{
		String pref = indexBody.ToString().PadLeft(2, '0');
		String state = gender.ToString();
		String raceString = (race == ERace.human) ? "hum" : race.ToString();
		String resName = state + "_" + raceString + "_" + pref + "_head";
		return resName;
	}


    /// <summary>
    /// Does nothing for a null form or a null list. Every line is placed at the same startPos.
    /// </summary>
    public static void FillRating(ArrayList ratingList, Transform form, UITableChat table, Vector3 startPos)
    {
        if (form == null)
            return;
        if (ratingList == null)
            return;
        foreach (Dictionary<String, Object> ratingLine in ratingList)
        {
            FillRatingLine(ratingLine, form, table, startPos);
        }
    }


    /// <summary>
    /// position is read before the user_name check, so it must be present. Lines without user_name
    /// are skipped. user_id and points are required. No key list is kept, so calling again for the
    /// same line adds another row.
    /// </summary>
    public static void FillRatingLine(Dictionary<String, Object> ratingLine, Transform form, UITableChat table, Vector3 startPos)
    {
        if (form == null)
            return;

        String sPosition = ratingLine["position"].ToString();
        if (!ratingLine.ContainsKey("user_name"))
            return;

        String sUserId = ratingLine["user_id"].ToString();
        String sName = ratingLine["user_name"].ToString();
        String sPoints = ratingLine["points"].ToString();

        GameObject ratingLineObj = (GameObject)GameObject.Instantiate(form.gameObject);
        TransformTools.SetActiveRecursively(ratingLineObj, true);

        ratingLineObj.transform.parent = table.transform;
        ratingLineObj.transform.localScale = Vector3.one;
        ratingLineObj.transform.localPosition = startPos;


        // The row name is "r" plus the position padded to ten characters; position 7 gives
        // "r0000000007".
        ratingLineObj.name = "r" + sPosition.PadLeft(10, '0');
        InfoboardRatingHandler info = ratingLineObj.GetComponent<InfoboardRatingHandler>();


        info.nameLabel.text = sName;
        info.positionLabel.text = sPosition;
        info.pointsLabel.text = sPoints;
        // Int32.Parse throws a FormatException when user_id is not a decimal integer.
        info.id = Int32.Parse(sUserId);



        // The player's own line is detected by a string comparison with m_UserID. Every
        // UISlicedSprite in that row is then set to the c_gre sprite.
        if (sUserId == World.GetCharacter().m_UserID)
        {
            UISlicedSprite[] tempSlicedSprities = ratingLineObj.GetComponentsInChildren<UISlicedSprite>();
            for (int i = 0; i < tempSlicedSprities.LongLength; i++)
            {
                tempSlicedSprities[i].spriteName = "c_gre";
            }
        }

        // If the table is inactive, the new row is deactivated to match.
        if (!table.gameObject.active)
        {
            TransformTools.SetActiveRecursively(ratingLineObj, false);
        }
    }
}
