/*
 * Animates one flip-clock digit built from three sprites: the next digit's upper half behind, the
 * current digit's upper half in front, and the current digit's lower half. Setting CurrentDigit
 * records a target and, if it differs from the shown digit, starts a two-stage TweenValue flip on
 * this object. Each stage lasts half of UIDigitLabelGroup._time, and the stages chain by name
 * through the callWhenFinished callbacks OnLastHalfProcess and OnEndProcess. OnEndProcess advances
 * one step and repeats until the target is reached, so going from 7 to 2 flips through 8, 9, 0 and
 * 1.
 */
using UnityEngine;
using System.Linq;

[AddComponentMenu("NGUI/UI/Digit Label")]
[ExecuteInEditMode]
public class UIDigitLabel : MonoBehaviour {

	public UISprite spriteDigitUp;
	public UISprite spriteDigitDown;
	public UISprite spriteDigitMidle;

	/// <summary>
	/// currentDigit is the digit shown, targetDigit is where the flip chain stops, and nextDigit is
	/// the digit the next flip reveals.
	/// </summary>
	int currentDigit = 0;
	int targetDigit = 0;

	internal int nextDigit = 1;
	internal bool autoRecalc = true;
	public int CurrentDigit
	{
		get	{
			return currentDigit;
		}
		set	{
			targetDigit = value;
			if( currentDigit != value )
			{
				SetNextDigit();
				DigitProcess();
			}
		}
	}
	/// <summary>
	/// Only counts upward: 9 gives 0, and any other value gives that value plus 1.
	/// </summary>
	void SetNextDigit()
	{
		if(currentDigit == 9)
		{
			nextDigit = 0;
		}
		else
		{
			nextDigit = currentDigit + 1;
		}
	}
	void Awake()
	{
		ResetDigits();
	}
	/// <summary>
	/// Depth 10 keeps the middle sprite drawn over the upper sprite at depth 9, which holds the
	/// next digit's upper half.
	/// </summary>
	internal void ResetDigits()
	{
		if( spriteDigitUp != null )
		{
			spriteDigitUp.pivot = UIWidget.Pivot.Bottom;
			spriteDigitUp.transform.position = this.transform.position;
			spriteDigitUp.depth = 9;
			spriteDigitUp.spriteName = GetSpriteName( nextDigit, true );
		}
		
		if( spriteDigitMidle != null )
		{
			spriteDigitMidle.pivot = UIWidget.Pivot.Bottom;
			spriteDigitMidle.transform.position = this.transform.position;
			spriteDigitMidle.transform.localEulerAngles = Vector3.zero;
			spriteDigitMidle.depth = 10;
			spriteDigitMidle.spriteName = GetSpriteName( currentDigit, true );
		}
		if( spriteDigitDown != null )
		{
			spriteDigitDown.pivot = UIWidget.Pivot.Top;
			spriteDigitDown.transform.position = this.transform.position;
			spriteDigitDown.depth = 9;
			spriteDigitDown.spriteName = GetSpriteName( currentDigit, false );
		}
	}

	string GetSpriteName(int digit, bool isUpper)
	{
		string spriteName = "digit_";
		// For example, digit 4 with isUpper gives "digit_4_1"; -1 uses "g" in place of a number.
		spriteName += (digit == -1 ? "g" : digit.ToString()) + (isUpper ? "_1" : "_2");
		return spriteName;
	}
	internal void SetCurrentDigit(int d)
	{
		currentDigit = d;
	}
	internal void SetNextDigit(int d)
	{
		nextDigit = d;
	}
	internal void DigitProcess()
	{
		OnFirstHalfProcess();
	}

	void SetValue( float scale )
	{
		TransformTools.LocalScaleY( spriteDigitMidle.transform, scale );
		spriteDigitMidle.MarkAsChanged();
	}
	void OnFirstHalfProcess()
	{
		TweenValue tw = TweenValue.Begin( this.gameObject, UIDigitLabelGroup._time * 0.5f, 0.0f);
		tw.from = 18.0f;
		tw.target = this.transform;
		tw.eventReceiver = this.gameObject;
		tw.callWhenFinished = "OnLastHalfProcess";
		
	}
	void OnLastHalfProcess()
	{
		// The middle sprite now shows the next digit's lower half, anchored at its top, and this
		// stage tweens from 0 back up to 18.
		spriteDigitMidle.pivot = UIWidget.Pivot.Top;
		spriteDigitMidle.spriteName = GetSpriteName( nextDigit, false );
		
		TweenValue tw = TweenValue.Begin( this.gameObject, UIDigitLabelGroup._time * 0.5f, 18.0f);
		tw.from = 0.0f;
		tw.target = this.transform;
		tw.eventReceiver = this.gameObject;
		tw.callWhenFinished = "OnEndProcess";
	}
	void OnEndProcess()
	{
		// With autoRecalc off, the chain stops after one flip and the sprites are not reset.
		if( !autoRecalc )
			return;
		
		currentDigit = nextDigit;
		SetNextDigit();
		
		ResetDigits();
		
		if( targetDigit != currentDigit )
		{
			DigitProcess();
		}
		
	}
}
