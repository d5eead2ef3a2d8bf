/*
 * Holds a current window id and a string-keyed store of values of any type.
 */
using System.Collections.Generic;

public class InfoboardState  {
	public int currentWindowId;
	public Dictionary<string, System.Object> storeData;
	public InfoboardState()
	{
		// Created here so storeData is never null when a caller first adds entries.
		storeData = new Dictionary<string, System.Object>();
	}
}
