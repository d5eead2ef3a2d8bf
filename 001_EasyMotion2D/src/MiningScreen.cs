/*
 * Shroom mine screen. Init sets the HUD to back when a character exists, builds the view through
 * LoadMiningView, then releases the spinner lock named after the screen id. CanSetScreen returns
 * false and Draw does nothing.
 */
using System;
using UnityEngine;

internal partial class MiningScreen : ScreenBase
{

	private SpriteAnimationClip firstClip;

	private SpriteAnimationClip secondClip;

	private MiningHandler miningHandler;

	internal override EScreenID ScreenID => EScreenID.shroomsmine;

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override bool CanSetScreen()
	{
		return false;
	}

	internal override void Draw()
	{
	}

	internal override void Init(object state)
	{
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().SetHudState(ViewVisibilityMode.back);
		}
		LoadMiningView();
		World.Instance.m_SpinnerHandler.SetLock(ScreenID.ToString(), false);
	}

	/// <summary>
	/// Skips the base Back handler and drops EScreenID.cave from the history before calling
	/// GoBackScreen.
	/// </summary>
	protected override void Back(object sender, EventArgs eventData)
	{
		World.RemoveScreenFromHistory(EScreenID.cave);
		World.GoBackScreen();
	}

	protected override void OnDestroy()
	{
		// Resets sprite animation state before the screen object is destroyed.
		SpriteAnimationUtility.ResetSpriteState();
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}

	/// <summary>
	/// Loads the view of the running shroom mine with its miner and shroom animations.
	/// </summary>
	private void LoadMiningView()
	{
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUIShroomsMine", ScreenIDStr, false);
		miningHandler = m_ScreenGameObject.GetComponent<MiningHandler>();
		miningHandler.Init();
	}
}
