/*
 * Turns one keyed entry of a decoded server response into an Action object, and provides a helper
 * that releases the named locks held while requests are pending. Create is called with the
 * response key, the whole response table and the Packet that made the request. The Packet decides
 * whether the new action gets the Packet's success handler or none. Most keys pass on only the
 * value stored under that key, cast to a table, list, string, bool or int; some pass the whole
 * response. The resource-update keys build the same ClearCacheAction from several sibling keys.
 * Unknown keys, and a few special cases, give null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base type of every response action; its subclasses are created by Create.
/// </summary>
internal abstract class Action
{
	private static Dictionary<string, int> MtdType;

	/// <summary>
	/// Releases a fixed set of lock names in two places: World's own locks and the spinner
	/// handler's locks. Some names are released only in one of the two, for example "SET_AUTH" only
	/// in World and "TRANSACTION" only on the spinner. Removing a name that is not currently locked
	/// is assumed to be harmless. Add a name to both calls if a new request locks both the world
	/// and the spinner.
	/// </summary>
	internal static void RemoveLocks()
	{
		World.Instance.m_SpinnerHandler.RemoveLock("REG_LOGIN_CLICK", false);
		World.RemoveLock("PacketShroomsMiningStart");
		World.Instance.m_SpinnerHandler.RemoveLock("PacketShroomsMiningStart", false);
		World.Instance.m_SpinnerHandler.RemoveLock("CreateHero", false);
		World.Instance.m_SpinnerHandler.RemoveLock("EatShroom", false);
		World.RemoveLock("EatShroom");
		World.RemoveLock("SET_AUTH");
		World.Instance.m_SpinnerHandler.RemoveLock("WAIT", false);
		World.RemoveLock("WAIT");
		World.RemoveLock("CreateHero");
		World.RemoveLock("RANDOM_CLICK");
		World.Instance.m_SpinnerHandler.RemoveLock("TUTORIAL_SLOTMACHINE", false);
		World.Instance.m_SpinnerHandler.RemoveLock("BUY_AND_USE_BOOST", false);
		World.Instance.m_SpinnerHandler.RemoveLock("PLAYER_INFO", false);
		World.Instance.m_SpinnerHandler.RemoveLock("INIT_SCREEN", false);
		World.Instance.m_SpinnerHandler.RemoveLock("EDIT_HERO", false);
		World.Instance.m_SpinnerHandler.RemoveLock("TRANSACTION", false);
		World.RemoveLock("EDIT_HERO");
		World.Instance.m_SpinnerHandler.RemoveLock("LOCK_WAIT_RESPONSE", false);
		World.RemoveLock("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.RemoveLock("LOCK_OnItemsFromServer", false);
		World.RemoveLock("ServerHandler");
		World.Instance.m_SpinnerHandler.RemoveLock("ApplyTranzaction", false);
	}

	/// <summary>
	/// Maps the response key cmd to an Action built from ht_table. from_vars is forwarded only to
	/// the actions whose constructors take it. Returns null for keys it does not know and for keys
	/// that only cause a side effect.
	/// </summary>
	internal static Action Create(string cmd, Dictionary<string, object> ht_table, bool from_vars, Packet pc)
	{
		// Null means the created action has no success handler to call.
		System.EventHandler success_event = null;
		// The Packet's onSuccess is passed on only when the Packet does not handle this key
		// through its own event and the Packet's model name contains cmd. For example, with model
		// name "user_items" and cmd "user_items", the handler is attached, but cmd "prices" gets
		// null.
		if (!pc.UseEvent(cmd) && pc.GetModelName().Contains(cmd))
		{
			success_event = pc.onSuccess;
		}
		// Each value is cast directly. A type that does not match throws InvalidCastException. For
		// example, an int case throws on a boxed long, and a bool or int cast throws
		// NullReferenceException on a null value. A null value cast to a table or list gives null
		// instead.
		switch (cmd)
		{
		// Error responses use the Packet's error event instead of the success handler, so they are
		// reported even when onSuccess was not attached.
		case "error":
			return new UserIdAction(ht_table, pc.GetErrorEvent());
		case "set_prefs":
			return new NoOpAction(ht_table, success_event);
		case "errorID":
			return new ErrorResponseAction(ht_table, pc.GetErrorEvent());
		// This key only tells the World object to clear its cache. It then breaks out of the
		// switch, so Create returns null.
		case "0x_clean_cache":
			World.Instance.gameObject.SendMessage("_clean_cache");
			break;
		case "guard_index":
		{
			object item7 = ht_table[cmd];
			return new TableNotifyAction((Dictionary<string, object>)item7, success_event);
		}
		// A bool value gives a normal result. Any other value gives a false result built with the
		// extra true flag.
		case "token_is_set":
		{
			object obj = ht_table[cmd];
			bool result = false;
			if (obj is bool)
			{
				result = (bool)obj;
				return new ResultAction(result, success_event);
			}
			return new ResultAction(result, success_event, true);
		}
		case "config":
			return new SessionInitAction((Dictionary<string, object>)ht_table[cmd], success_event);
		case "market_take_off":
			return new BoolRaiseAction((bool)ht_table[cmd], success_event);
		case "user_item":
			return new ItemAction2((Dictionary<string, object>)ht_table[cmd], success_event);
		// A non-int time value falls through to the final return, so Create returns null.
		case "time":
			if (ht_table[cmd] is int)
			{
				return new TimeAction((int)ht_table[cmd], success_event, from_vars);
			}
			break;
		case "sent":
			// Passes the whole response, not just the value under the key, like "rurl",
			// "eat_shroom", "skip" and "opponent".
			return new TableTimeAction(ht_table, success_event, from_vars);
		case "guild_members":
			return new ListDispatchAction((ArrayList)ht_table[cmd], success_event);
		// These three keys are all handled the same way, by an action that ignores the table's
		// contents.
		case "rurl":
			return new TableIgnoreAction(ht_table, from_vars);
		case "eat_shroom":
			return new TableIgnoreAction(ht_table, from_vars);
		case "skip":
			return new TableIgnoreAction(ht_table, from_vars);
		// "current_user" gets the whole response and "user" gets only its nested table, but both
		// build the same action type.
		case "current_user":
			return new CharacterInfoAction2(ht_table, success_event, from_vars);
		case "user":
		{
			Dictionary<string, object> ht_table3 = (Dictionary<string, object>)ht_table[cmd];
			return new CharacterInfoAction2(ht_table3, success_event, from_vars);
		}
		case "player":
		{
			Dictionary<string, object> ht_table9 = (Dictionary<string, object>)ht_table[cmd];
			return new TableEventRaiseAction(ht_table9, success_event);
		}
		case "with_facebook_id_user":
		{
			Dictionary<string, object> ht_table11 = (Dictionary<string, object>)ht_table[cmd];
			return new FacebookSyncAction2(ht_table11, success_event, from_vars);
		}
		case "init":
		{
			Dictionary<string, object> ht_table4 = (Dictionary<string, object>)ht_table[cmd];
			return new LoginResultAction(ht_table4, success_event, from_vars);
		}
		case "races":
		{
			Dictionary<string, object> ht_table8 = (Dictionary<string, object>)ht_table[cmd];
			return new TableHandlerAction(ht_table8, success_event);
		}
		case "race":
		{
			Dictionary<string, object> ht_table6 = (Dictionary<string, object>)ht_table[cmd];
			return new TableStartAction(ht_table6, success_event);
		}
		// Three of the fight keys pass the whole response. "fight_result" passes only the nested
		// table under its key.
		case "fightlog":
			return new FightResultAction(ht_table, success_event);
		case "fight_log":
			return new FightResultAction(ht_table, success_event);
		case "skip_fight_log_id":
			return new FightResultAction(ht_table, success_event);
		case "fight_result":
		{
			Dictionary<string, object> ht_table14 = (Dictionary<string, object>)ht_table[cmd];
			return new FightResultAction(ht_table14, success_event);
		}
		case "chat_messages":
		{
			Dictionary<string, object> ht_table15 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryDispatchAction(ht_table15, success_event);
		}
		case "feedback":
			return new ListHandlerAction((ArrayList)ht_table[cmd], success_event);
		// "old_messages" hands over the whole response table, not the value under the key.
		case "old_messages":
		{
			Dictionary<string, object> ht_table45 = ht_table;
			return new DictionaryDataAction(ht_table45, success_event);
		}
		case "mansion":
		{
			Dictionary<string, object> ht_table44 = (Dictionary<string, object>)ht_table[cmd];
			return new ApplyTableAction(ht_table44, success_event);
		}
		case "upgrade_tables":
		{
			Dictionary<string, object> ht_table43 = (Dictionary<string, object>)ht_table[cmd];
			return new TableApplyAction(ht_table43, success_event);
		}
		case "update_mansion":
			return new WorldCharacterAction((ArrayList)ht_table[cmd], success_event);
		case "opponent":
			return new OpponentInfoAction(ht_table, success_event, from_vars);
		// The "lokoloo" keys create actions with no arguments, so their payload and the success
		// handler are ignored.
		case "lokoloo":
			return new ClearAction();
		case "lokoloo0":
			return new PassAction();
		case "window":
		{
			Dictionary<string, object> ht_table46 = (Dictionary<string, object>)ht_table[cmd];
			return new TableIdAction(ht_table46);
		}
		case "lokoloo1":
			return new NullAction();
		case "lokoloo2":
			return new ResetAction();
		case "lokoloo3":
			return new IdleAction();
		// The four cache keys "update_time", "names", "link" and "size" build the same
		// ClearCacheAction from sibling keys. Whichever of them comes first in the response
		// triggers the build. "update_time", "link" and "names" must be present. "size" and
		// "clean_resources" default to 0 and false.
		case "update_time":
		{
			// The numeric update time becomes the version string, for example 1500 gives "1500".
			// The value must be a boxed int.
			string version9 = ((int)ht_table["update_time"]).ToString();
			int size9 = 0;
			if (ht_table.ContainsKey("size"))
			{
				size9 = (int)ht_table["size"];
			}
			int add_version9 = 0;
			if (ht_table.ContainsKey("version"))
			{
				add_version9 = (int)ht_table["version"];
			}
			bool clean_resources12 = false;
			if (ht_table.ContainsKey("clean_resources"))
			{
				clean_resources12 = (bool)ht_table["clean_resources"];
			}
			// For example, a response with update_time 1500, link, names and size 2048 but no
			// clean_resources gives version "1500", size 2048 and clean_resources false.
			return new ClearCacheAction(version9, (string)ht_table["link"], (ArrayList)ht_table["names"], clean_resources12, size9, success_event);
		}
		case "names":
		{
			int size8 = 0;
			if (ht_table.ContainsKey("size"))
			{
				size8 = (int)ht_table["size"];
			}
			string version8 = ((int)ht_table["update_time"]).ToString();
			bool clean_resources11 = false;
			if (ht_table.ContainsKey("clean_resources"))
			{
				clean_resources11 = (bool)ht_table["clean_resources"];
			}
			return new ClearCacheAction(version8, (string)ht_table["link"], (ArrayList)ht_table["names"], clean_resources11, size8, success_event);
		}
		case "link":
		{
			int size7 = 0;
			if (ht_table.ContainsKey("size"))
			{
				size7 = (int)ht_table["size"];
			}
			bool clean_resources10 = false;
			if (ht_table.ContainsKey("clean_resources"))
			{
				clean_resources10 = (bool)ht_table["clean_resources"];
			}
			string version7 = ((int)ht_table["update_time"]).ToString();
			return new ClearCacheAction(version7, (string)ht_table["link"], (ArrayList)ht_table["names"], clean_resources10, size7, success_event);
		}
		case "merchant":
			return new ArrayListAction((ArrayList)ht_table[cmd], success_event);
		case "quests":
			return new TableEventAction((ArrayList)ht_table[cmd], success_event);
		case "current_quest":
		{
			Dictionary<string, object> ht_table38 = (Dictionary<string, object>)ht_table[cmd];
			return new CurrentQuestAction(ht_table38, success_event);
		}
		case "bartender":
			return new ListEventAction((ArrayList)ht_table[cmd], success_event);
		case "user_items":
			return new CharacterInfoAction(ht_table, success_event, from_vars);
		case "prices":
		{
			Dictionary<string, object> ht_table13 = (Dictionary<string, object>)ht_table[cmd];
			return new InitTableAction(ht_table13, success_event);
		}
		case "dragon_prices":
		{
			Dictionary<string, object> ht_table42 = (Dictionary<string, object>)ht_table[cmd];
			return new UserDataRemoveAction(ht_table42, success_event);
		}
		case "dragon_config":
		{
			Dictionary<string, object> ht_table40 = (Dictionary<string, object>)ht_table[cmd];
			return new UserDataAction(ht_table40, success_event);
		}
		case "generated_names":
			return new NamesEventAction((ArrayList)ht_table[cmd], success_event);
		case "name":
			return new NameEventAction((string)ht_table[cmd], success_event);
		case "url":
			return new UrlEventAction((string)ht_table[cmd], success_event);
		case "last_events":
			return new ParameterizedAction((ArrayList)ht_table[cmd], success_event);
		case "init_events":
			return new EventsDispatchAction((ArrayList)ht_table[cmd], success_event);
		case "events":
			return new TargetedEventAction((ArrayList)ht_table[cmd], success_event);
		case "rating_by_wins":
		{
			Dictionary<string, object> ht_table37 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryEventAction2(ht_table37, success_event);
		}
		case "rating_by_level":
		{
			Dictionary<string, object> ht_table36 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryEventAction2(ht_table36, success_event);
		}
		case "rating_by_money":
		{
			Dictionary<string, object> ht_table35 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryEventAction2(ht_table35, success_event);
		}
		case "userbuildings":
		{
			Dictionary<string, object> ht_table17 = (Dictionary<string, object>)ht_table[cmd];
			return new CharacterSaveAction(ht_table17, success_event);
		}
		case "userbuilding":
		{
			Dictionary<string, object> ht_table12 = (Dictionary<string, object>)ht_table[cmd];
			return new CharacterUpdateAction(ht_table12, success_event);
		}
		case "user_buildings":
		{
			Dictionary<string, object> ht_table10 = (Dictionary<string, object>)ht_table[cmd];
			return new CharacterSaveAction(ht_table10, success_event);
		}
		case "user_building":
		{
			Dictionary<string, object> ht_table5 = (Dictionary<string, object>)ht_table[cmd];
			return new CharacterUpdateAction(ht_table5, success_event);
		}
		case "choose_player":
		{
			Dictionary<string, object> ht_table2 = (Dictionary<string, object>)ht_table[cmd];
			return new FacebookSyncAction(ht_table2, success_event);
		}
		// Under this key "size" is read directly and is required, unlike in the other three cache
		// cases.
		case "size":
		{
			string version6 = ((int)ht_table["update_time"]).ToString();
			int size6 = (int)ht_table["size"];
			bool clean_resources9 = false;
			if (ht_table.ContainsKey("clean_resources"))
			{
				clean_resources9 = (bool)ht_table["clean_resources"];
			}
			return new ClearCacheAction(version6, (string)ht_table["link"], (ArrayList)ht_table["names"], clean_resources9, size6, success_event);
		}
		// The payload must be a bool. The action gets only that value.
		case "user_exists":
		{
			bool value9 = (bool)ht_table["user_exists"];
			return new UserExistsAction(value9, success_event);
		}
		case "list_bundles":
			return new TableRaiseAction(ht_table, success_event);
		case "list":
			return new ListRaiseAction((ArrayList)ht_table[cmd], success_event);
		case "news":
		{
			Dictionary<string, object> ht_table48 = (Dictionary<string, object>)ht_table[cmd];
			return new NewsAction(ht_table48, success_event);
		}
		case "news_list":
			return new ListTargetedAction((ArrayList)ht_table[cmd], success_event);
		case "inf_news":
		{
			Dictionary<string, object> ht_table47 = (Dictionary<string, object>)ht_table[cmd];
			return new TableTargetedNotifyAction(ht_table47, success_event);
		}
		case "market_result":
			return new BoolEventAction((bool)ht_table[cmd], success_event);
		case "slot_machine":
		{
			Dictionary<string, object> ht_table41 = (Dictionary<string, object>)ht_table[cmd];
			return new TableTargetedAction(ht_table41, success_event);
		}
		case "slot_machine_result":
		{
			Dictionary<string, object> ht_table39 = (Dictionary<string, object>)ht_table[cmd];
			return new TargetedTableAction(ht_table39, success_event);
		}
		case "slot_machine_mini_game":
		{
			Dictionary<string, object> ht_table34 = (Dictionary<string, object>)ht_table[cmd];
			return new TargetedTableAction(ht_table34, success_event);
		}
		case "friend_events":
			return new ListEventAction2((ArrayList)ht_table[cmd], success_event);
		case "friends_list":
		{
			Dictionary<string, object> ht_table33 = (Dictionary<string, object>)ht_table[cmd];
			return new FriendsListResponse(ht_table33, success_event);
		}
		case "online":
		{
			Dictionary<string, object> ht_table32 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryEventAction2(ht_table32, success_event);
		}
		case "alchemy":
		{
			Dictionary<string, object> ht_table31 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryEventAction3(ht_table31, success_event);
		}
		case "recipes":
			return new ListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "cook_result":
			return new ObjectEventAction(ht_table[cmd], success_event);
		case "alchemy_result":
		{
			Dictionary<string, object> ht_table30 = (Dictionary<string, object>)ht_table[cmd];
			return new TableEventAction2(ht_table30, success_event);
		}
		case "market":
			return new TableDispatchAction((ArrayList)ht_table[cmd], success_event);
		case "user_statistic":
		{
			Dictionary<string, object> ht_table28 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryRaiseAction(ht_table28, success_event);
		}
		case "userstatistic":
		{
			Dictionary<string, object> ht_table15 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryRaiseAction(ht_table15, success_event);
		}
		case "resources_url":
			return new UrlEventAction2((string)ht_table[cmd], success_event);
		case "guild_list":
		{
			Dictionary<string, object> ht_table29 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table29, success_event);
		}
		case "guild":
		{
			Dictionary<string, object> ht_table26 = (Dictionary<string, object>)ht_table[cmd];
			return new GuildUpdateAction(ht_table26, success_event);
		}
		// A missing "chance_to_win" gives 0 instead of an error.
		case "forecast_result":
		{
			Dictionary<string, object> ht_table3 = (Dictionary<string, object>)ht_table[cmd];
			int value = 0;
			if (ht_table3.ContainsKey("chance_to_win"))
			{
				value = (int)ht_table3["chance_to_win"];
			}
			return new ChanceEventAction(value, success_event);
		}
		case "arm":
			return new IntEventAction((int)ht_table[cmd], success_event);
		case "gifts":
			return new ArrayListEventAction((ArrayList)ht_table[cmd], success_event);
		case "set_referal":
		{
			Dictionary<string, object> ht_table25 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryHandlerAction(ht_table25, success_event);
		}
		case "send_gift":
			return new BoolNotifyAction((bool)ht_table[cmd], success_event);
		case "guild_requests":
		{
			Dictionary<string, object> ht_table24 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction(ht_table24, success_event);
		}
		case "user_guild_requests":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "wheel_of_fortune":
		{
			Dictionary<string, object> ht_table23 = (Dictionary<string, object>)ht_table[cmd];
			return new WheelOfFortuneAction(ht_table23, success_event);
		}
		case "wheel_of_fortune_result":
		{
			Dictionary<string, object> ht_table22 = (Dictionary<string, object>)ht_table[cmd];
			return new UserDataAction2(ht_table22, success_event);
		}
		case "ignore_list":
		{
			Dictionary<string, object> ht_table21 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryResultAction(ht_table21, success_event);
		}
		case "init_thimbles":
		{
			Dictionary<string, object> ht_table20 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table20, success_event);
		}
		case "start_thimbles":
		{
			Dictionary<string, object> ht_table20 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table20, success_event);
		}
		case "play_thimbles":
		{
			Dictionary<string, object> ht_table20 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table20, success_event);
		}
		// Many unrelated keys, such as thimbles, puzzle, tournaments, guild messages and treasury,
		// share DictionaryNotifyAction2, so the success handler receives the nested table as-is.
		case "market_v3":
		{
			Dictionary<string, object> ht_table18 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table18, success_event);
		}
		case "puzzle_swap":
		{
			Dictionary<string, object> ht_table20 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table20, success_event);
		}
		case "puzzle":
		{
			Dictionary<string, object> ht_table20 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table20, success_event);
		}
		// "dragon", "score_submitted" and "fade_message" pass the whole response rather than the
		// nested value.
		case "dragon":
			return new DictionaryEventAction(ht_table, success_event);
		case "top5":
			return new TableInitAction((ArrayList)ht_table[cmd], success_event);
		case "dragonuser":
		{
			Dictionary<string, object> ht_table16 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryUpdateAction(ht_table16, success_event);
		}
		case "dragon_battle_result":
		{
			Dictionary<string, object> ht_table14 = (Dictionary<string, object>)ht_table[cmd];
			return new TableResultAction(ht_table14, success_event);
		}
		// This action gets only the user count and never gets the success handler.
		case "count_users":
			return new DragonMapAction((int)ht_table[cmd]);
		case "minigame_result":
			return new BoolResultAction((bool)ht_table[cmd], success_event);
		case "archer_result":
		{
			Dictionary<string, object> ht_table15 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table15, success_event);
		}
		case "dragon_rating":
		{
			Dictionary<string, object> ht_table15 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table15, success_event);
		}
		case "tournaments":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "tournament":
		{
			Dictionary<string, object> ht_table15 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table15, success_event);
		}
		case "score_submitted":
			return new DictionaryNotifyAction2(ht_table, success_event);
		case "user_tournaments":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "tournament_history":
		{
			Dictionary<string, object> ht_table15 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table15, success_event);
		}
		case "tournament_rating":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "guild_payment_contribution":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "revenue_systems":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "guild_message_list":
		{
			Dictionary<string, object> ht_table7 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table7, success_event);
		}
		case "new_guild_messages":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "tango_success":
			return new BoolResultAction((bool)ht_table[cmd], success_event);
		case "guild_info_board":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "treasury_index":
		{
			Dictionary<string, object> ht_table8 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table8, success_event);
		}
		case "extendable_items":
			return new ArrayListNotifyAction((ArrayList)ht_table[cmd], success_event);
		case "extending_item":
		{
			Dictionary<string, object> ht_table6 = (Dictionary<string, object>)ht_table[cmd];
			return new DictionaryNotifyAction2(ht_table6, success_event);
		}
		case "fade_message":
			return new FadeMessageAction(ht_table, success_event);
		}
		// Reached for any key not listed above and for the "0x_clean_cache" and non-int "time"
		// cases. Callers must expect null.
		return null;
	}
}
