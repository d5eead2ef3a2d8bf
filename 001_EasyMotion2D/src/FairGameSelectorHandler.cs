/*
 * Lets the player swipe between game screens on a draggable NGUI panel and open a selected game.
 * At the end of a drag, landing on a configured stop index teleports the panel to another screen
 * index and position, shifting the clip range so the visible area stays put. The current screen
 * index is handed to the opened screen through ScreenSaveData.State.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FairGameSelectorHandler : BaseScreenHandler
{
	internal const int ScreenCount = 6;

	public UIDraggablePanel dragPanel;
	public UIGrid gridGames;

	public Transform gameItemBlank;

	/// <summary>
	/// Starts at -2 unless set before Start, which passes it to the panel as the initial screen.
	/// </summary>
	public int currScrId;
	public int leftStopIndex;
	public int leftJampIndex;
	public Vector3 leftJampPosition;
	public int rightStopIndex;
	public int rightJampIndex;
	public Vector3 rightJampPosition;

	public FairGameSelectorHandler() : base()
	{
		this.currScrId = -2;
	}

	protected override void Start()
	{
		base.Start();
		this.dragPanel.SetCurrentScreenMomentum(this.currScrId);
		World.SetTransitionVisible(false);
	}

	private void OnDragGames(string dragState)
	{
		bool canJamp;

		// The jump is allowed when the drag did not move to a lower screen index. For example,
		// from screen 2 to 3 it is allowed, but from 3 to 2 it is not.
		canJamp = true;
		if (dragState == "end")
		{
			if (this.currScrId > this.dragPanel.CurrentScreen)
			{
				canJamp = false;
			}
			this.currScrId = this.dragPanel.CurrentScreen;
			// The left jump needs canJamp true and the right jump needs it false, so at most one
			// of the two jumps fires per drag.
			if (this.currScrId == this.leftStopIndex && canJamp)
			{
				this.currScrId = this.leftJampIndex;
				this.dragPanel.CurrentScreen = this.currScrId;
				this.dragPanel.transform.localPosition = this.leftJampPosition;
				Vector4 clipRange = this.dragPanel.GetComponent<UIPanel>().clipRange;
				// The clip offset is the negative of the panel offset so the clipping window stays
				// fixed on screen. For example, a jump position x of -1200 gives a clipRange.x of
				// 1200.
				clipRange.x = -this.leftJampPosition.x;
				this.dragPanel.GetComponent<UIPanel>().clipRange = clipRange;
			}
			if (this.currScrId == this.rightStopIndex && !canJamp)
			{
				this.currScrId = this.rightJampIndex;
				this.dragPanel.CurrentScreen = this.currScrId;
				this.dragPanel.transform.localPosition = this.rightJampPosition;
				Vector4 clipRange = this.dragPanel.GetComponent<UIPanel>().clipRange;
				clipRange.x = -this.rightJampPosition.x;
				this.dragPanel.GetComponent<UIPanel>().clipRange = clipRange;
			}
		}
	}

	private void OnShellClick()
	{
		ScreenSaveData data;

		if (!World.GetCharacter().CanOpenScreen(EScreenID.game_shell, false))
		{
			return;
		}
		data = new ScreenSaveData();
		// The opened screen receives the carousel index the player was on.
		data.State = this.currScrId;
		World.ShowScreenWithData(EScreenID.game_shell, data);
	}

	private void OnFortuneClick()
	{
		ScreenSaveData data;

		data = new ScreenSaveData();
		data.State = this.currScrId;
		// Unlike OnShellClick, this opens without a CanOpenScreen check.
		World.ShowScreenWithData(EScreenID.game_fortune, data);
	}

	private void OnNextClick()
	{
	}
}
