/*
 * Runs the shared shell of a quest mini-game: a countdown label driven by the global minigame
 * timer, skip and result dialogs, and closing back to the quest window. Update polls the timer
 * each frame, and once it reaches zero it clears game and canplay and calls the OnGameFinish hook.
 * Derived games call ShowResult to end a round. The loss dialog's Yes leads to RestartGame, and
 * every other exit runs ClearState before CloseGame. The static helpers parse puzzle layouts and
 * delete the puzzle values stored in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class GUIQusetGameBase : MonoBehaviour
{
	public QuestHandler questHandler;
	public QuestMiniGame questMiniGame;
	/// <summary>
	/// Seconds left, copied from the minigame timer each frame while a timed game runs.
	/// </summary>
	internal float timer;
	public UILabel timerLabel;
	public UILabel revardLabel;
	public UISprite revardIcon;
	public bool game = true;
	public bool canplay = true;
	public bool timerEnable;
	/// <summary>
	/// Makes sure the last-ten-seconds sound starts only once each time the timer drops into that
	/// range.
	/// </summary>
	private bool is10seconds;

	public abstract EQuestGame questGame
	{
		get;
	}

	protected virtual void Update()
	{
		if(!game) return;
		if(timerLabel == null) return;
		if(questMiniGame == null) return;
		// Games that have no timer show a fixed green placeholder instead of a countdown.
		if(!questMiniGame.gameWithTimer)
		{
			timerLabel.text = "--:--";
			timerLabel.color = Color.green;
			return;
		}
		timer = World.Instance.TimerService.Get(ETimer.minigame_timer);
		if(timer < 0) timer = 0;
		// TimeSpan.Minutes leaves out whole hours, so 75.4 seconds shows as "01:15" and the label
		// only reads correctly under an hour.
		TimeSpan timeSpan = TimeSpan.FromSeconds(timer);
	    timerLabel.text = timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
		timerLabel.color = timeSpan.TotalSeconds <= 10 ? Color.red : Color.white;
		if(timeSpan.TotalSeconds <= 10 && !is10seconds)
		{
			World.PlayFxCicle("sfx_time", -1f, 10f);
			is10seconds = true;
		}
		// Clearing the flag when the time is back above ten seconds, as after a restart, lets the
		// warning sound play again.
		if(timeSpan.TotalSeconds > 10) is10seconds = false;
		// Update only calls OnGameFinish from here, and setting game to false makes every later
		// Update return at once.
		if(timer == 0)
		{
			canplay = false;
			game = false;
			OnGameFinish();
		}
	}


	void OnSkipGameClick()
	{
		WrapWndParams mparams = new WrapWndParams(2023);
		mparams.Caption = Locale.GetText(688);
		// The quest game enum value, cast to int, is used as the text id of the mini-game's name
		// placed into the message.
		mparams.text = Locale.GetText(2023).Replace("&minigame", Locale.GetText((int)questGame));
		mparams.Style = OnSkipDialogResult;
		mparams.NoticeId = "ib_stranger";
		mparams.Buttons = new ArrayList { EButton.Yes, EButton.No };
		DialogManager.ShowDialogWindowNGUI(mparams);
	}
	/// <summary>
	/// Only Yes clears the state and closes the game. Returning true in both cases dismisses the
	/// dialog.
	/// </summary>
	bool OnSkipDialogResult(object sender, EButton btn)
	{
		if (btn == EButton.Yes)
		{
			ClearState();
			CloseGame();
		}
		return true;
	}

	/// <summary>
	/// The quest window is restored only when a questHandler is set. The game object is destroyed
	/// either way.
	/// </summary>
	public void CloseGame()
	{
		if(questHandler != null)
		{
			World.UpdateWindowState(ViewVisibilityMode.back_chat);
			questHandler.SetActiveWnd(true);
		}
		Destroy(gameObject);
	}
	protected virtual void OnGameFinish()
	{
		GameObject fx;

		fx = new GameObject("FX: sfx_time");
		if(fx != null)
		{
			Destroy(fx);
		}
	}
	protected virtual void RestartGame() {}


	public void ShowResult(bool win)
	{
		World.Instance.TimerService.Stop(ETimer.minigame_timer);
		WrapWndParams mparams = new WrapWndParams(2039);
		mparams.NoticeId = "ib_stranger";
		timerEnable = false;
		ClearState();
		if(win)
		{
			mparams.Caption = Locale.GetText(674);
			mparams.text = Locale.GetText(2039).Replace("&result", GetRewardString(questHandler.miniGame));
			mparams.sound = EDialogSound.ui_uspeh;
			mparams.Style = OnWinDialogResult;
			DialogManager.ShowDialogWindowNGUI(mparams);
		}
		else
		{
			// Hidden-object games get only an Ok button after a loss. Ok is not Yes, so
			// OnLooseDialogResult clears and closes instead of restarting.
			bool playAgain = questMiniGame.miniGameType == EQuestGame.hidden_object;
			mparams.Caption = Locale.GetText(2045);
			mparams.text = Locale.GetText(playAgain? 2083 : 2044);
			mparams.sound = EDialogSound.ui_neudacha;
			mparams.Buttons = playAgain? new ArrayList { EButton.Ok } : new ArrayList { EButton.Yes, EButton.No };
			mparams.Style = OnLooseDialogResult;
			DialogManager.ShowDialogWindowNGUI(mparams);
		}
	}

	/// <summary>
	/// Fills the reward's &amp;value placeholder with the selected reward amount.
	/// </summary>
	public static string GetRewardString(QuestMiniGame game)
    {
		string result = string.Empty;

		result = game.GetRewardText(true);
		result = result.Replace("&value", game.selectedReward.rewardValue.ToString());

		return result;
    }

    bool OnWinDialogResult(object sender, EButton btn)
    {
		CloseGame();

		return true;        
    }

    /// <summary>
    /// Keeps t at least five seconds below the quest timer. For example, t = 120 with a quest timer
    /// of 100 gives 95, while a smaller t is returned unchanged.
    /// </summary>
    internal float CheckTimer(float t)
    {
        float questTimer = World.Instance.TimerService.Get(ETimer.quest_timer);

        if (t >= questTimer)
        {
            t = questTimer - 5;
        }

        return t;
    }    

	bool OnLooseDialogResult (object sender, EButton btn)
	{
		if(btn == EButton.Yes)
		{
			RestartGame();
			return true;
		}
		else
		{
			ClearState();
			CloseGame();
			return true;
		}
	}

	/// <summary>
	/// Rows are split on ';' and cells on ','. The width comes from the first row, and the result
	/// is indexed [column, row]. For example, "1,2,3;4,5,6" gives a 3x2 array with [2,1] = 6.
	/// </summary>
	public static int[,] GetPuzzleArray(string str)
	{		
		if(string.IsNullOrEmpty(str)) return null;

		int w = 0;
		int h = 0;
		string[] rows = str.Split(';');
	    h = rows.Length;
		w = rows[0].Split(',').Length;		

	    int[,] currentState = new int[w,h];
		for(int r = 0; r < h; r++)
		{
			string[] cells = rows[r].Split(',');
			for(int c = 0; c < w; c++)
			{
				// A row shorter than the first row, or a cell that is not an integer, throws here.
				currentState[c, r] = Int32.Parse(cells[c].ToString());
			}
		}
		return currentState;
	}

#region State functions

	protected virtual void SaveGameState(){}
	protected virtual void RestoreGameState(){}
	protected virtual void ClearState(){}

	/// <summary>
	/// Deletes the saved timer, time, state and move values for both puzzle variants, then saves
	/// PlayerPrefs.
	/// </summary>
	public static void ClearMiniGameStates()
	{
		PlayerPrefs.DeleteKey("puzzle_timer");
		PlayerPrefs.DeleteKey("puzzle_time");
		PlayerPrefs.DeleteKey("puzzle_state");
		PlayerPrefs.DeleteKey("puzzle_moves");

		PlayerPrefs.DeleteKey("puzzle_15_timer");
		PlayerPrefs.DeleteKey("puzzle_15_time");
		PlayerPrefs.DeleteKey("puzzle_15_state");
		PlayerPrefs.DeleteKey("puzzle_15_moves");

		PlayerPrefs.Save();
	}
#endregion

}
