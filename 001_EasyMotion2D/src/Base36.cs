using System;
using System.Collections.Generic;

public static class Base36
{
    private const String CharList = "0123456789abcdefghijklmnopqrstuvwxyz";
	
    /// <summary>
    /// Digits are pushed least significant first, so popping gives most significant first. Zero
    /// gives an empty string; 71 gives "1z".
    /// </summary>
    public static String Encode(Int64 input)
    {
        if (input < 0) throw new ArgumentOutOfRangeException("input", input, "input cannot be negative");

        var charArray = CharList.ToCharArray();
        var result = new Stack<char>();
        while (input != 0)
        {
            result.Push(charArray[input % 36]);
            input /= 36;
        }
        return new string(result.ToArray());
    }

    /// <summary>
    /// A character outside CharList gives IndexOf -1 and subtracts from the result instead of
    /// failing.
    /// </summary>
    public static Int64 Decode(String input)
    {
        Int64 result = 0;
        int pos = 0;
        for (int i = input.Length - 1; i >= 0; i--)
        {
            char c = input[i];
            result += CharList.IndexOf(c) * (Int64)Math.Pow(36, pos);
            pos++;
        }
        return result;
    }
}
