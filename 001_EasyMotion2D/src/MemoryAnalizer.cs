/*
 * Debug helper: setting checkNow makes the next frame log every object from
 * Resources.FindObjectsOfTypeAll whose hash code was absent from the first snapshot.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoryAnalizer : MonoBehaviour
{

	public bool checkNow;
	Dictionary<int, string> oldDict = new Dictionary<int, string>();
	Dictionary<int, string> newDict = new Dictionary<int, string>();

	// Update is called once per frame
	void Update ()
	{

		if (checkNow)
		{
			checkNow = false;
			checkMemory ();
		}

	}

	void checkMemory ()
	{
		newDict = new Dictionary<int, string>();
		Object[] obj = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)) as Object[];
		Debug.LogWarning("################################## ");
		for (int i = 0; i < obj.Length; i++)
		{
			if (!newDict.ContainsKey(obj[i].GetHashCode()))
			{
				newDict.Add(obj[i].GetHashCode(), obj[i].name +" "+ obj[i].GetType());
			}
			if (oldDict.Count > 0)
			{
				if (!oldDict.ContainsKey(obj[i].GetHashCode()))
				{
					Debug.LogWarning(">>> "+obj[i].name +"   "+ obj[i].GetType());
				}
			}
		}
		Debug.LogWarning("################################## ");
		// Only the first snapshot becomes the baseline. Later checks compare against it and never
		// replace it.
		if (oldDict.Count == 0)
		{
			oldDict = newDict;
		}
	}
}
