/*
 * Turns a server fight result table into a BattleLog. Either constructor runs ParseAttackResult,
 * which reads the "fight_log" entry for both fighters, the winner, money, won and not-won items,
 * and damage. ParseAttackLog then turns the hit list into animation scenarios on both fighters'
 * clips, and ApplyVoiceAndEffects adjusts their sound events. IsQuest and IsLog must be set before
 * parsing because they choose where each fighter's table sits; the one-argument constructor leaves
 * both false. A missing "user" or "opponent" entry stops parsing early, so GetBattleLog can return
 * a partly filled log.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AttackResultParser
{
	internal bool IsQuest;
	internal bool IsLog;
    internal CharacterInfo HeroInfo;
    internal CharacterInfo OpponentInfo;
	
	public string _winner = string.Empty;
	
	public List<BattleLogElement> Log = new List<BattleLogElement>();
	private BattleLog m_BattleLog = new BattleLog();
	
	/// <summary>
	/// Set only in quest mode, from the opponent's GetBody result.
	/// </summary>
	private int oppLev;
	
	/// <summary>
	/// Filled from "token_items" entries that carry a parsable "user_item".
	/// </summary>
	internal List<Item> won_items = new List< Item > ();
	/// <summary>
	/// Filled from "won_items" entries that have both a title and a key.
	/// </summary>
	internal List<Item> NotWonItems =  new List<Item>();
	
	public AttackResultParser(Dictionary<string, object> tbl, bool isquest, bool islog)
	{
		IsQuest = isquest;
		IsLog = islog;
		ParseAttackResult( tbl );
	}
	
	public AttackResultParser(Dictionary<string, object> tbl)
	{
		ParseAttackResult( tbl );
	}
	
	public void ParseAttackResult( Dictionary<string, object> tbl )
	{
		if (this == null || tbl == null || !tbl.ContainsKey("fight_log"))
			return;
		
		// log
		Dictionary<string, object> tlog = (Dictionary<string, object>)tbl["fight_log"];
		if(tlog == null)
		{
			m_BattleLog.Log = null;
			return;
		}
		
		//hero
		HeroInfo = new CharacterInfo(EPoliticalSide.existing);
		if(!tlog.ContainsKey("user")) return;
		Dictionary<string, object> userTbl = (Dictionary<string, object>)tlog["user"];
		
		// Quest and log results nest the hero's table under a further "user" key; a plain fight
		// applies userTbl itself.
		if( IsQuest ) HeroInfo.ApplyTable((Dictionary<string, object>)userTbl["user"],false);
		else if( IsLog ) HeroInfo.ApplyTable((Dictionary<string, object>)userTbl["user"],false);
		else HeroInfo.ApplyTable( userTbl,false);
		
		if( tlog.ContainsKey( "user_items") ) {
			HeroInfo.SetItemsFromList((ArrayList)tlog["user_items"]);
		}
		
		m_BattleLog.isLog = IsLog;
		m_BattleLog.Hero_info = HeroInfo;
		
		OpponentInfo = new CharacterInfo(EPoliticalSide.opponent);
		if(!tlog.ContainsKey("opponent")) return;
		Dictionary<string, object> tinfo = (Dictionary<string, object>)tlog["opponent"];
		
		if( IsQuest )
		{
			OpponentInfo.ApplyTable((Dictionary<string, object>)tinfo["boss"],false);
			oppLev = OpponentInfo.GetBody();
		}
		else if( IsLog )
		{
			if( tinfo.ContainsKey( "user" ) )
				OpponentInfo.ApplyTable((Dictionary<string, object>)tinfo["user"],false);
			else if( tinfo.ContainsKey( "zombie" ) )
				OpponentInfo.ApplyTable((Dictionary<string, object>)tinfo["zombie"],false);
		}
		else
		{
			if( tinfo.ContainsKey( "zombie" ) )
				OpponentInfo.ApplyTable((Dictionary<string, object>)tinfo["zombie"],false);
			else
				OpponentInfo.ApplyTable( tinfo,false);
		}
		// When the opponent carries an item title, a bare copy keyed by that title is created. If
		// Item.GetPlaceHolder maps the key to a real placeholder, the item is equipped at index
		// placeholder minus one; for example, a placeholder with value 3 goes to equip index 2.
		if(OpponentInfo != null && !string.IsNullOrEmpty(OpponentInfo.itemTitle))
		{
			Item add_item = Item.CreateCopy();
			add_item.displayName = add_item.key = OpponentInfo.itemTitle;
			add_item.placeHolder = EPlaceHolder.ingredient;
			add_item.PrimaryHolders( ItemHolders.invalid);
			add_item.SecondaryHolders( ItemHolders.invalid);
			var oppHolderFrom = Item.GetPlaceHolder( add_item.key );
			add_item.placeHolder = oppHolderFrom;
			if(oppHolderFrom != EPlaceHolder.invalid)
				OpponentInfo.MoveItemToHolder(add_item, ItemContainer.equip, (int)(oppHolderFrom - 1));
		}
		if( tlog.ContainsKey("opponent_items"))		OpponentInfo.SetItemsFromList((ArrayList)tlog["opponent_items"]);
		
		m_BattleLog.Opponent_info = OpponentInfo;
		if (tlog.ContainsKey ("debug_log")) {
			m_BattleLog.strLog = ((string)tlog ["debug_log"]).Split('\n');
		}
		
		if(World.UseDebugLog)UnityEngine.Debug.LogError("dbg- log = "+m_BattleLog.strLog);
		
		bool hero_is_first = false; 
		// True only when the parsed hero is the local player; the winner mapping below depends on
		// it.
		if(this.HeroInfo.m_UserID == World.Instance.Character.m_UserID) hero_is_first = true; 
		
		if(tlog.ContainsKey("winner") )
		{
			this._winner = tlog["winner"].ToString();
			
			// The server names sides from the table's own view. When the hero is not the local
			// player, "user" and "opponent" are swapped, so "user" becomes EWinner.opponent. Any
			// other value leaves m_BattleLog.winner as it was.
			switch(this._winner)
			{
			case "user": 	
				m_BattleLog.winner = (hero_is_first) ? EWinner.user : EWinner.opponent; 
				break;
			case "opponent": 
				m_BattleLog.winner = (hero_is_first) ? EWinner.opponent : EWinner.user; 
				break;
			case "draw": 	
				m_BattleLog.winner = EWinner.draw;
				break;
			}	
		}
		
		if(tlog.ContainsKey("save_money1")) m_BattleLog.save_money1 = (int)tlog["save_money1"];
		if(tlog.ContainsKey("save_money2")) m_BattleLog.save_money2 = (int)tlog["save_money2"];
		if(tlog.ContainsKey("save_money4")) m_BattleLog.save_money4 = (int)tlog["save_money4"];
		
		if(tlog.ContainsKey("wall_defence")) m_BattleLog.wall_defence = (int)tlog["wall_defence"];
		
		FightResult fResult = new FightResult();
		
		if(tlog.ContainsKey("won_money")) fResult.gold = (int)tlog["won_money"];
		if(tlog.ContainsKey("won_money2")) fResult.shrooms = (int)tlog["won_money2"];
		if(tlog.ContainsKey("won_money4")) fResult.money4 = (int)tlog["won_money4"];
		if(tlog.ContainsKey("won_minions")) fResult.minions = (int)tlog["won_minions"];
		if(tlog.ContainsKey("wall_defence")) fResult.wall_defence = (int)tlog["wall_defence"];
		if(tlog.ContainsKey("karma")) fResult.karma = (int)tlog["karma"];
		
		
		if(tlog.ContainsKey("token_items"))
		{
			// For a zombie opponent outside log viewing, the current items are requested from the
			// server again.
			if( !IsLog && m_BattleLog.Opponent_info.CurrRace == ERace.zombie)
			{
				ServerHandler.QueuePacket( new CurrentItemsPacket(),null);
			}
			
			var tbl_won_items = (ArrayList)tlog["token_items"];
			foreach( Dictionary<string, object> tok in tbl_won_items) {
				if( tok.ContainsKey("user_item") ) {
					var curr_item = Item.FromJson((Dictionary<string, object>)tok["user_item"]);
					if( curr_item != null) {
						won_items.Add( curr_item );
					}
				}
			}
		}
		
		m_BattleLog.won_items = won_items;
		
		if(tlog.ContainsKey("won_items"))
		{
			var tbl_won_items = (ArrayList)tlog["won_items"];
			foreach(Dictionary<string, object> tok in tbl_won_items)
			{
				List<int> item_titles = new List<int>();
				// A string title is split on ';' and entries that fail int.TryParse are dropped,
				// so "12;x;7" gives [12, 7]. An int title is taken as it is, and any other type
				// gives no titles.
				if(tok.ContainsKey("title"))
				{
					object obj = tok["title"];
					if(obj is string)
					{
						string ttt = (string)obj;
						var tt1 = ttt.Split(';');
						for(int yy=0; yy<tt1.Length; ++yy)
						{
							int qqq=0;
							if(int.TryParse(tt1[yy], out qqq))
							{
								item_titles.Add(qqq);
							}
						}
					}
					else if(obj is int)
					{
						item_titles.Add((int)(obj));
					}
				}
				
				string item_holder = string.Empty;
				if(tok.ContainsKey("key"))
				{
					item_holder = tok["key"].ToString();
				}
				
				bool item_is_rare = false;
				if(tok.ContainsKey("is_rare"))
				{
					item_is_rare = (bool)tok["is_rare"];
				}
				
				if(item_titles.Count > 0 && item_holder != string.Empty)
				{
					var newItem = Item.CreateCopy();
					newItem.titleIds = item_titles;
					newItem.key = item_holder;
					newItem.isRare = item_is_rare;
					NotWonItems.Add(newItem);
				}
			}
		}
		
		m_BattleLog.not_won_items = NotWonItems;
		
		// Experience is recorded only when the winner block above resolved to EWinner.user, so
		// that block must run first.
		if(m_BattleLog.winner == EWinner.user)
			if(tlog.ContainsKey("won_experience")) fResult.exp = (int)tlog["won_experience"];
		
		m_BattleLog.fResult = fResult;
		
		if(tlog.ContainsKey("user_damage")) m_BattleLog.HeroDamage = (int)tlog["user_damage"];
		if(tlog.ContainsKey("opponent_damage"))	m_BattleLog.OppoDamage = (int)tlog["opponent_damage"];	
		
		if (tlog.ContainsKey ("log")) {
			ArrayList attackLog = (ArrayList)tlog ["log"];
	
			ParseAttackLog (attackLog, _winner);
			m_BattleLog.Log = Log;
			if(m_BattleLog.Log == null)
			{
				ErrorReportException.SentFormattedMSG("log.Log == null", "test - 1");
			}
		}
		else {
			ErrorReportException.SentFormattedMSG("info.ContainsKey( log )", "test - 2");
		}
		
		if( tlog.ContainsKey("id") )
		{
			// The fight log ID is stored under "BATTLE_LOG" only while the local character is
			// active.
			m_BattleLog.FightLogID = (int)tlog["id"];
			if(World.GetCharacter().IsActive())
			{
				PlayerPrefs.SetInt("BATTLE_LOG",m_BattleLog.FightLogID);
			}
		}
	}
	
	public BattleLog GetBattleLog()
	{
		return m_BattleLog;
	}
	
	/// <summary>
	/// Builds both clips' scenarios from the hit list, each starting with an idle step, and appends
	/// steps in the order the log lists them. Once any reaction action contains "knockout",
	/// isKnockOut stays set for the rest of the log. It then suppresses the padding idles and the
	/// loser's lose steps.
	/// </summary>
	private void ParseAttackLog(ArrayList tbl, string winner)
	{
		if(this == null || m_BattleLog == null || tbl == null)
			return;
		
		var sLogs = tbl;
		
		bool isKnockOut = false;
		m_BattleLog.HeroClip = ClipManager.GetClipByUser(m_BattleLog.Hero_info);
		m_BattleLog.HeroClip.scenario = new SpriteAnimationScenario(m_BattleLog.HeroClip);
		m_BattleLog.HeroClip.scenario.CurrentStep = m_BattleLog.HeroClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		m_BattleLog.OpponentClip = ClipManager.GetClipByUser(m_BattleLog.Opponent_info);
		m_BattleLog.OpponentClip.scenario = new SpriteAnimationScenario(m_BattleLog.OpponentClip);
		m_BattleLog.OpponentClip.scenario.CurrentStep = m_BattleLog.OpponentClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
		
		foreach (Dictionary<string, object> smallLog in sLogs)
		{
			if (smallLog.ContainsKey ("user_hit"))
			{
				ArrayList hit_events = (ArrayList)smallLog["user_hit"];
				
				// For each hit, the defender idles for two loops, then the attacker's action and
				// the defender's reaction are added side by side. At the second hit only, the
				// attacker first gets one extra idle.
				int hitCount = 1;
				foreach (Dictionary<string, object> hit in hit_events)
				{
					string userActionKey = (string)hit["user"];
					string oppoActionKey = (string)hit["opponent"];
					
					string userAction = ClipManager.GetClipAction(m_BattleLog.HeroClip, userActionKey);
					string oppoAction = ClipManager.GetClipAction(m_BattleLog.OpponentClip, oppoActionKey);
					
					if(oppoAction.Contains("knockout"))
					{
						isKnockOut = true;
					}
					
					if(hitCount == 2)
					{
						m_BattleLog.HeroClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
					}
					
					m_BattleLog.OpponentClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, 2);
					
					SpriteAnimationScenarioStep userStep = m_BattleLog.HeroClip.scenario.AddStep(userAction, userAction, ESpriteAnimationScenarioAction.Play);
					SpriteAnimationScenarioStep oppoStep = m_BattleLog.OpponentClip.scenario.AddStep(oppoAction, oppoAction, ESpriteAnimationScenarioAction.Play);
					
					int damage = 0;
					if(hit.ContainsKey("damage"))
						damage = (int)hit["damage"];
					// The attacker's step carries a FightEvent pointing at the defender's step and
					// clip, with the hit's damage, or 0 when "damage" is absent.
					userStep.FightEvent = new SpriteAnimationScenarioEvent(oppoStep, m_BattleLog.OpponentClip, damage, ClipManager.GetActionType(userActionKey, oppoActionKey));
					
					// The "user" and "opponent" keys have already been read, so this test reduces
					// to the first hit. Then, unless a knockout has happened, a reaction shorter
					// than the attack is followed by an extra defender idle.
					if(hitCount == 1 && hit.Count > 1)
					{
						if(!isKnockOut && oppoStep.GetSegmentLength() < userStep.GetSegmentLength())
						{
							m_BattleLog.OpponentClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
						}
					}
					
					++hitCount;
				}
			}
			
			// Same sequence as "user_hit", with the opponent attacking and the hero reacting.
			if (smallLog.ContainsKey ("opponent_hit"))
			{	
				ArrayList hit_events = (ArrayList)smallLog["opponent_hit"];
				
				int hitCount = 1;
				foreach (Dictionary<string, object> hit in hit_events)
				{
					string oppoActionKey = (string)hit["opponent"];
					string userActionKey = (string)hit["user"];
					
					string oppoAction = ClipManager.GetClipAction(m_BattleLog.OpponentClip, oppoActionKey);
					string userAction = ClipManager.GetClipAction(m_BattleLog.HeroClip, userActionKey);
					
					if(userAction.Contains("knockout"))
					{
						isKnockOut = true;
					}
					
					if(hitCount == 2)
					{
						m_BattleLog.OpponentClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
					}
					
					m_BattleLog.HeroClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.LoopCount, 2);
					
					SpriteAnimationScenarioStep oppoStep = m_BattleLog.OpponentClip.scenario.AddStep(oppoAction, oppoAction, ESpriteAnimationScenarioAction.Play);
					SpriteAnimationScenarioStep userStep = m_BattleLog.HeroClip.scenario.AddStep(userAction, userAction, ESpriteAnimationScenarioAction.Play);
					
					int damage = 0;
					if(hit.ContainsKey("damage") )
						damage = (int)hit["damage"];
					
					oppoStep.FightEvent = new SpriteAnimationScenarioEvent(userStep, m_BattleLog.HeroClip, damage, ClipManager.GetActionType(oppoActionKey, userActionKey));
					
					if(hitCount == 1 && hit.Count > 1)
					{
						if(!isKnockOut && userStep.GetSegmentLength() < oppoStep.GetSegmentLength())
						{
							m_BattleLog.HeroClip.scenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Play);
						}
					}
					++hitCount;
				}
			}
		}
		
		// Uses the raw server string, not the hero-relative EWinner value, so "user" always means
		// the table's user clip wins.
		switch(winner)
		{
		case "user": 
			m_BattleLog.HeroClip.scenario.AddStep("win", "win", ESpriteAnimationScenarioAction.PlayAndStopEvent);
			
			ApplyVoiceAndEffects(m_BattleLog.HeroClip, m_BattleLog.Hero_info);
			ApplyVoiceAndEffects(m_BattleLog.OpponentClip, m_BattleLog.Opponent_info);
			
			if(!isKnockOut)
			{
				m_BattleLog.OpponentClip.scenario.AddStep("lose", "lose", ESpriteAnimationScenarioAction.Play);
				m_BattleLog.OpponentClip.scenario.AddStep("lose_loop", "lose_loop", ESpriteAnimationScenarioAction.Loop);
			}
			
			break;
		case "opponent": 
			m_BattleLog.OpponentClip.scenario.AddStep("win", "win", ESpriteAnimationScenarioAction.PlayAndStopEvent);
			
			ApplyVoiceAndEffects(m_BattleLog.OpponentClip, m_BattleLog.Opponent_info);
			ApplyVoiceAndEffects(m_BattleLog.HeroClip, m_BattleLog.Hero_info);
			
			if(!isKnockOut)
			{
				m_BattleLog.HeroClip.scenario.AddStep("lose", "lose", ESpriteAnimationScenarioAction.Play);
				m_BattleLog.HeroClip.scenario.AddStep("lose_loop", "lose_loop", ESpriteAnimationScenarioAction.Loop);
			}
			
			break;
		case "draw": 
			// In a draw both clips play "lose"; only the hero's step uses the Event variant of
			// play-and-stop.
			m_BattleLog.HeroClip.scenario.AddStep("lose", "lose", ESpriteAnimationScenarioAction.PlayAndStopEvent);
			m_BattleLog.OpponentClip.scenario.AddStep("lose", "lose", ESpriteAnimationScenarioAction.PlayAndStop);
			
			ApplyVoiceAndEffects(m_BattleLog.HeroClip, m_BattleLog.Hero_info);
			ApplyVoiceAndEffects(m_BattleLog.OpponentClip, m_BattleLog.Opponent_info);
			break;
		}
	}
	
	/// <summary>
	/// Only events whose stringParameter is "sound" are touched. Gendered events get a "_f" or "_m"
	/// suffix and a fixed flag, so a later pass over the same event skips the suffix step. Any
	/// other gender leaves them unchanged.
	/// </summary>
	private void ApplyVoiceAndEffects(SpriteAnimationClip clip, CharacterInfo info)
	{
		foreach(SpriteAnimationEvent sae in clip.events)
		{
			if(sae.stringParameter != "sound")
				continue;
			
			if(sae.FxFlag == EFXflag.eventWithSex)
			{
				if(info.CurrGender == EGender.female)
				{
					sae.FxFlag = EFXflag.isWoman;
					sae.functionName += "_f";
				}
				
				if(info.CurrGender == EGender.male)
				{
					sae.FxFlag = EFXflag.isMan;
					sae.functionName += "_m";
				}
			}
			else
			{
				// For anyone but the local player, win and lose sounds have stringParameter
				// cleared, so they no longer match the "sound" check.
				if(info.m_UserID != World.Instance.Character.m_UserID)
				{
					if(sae.FxFlag == EFXflag.eventLose || sae.FxFlag == EFXflag.eventWin)
					{
						sae.stringParameter = string.Empty;
					}
				}
			}
			
		}
	}
}
