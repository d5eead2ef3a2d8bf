/*
 * Reads typed values from JSON-style dictionaries, falling back to defaults. The money and price
 * helpers always return a three-element int array, which stays all zeros when the input is
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class JsonUtils
{
	public static int[] ParseMoneyArr(Dictionary<string, object> dic)
	{
		int[] money_data = new int[3];
		if (dic != null) {
			money_data[0] = JsonUtils.Parse<int>(dic, "money1", 0);
			money_data[1] = JsonUtils.Parse<int>(dic, "money2", 0);
			money_data[2] = JsonUtils.Parse<int>(dic, "money3", 0);
		}
		return money_data;
	}
	
	public static int[] ParsePrices(Dictionary<string, object> dic)
	{
		int[] result = new int[3];
		if (dic == null) return result;
		if (dic.ContainsKey("price") == false) return result;
		Dictionary<string, object> jsonObj = (Dictionary<string, object>)dic["price"];
		return JsonUtils.ParseMoneyArr(jsonObj);
	}
	
	public static T Parse<T>(Dictionary<string, object> dic, string keyName, T defaultValue)
	{
		if (dic != null && dic.ContainsKey(keyName)) {
			try {
				// This cast unboxes directly, so a long stored under the key and read as int
				// throws InvalidCastException. The error is logged and the default is returned.
				defaultValue = (T)dic[keyName];
			} catch (System.Exception exception) {
				Debug.LogWarning("JsonUtils.Parse ERROR = " + exception.Message);
			}
		}
		return defaultValue;
	}
	
}
