/*
 * Start and end pair built from one number or from text such as "3..7" or "3;7".
 */
using UnityEngine;

internal class IntRange
{
	internal IntRange(int i) {
		IntRange variable1A = this;
		IntRange variable1B = this;
		int num = i;
		int num1 = num;
		variable1B.end = num;
		variable1A.Start = num1;
	}

	internal IntRange(string str) {
		// "3..7" becomes "3;7", giving Start 3 and end 7. "5" gives 5 and 5. int.Parse throws on a
		// part that is not a number.
		string[] array = (str.Replace("..", ";")).Split(new char[] {';'});
		if(array.Length > 0) {
			Start = int.Parse(array[0]);
		}

		if(array.Length > 1) {
			end = int.Parse(array[1]);
		}
		else {
			end = Start;
		}
	}

	internal int Start;

	internal int end;
}
