using System;
using System.Collections.Generic;
using UnityEngine;

partial class BattlefieldQuestScreen : ScreenBase 
{
	internal static bool IsActive;
	
	internal BattlefieldQuestScreen()
	{}
	
	protected override bool IsContainsHelpBtn()
	{
		return false;
	}
	
	internal override bool IsPossibleScreenForDragonIntro()
	{
		return false;
	}
	
	protected override bool IsContainsBackBtn()
	{
		return false;
	}
	
	internal override bool IsUseDeviceBackBtn()
	{
		return true;
	}
	
	internal override bool Close(EventHandler clb, bool exit)
	{
		return false;
	}
	
	internal override bool IsSendBlank()
	{
		return false;
	}
	
	internal override bool CanSetScreen()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get{return EScreenID.battlefield_quest;}
	}
	
	internal override int GetStartStepTutorial (int step)
	{
		return -1;
	}
	
	internal override void Init( object state )
	{
		World.UpdateWindowState(ViewVisibilityMode.hide);
		m_ScreenGameObject = World.LoadGuiObject ("GUIInterface/GUIQuestBattle", PanelNames.bmc (), false);

		// A null state skips loading the fight log and the quest setup.
		if (state != null) {
			Dictionary<string, object> table = (Dictionary<string, object>)state;
			
			int log_id = (int)table ["fight_log_id"];

			Packet pac = new GetFightLogPacket (log_id.ToString());
			ServerHandler.QueuePacket (pac, new System.EventHandler(SatisivieDealer));
			// An existing CurrentQuest is kept and is not replaced by the one from the table.
			if(World.CurrentQuest == null)
				World.CurrentQuest = new QuestInfo(table);			
		}
	}

	/// <summary>
	/// Asks for the log of a quest fight that ended at once (a skipped quest) to play it.
	/// </summary>
	internal void ProccessFightResultQuest(int log_id)
	{
		ServerHandler.QueuePacket (new GetFightLogPacket (log_id.ToString()), new System.EventHandler(SatisivieDealer));
	}

	/// <summary>
	/// The quest fight log arrived: the fight plays on the quest battle view. Without a log there is
	/// no fight to show and the player goes back.
	/// </summary>
	private void SatisivieDealer(object sender, EventArgs e)
	{
		if (m_ScreenGameObject == null)
			return;
		if (sender is Dictionary<string, object>)
		{
			AttackResultParser parser = new AttackResultParser((Dictionary<string, object>)sender, true, true);
			m_ScreenGameObject.GetComponent<QuestBattleFieldHandler>().Init(parser.GetBattleLog());
		}
		else
		{
			World.GoBackScreen();
		}
	}
}
