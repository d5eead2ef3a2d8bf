/*
 * Builds an opponent CharacterInfo from a server reply and passes it to the callback as the
 * sender. The opponent, user, opponent_items and state entries are required and cast directly. The
 * is_friend, karma_cost and wall_defence entries are optional: the first two default to false and
 * 0, and wall defence is set only when present.
 */
using System.Collections.Generic;

internal class OpponentInfoAction : Action
{
	internal OpponentInfoAction(Dictionary<string, object> info, System.EventHandler e, bool from_vars)
	{
		CharacterInfo opp_info = new CharacterInfo(EPoliticalSide.opponent);

		Dictionary<string,object> dic = (Dictionary<string, object>)info["opponent"];		
		Dictionary<string,object> opp = (Dictionary<string, object>)(dic)["user"];
		Dictionary<string,object> items = (Dictionary<string, object>)info["opponent_items"];
		opp_info.itemKey = (string)info["state"];
		bool is_friend = false;
		int karma =0;
		if(info.ContainsKey("is_friend")){
			is_friend = (bool)info["is_friend"];
		}
		if(info.ContainsKey("karma_cost")){
			karma = (int)info["karma_cost"];
		}
		if(info.ContainsKey("wall_defence")){
			opp_info.SetWallDefence((int)info["wall_defence"]);
		}
		opp_info.ApplyTable(opp, from_vars);
		opp_info.isFriendly = is_friend;
		// The karma cost is kept in the tutorialStep field.
		opp_info.tutorialStep = karma;
		if(items.ContainsKey("user_items"))
		{
			opp_info.ApplyItemsFromServer(items);
		}
					
		if(e != null)
		{
			e(opp_info,null);
		}																
	}
}
//=============================================================================
