/*
 * Drives a row of UIDigitLabel flippers from one integer: setting CurrentNumber splits its decimal
 * text into digits and hands them, right-aligned, to the digits array.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Digit Label Group")]
public class UIDigitLabelGroup : MonoBehaviour {


	int currentNumber = 0;
	public UIDigitLabel[] digits;


	public int CurrentNumber
	{
		get{
			return currentNumber;
		}
		set	{
			currentNumber = value;
			NumberProcess();
		}
	}

	void NumberProcess()
	{
		char[] numChs = currentNumber.ToString().ToCharArray();
		int[] nums = numChs.Select( x => (int)char.GetNumericValue(x)).ToArray();

		// Fills from the last slot leftward. Spare slots get 0 and extra high digits are dropped,
		// so 42 over four slots gives 0,0,4,2 and 12345 over three slots gives 3,4,5.
		int toPosStart = nums.Length - 1;
		for( int i = digits.Length - 1; i >= 0; i-- )
		{
			if( toPosStart >= 0 )
				digits[i].CurrentDigit = nums[toPosStart];
			else
				digits[i].CurrentDigit = 0;
			toPosStart--;
		}
	}

	void ResetDigits()
	{
		for( int i = digits.Length - 1; i >= 0; i-- )
		{
			digits[i].CurrentDigit = 0;
		}
	}

	/// <summary>
	/// Full flip time in seconds; each UIDigitLabel spends half of it per flip stage.
	/// </summary>
	public static float _time = 0.14f;
}
