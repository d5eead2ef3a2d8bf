/*
 * A guild arena battle screen that hides the window and has no back, help or device back button,
 * and it cannot be set as a screen. Init first calls the static m_BattleFieldInited hook and then
 * loads the view. WonAndGetPandoaBox hands a battle log to the view's handler.
 */
using UnityEngine;


class GuildArenaBattleScreen : ScreenBase 
{
	public GuildArenaBattleScreen() 
	{
	}

	/// <summary>
	/// A static hook that every Init of this screen calls with null arguments, if it is set.
	/// </summary>
	public static System.EventHandler m_BattleFieldInited = null;

	protected override bool IsContainsBackBtn()
	{
		return false;
	}
	
	protected override bool IsContainsHelpBtn()
	{
		return false;
	}
	
	internal override bool IsUseDeviceBackBtn()
	{
		return false;
	}

	internal override bool IsSendBlank()
	{
		return false;
	}

	internal override bool CanSetScreen ()
	{
		return false;
	}

	internal override EScreenID ScreenID
	{
		get{return EScreenID.guild_arena_battle;}
	}
	
	internal override int GetStartStepTutorial (int step)
	{
		return -1;
	}

	internal override bool IsPossibleScreenForDragonIntro ()
	{
		return false;
	}

	/// <summary>
	/// Needs Init to have run first, since the log goes to the loaded view's handler.
	/// </summary>
	internal void WonAndGetPandoaBox (BattleLog log)
	{
		m_ScreenGameObject.GetComponent<GUIGuildArenaBattleHandler>().Init(log);
	}

	internal override void Init (object state)
	{
		if (m_BattleFieldInited != null)
			m_BattleFieldInited (null, null);

		World.UpdateWindowState (ViewVisibilityMode.hide);

		m_ScreenGameObject = World.LoadGuiObject ("GUIGuildArenaBattle", PanelNames.bnq (), false);
	}
}
