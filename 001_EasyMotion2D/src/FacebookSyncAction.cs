/*
 * Reads the user blocks under user1 and user2 into two fresh character records, then fills a sync
 * record from the current character: body, gender, locale name, race and user id. Then it notifies
 * the handler with no arguments and opens the sync screen with that record. Both user1 and user2
 * must hold a user table, or the lookup throws.
 */
using System;
using System.Collections.Generic;

internal class FacebookSyncAction : Action
{
	internal FacebookSyncAction(Dictionary<string, object> tbl, EventHandler evnt)
	{
		CharacterInfo characterInfo = new CharacterInfo(EPoliticalSide.existing);
		CharacterInfo characterInfo1 = new CharacterInfo(EPoliticalSide.existing);
		Dictionary<string, object> item = (Dictionary<string, object>)((Dictionary<string, object>)tbl["user1"])["user"];
		Dictionary<string, object> strs = (Dictionary<string, object>)((Dictionary<string, object>)tbl["user2"])["user"];
		characterInfo.ApplyTable(item, true);
		characterInfo1.ApplyTable(strs, true);
		FacebookSyncData syncData = new FacebookSyncData();
		syncData.body = World.Instance.Character.GetBody();
		syncData.gender = World.Instance.Character.CurrGender;
		syncData.name = World.Instance.Character.GetLocale();
		syncData.race = World.Instance.Character.CurrRace;
		syncData.playerId = World.Instance.Character.m_UserID;
		if (evnt != null)
		{
			evnt(null, null);
		}
		World.ShowScreenWithTag(EScreenID.facebook_synch, new ScreenSaveData(), syncData);
	}
}
