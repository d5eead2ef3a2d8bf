/*
 * Runs a heads-or-tails choice tied to SlotMashineHandler. While a round runs, the tail and head
 * buttons blink alternately every 0.1 s. A click sends a SlotMachineMiniGamePacket, and the
 * server's "won" flag decides which button lights up and whether WinGambling or LooseGambling is
 * called. A 20-second tween ends an unfinished round through EndGamblingByTimer unless the
 * character has an active timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GamblingHandler : MonoBehaviour
{
	public UICheckbox2Texture leftBtn;
	public UICheckbox2Texture rightBtn;
	public SlotMashineHandler slotMashineHandler;
    List<string> gambleResult = new List<string>() { "cash", "whoo", "yeah", "horn" };

	/// <summary>
	/// These record which side the player picked. Both are false until a choice is made.
	/// </summary>
	bool int_left;
	bool int_right;

	float startTime;
	float timeLight = 0.1f;

	bool lightOn;
    public string curentgambligMusic = "double_sound";

	public bool IsRunnig;

	
	internal static EventHandler ChoiceMade;
	
	internal void StartGambling()
	{
		startTime = Time.time;
		SetButtonsEnabled(true);
        PlayDoubleSound();

		IsRunnig = true;

        StartTimer();
	}

	void StartTimer()
	{
		// The tween counts from 0 to 20 over 20 seconds. Its only effect here is to call
		// OnEndTimer when it finishes.
		TweenValueInt tween = TweenValueInt.Begin(gameObject, 20f, 0, 20);
		tween.target = transform;
		tween.functionNameFinish = "OnEndTimer";
	}

	void OnEndTimer()
	{
		if(IsRunnig && !World.GetCharacter().HasActiveTimer())
		{
			slotMashineHandler.EndGamblingByTimer();
			ResetGambling();
		}
	}
	
	internal void SetButtonsEnabled(bool _enable)
	{
		// Both choices are cleared on every call, so enabling or disabling the buttons also resets
		// the pick.
		leftBtn.SetChecked(false, false);
		rightBtn.SetChecked(false, false);
		int_left = false;
		int_right = false;

        leftBtn.collider.isTrigger = !_enable;
        rightBtn.collider.isTrigger = !_enable;
    }
		
	// тушим кнопки
	internal void DisableButtons()
	{
        leftBtn.collider.isTrigger = true;
        rightBtn.collider.isTrigger = true;
    }
	
	internal void ResetGambling()
	{		
		startTime = 0.0f;
		IsRunnig = false;
		
		leftBtn.normalSprite.spriteName = "tail_on_d";
		rightBtn.normalSprite.spriteName = "head_on_d";
		
		SetButtonsEnabled(false);
	}
	
	private void OnClickLeft()
	{
		slotMashineHandler.AutoMode = false;
		int_left = true;
		int_right = false;		
		
		DisableButtons();
		RequestGambling();

		if(ChoiceMade != null)
			ChoiceMade(null, null);
	}
	
	private void OnClickRight()
	{
		slotMashineHandler.AutoMode = false;
		int_left = false;
		int_right = true;
		
		DisableButtons();
		RequestGambling();

		if(ChoiceMade != null)
			ChoiceMade(null, null);		
	}
	
	void SettingNotCheckedBtn()
	{
		// The picked button gets its check sprite and the other gets its normal sprite. The right
		// button uses the inverse of lightOn, so the two alternate.
		if(int_left)
			leftBtn.checkSprite.spriteName = GetBtnShpriteName(true, lightOn);
		else
			leftBtn.normalSprite.spriteName = GetBtnShpriteName(true, lightOn);

		if(int_right)
			rightBtn.checkSprite.spriteName = GetBtnShpriteName(false, !lightOn);
		else
			rightBtn.normalSprite.spriteName = GetBtnShpriteName(false, !lightOn);
	}
	
	void Update()
	{
		if(!IsRunnig)
			return;
		
		if( Time.time - startTime >= timeLight)
		{
			// Resetting startTime on each toggle measures the next 0.1-second interval from this
			// blink.
			startTime = Time.time;
			
			lightOn = !lightOn;
			
			SettingNotCheckedBtn();
		}
	}

	private string GetBtnShpriteName(bool left, bool light)
	{
		string btnName = string.Empty;
		
		if(left)
		{
			btnName = "tail";
			btnName += int_left ? "_ov" : "_on";
		}
		else
		{
			btnName = "head";
			btnName += int_right ? "_ov" : "_on";
		}
		// Left picked and lit gives "tail_ov_l". Right not picked and dark gives "head_on_d".
		btnName += light ? "_l" : "_d";
		return btnName;
	}

	void RequestGambling()
	{
		Packet packet = new SlotMachineMiniGamePacket();
		ServerHandler.QueuePacket(packet, CallbackRequestGambling);
	}

	void CallbackRequestGambling(object sender, EventArgs e)
	{
		// Unity reports a destroyed component as null. A reply arriving after a reset, such as one
		// made by the timer, is dropped.
		if(this == null || !IsRunnig)
			return;

		Dictionary<string, object> result = (Dictionary<string, object>)sender;
		bool won = (bool)result["won"];

		// With startTime at 0, the next Update flips the light at once if the round is still
		// running.
		startTime = 0.0f;

		// The picked side lights up on a win and the other side lights up on a loss. For example,
		// left picked and lost gives lightOn false, which lights the right button.
		lightOn = won ? int_left : !int_left;
		SettingNotCheckedBtn();

		if(won)
		{
            // Random.Range with ints excludes the maximum, so this picks one of the four sounds.
            World.PlayFx(gambleResult[UnityEngine.Random.Range(0, 4)]);
            slotMashineHandler.WinGambling();
		}
		else
		{
			World.PlayFx("tape_end");
			slotMashineHandler.LooseGambling();
			
			// Only a loss ends the round. After a win it stays running for another choice.
			IsRunnig = false;
		}
	}

	public void PlayDoubleSound()
	{
		// The sound object is found by "FX: " plus its name. A missing object starts a looping
		// sound, a non-looping copy is replaced by a looping one, and an existing loop is left
		// alone.
		GameObject _obj = GameObject.Find("FX: " + curentgambligMusic);
		if (_obj == null)
		{
			World.PlayFxCicle(curentgambligMusic);
		}
		else
		{
			if (!_obj.audio.loop)
			{
				Destroy(_obj);
				World.PlayFxCicle(curentgambligMusic);
			}
		}
	}

	public void DestroyDoubleSound()
	{
		GameObject _obj = GameObject.Find("FX: " + curentgambligMusic);
		if(_obj != null)
			Destroy(_obj);
	}
}
