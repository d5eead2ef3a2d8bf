/*
 * Treasury screen that loads GUITreasury as the Treasury panel and keeps its TreHandler. It
 * refreshes that handler after each character save through CharacterSaveAction.afterSaveHandler.
 * Init also sets World.ScreenBeforeDialog to the mansion.
 */
using UnityEngine;

internal partial class TreasuryScreen : ScreenBase
{

	private TreHandler treasuryHandler;

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override EScreenID ScreenID => EScreenID.treasury;

	internal override void Init(object state)
	{
		m_ScreenGameObject = World.LoadGuiObject("GUIInterface/GUITreasury", "Treasury", false);
		if (m_ScreenGameObject != null)
		{
			treasuryHandler = m_ScreenGameObject.GetComponent<TreHandler>();
		}
		if (World.GetCharacter() != null)
		{
			World.GetCharacter().SetHudState(ViewVisibilityMode.back);
		}
		CharacterSaveAction.afterSaveHandler += OnCharacterSaved;
		World.ScreenBeforeDialog = EScreenID.mansion;
	}

	protected override void OnDestroy()
	{
		// Unsubscribing here matches the += in Init. Otherwise the handler would stay attached
		// after the screen is destroyed and keep being called on later saves.
		CharacterSaveAction.afterSaveHandler -= OnCharacterSaved;
		UnityEngine.Object.Destroy(m_ScreenGameObject);
	}

	/// <summary>
	/// The treasury levels were saved, so the doors and stairs show them.
	/// </summary>
	private void OnCharacterSaved(object sender, System.EventArgs e)
	{
		if (treasuryHandler != null)
		{
			treasuryHandler.RefreshTextures();
		}
	}
}
