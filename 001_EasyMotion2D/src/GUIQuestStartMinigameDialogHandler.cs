/*
 * Shows the start prompt for the chosen mini-game and reward, and counts down six seconds before
 * starting it by itself. Every way out destroys the object, and OnDestroy then reports to the
 * callback whether the game was started.
 */
using UnityEngine;
using System;

public class GUIQuestStartMinigameDialogHandler : MonoBehaviour
{

	public  UILabel		captionText;
	public  UILabel		labelText;
	public  UISprite	spriteRewardSlot;
	public  UISprite	spriteReward;
	public  UISprite	spriteGame;
	public  UILabel		labelReward;
	public  UILabel		buttonStartLabel;

	private bool		mbGameStarted	= false;
	
	private System.EventHandler eventHandler = null;

	public void Init (QuestMiniGame game, EventHandler _callBack)
	{
		eventHandler	= _callBack;
		
		labelReward.AutoPixelPerfect = true;
		labelReward.text = game.selectedReward.GetRevardStringValue();
		// Uses the "_on" version of the reward icon.
		spriteReward.spriteName = game.selectedReward.rewardIcon.Replace("_of", "_on");
		spriteReward.MakePixelPerfect();
		spriteReward.AutoPixelPerfect = true;
		
		spriteGame.AutoPixelPerfect = true;
		spriteGame.spriteName = game.currentGame.iconName;
		spriteGame.MakePixelPerfect();
		
		captionText.text = game.GetGameTypeText();
		// Fills the &minigame, &result and &value placeholders in the localized text.
		labelText.text = Locale.GetText(2050).Replace("&minigame", captionText.text).Replace("&result", GUIQusetGameBase.GetRewardString(game));
		labelText.text = labelText.text.Replace("&value", game.selectedReward.GetRevardStringValue());
		
		// Counts from 6 to 0 over six seconds, and OnSetTimer updates the button label on each
		// value.
		TweenValueInt tLable = TweenValueInt.Begin(gameObject, 6, 6, 0);
		tLable.target = transform;
		tLable.functionName = "OnSetTimer";
	}

	void OnSetTimer (int val)
	{
		buttonStartLabel.text = Locale.GetText(1650) + "(" + val + ")";
		// Reaching zero starts the game as if Start had been clicked.
		if (val == 0)
		{
			OnStartClick();
		}
	}
	
	private void OnStartClick ()
	{
		mbGameStarted = true;
		Destroy(gameObject);
	}

	private void OnDismissClick ()
	{
		Destroy(gameObject);
	}
	
	private void OnGlobalEscapeClick()
	{
		Destroy(gameObject);
	}

	private void OnDestroy ()
	{
		if(eventHandler != null)
		{ 
			// The started flag is passed as the sender: true only after OnStartClick, false after
			// a dismiss or escape.
			eventHandler(mbGameStarted, null);
		}
	}
}
