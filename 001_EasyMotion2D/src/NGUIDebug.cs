using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Custom version of the Debug.Log that fits onto the screen on 1 line.
/// Useful for quick debugging.
/// </summary>

[AddComponentMenu("NGUI/Internal/Debug")]
public class NGUIDebug : MonoBehaviour
{
	static List<string> mLines = new List<string>();
	static NGUIDebug mInstance = null;

	/// <summary>
	/// Log a message to the screen.
	/// </summary>
	
	static public void Log (string text)
	{
		if (Application.isPlaying)
		{
			// Trimming happens before adding, so at most 21 lines are kept.
			if (mLines.Count > 20) mLines.RemoveAt(0);
			mLines.Add(text);

			if (mInstance == null)
			{
				GameObject go = new GameObject("_NGUI Debug");
				mInstance = go.AddComponent<NGUIDebug>();
                
				// The display object survives scene loads, so one instance serves the whole
				// session.
				DontDestroyOnLoad(go);
			}
		}
	}

	/// <summary>
	/// Draw bounds as lines.
	/// </summary>

	static public void DrawBounds (Bounds b)
	{
		Vector3 c = b.center;
		Vector3 min = b.center - b.extents;
		Vector3 max = b.center + b.extents;

		// Only the XY rectangle at the center depth is drawn; Z extents are ignored.
		Debug.DrawLine(new Vector3(min.x, min.y, c.z), new Vector3(max.x, min.y, c.z), Color.red);
		Debug.DrawLine(new Vector3(min.x, min.y, c.z), new Vector3(min.x, max.y, c.z), Color.red);
		Debug.DrawLine(new Vector3(max.x, min.y, c.z), new Vector3(max.x, max.y, c.z), Color.red);
		Debug.DrawLine(new Vector3(min.x, max.y, c.z), new Vector3(max.x, max.y, c.z), Color.red);
	}

	void OnGUI ()
	{
		for (int i = 0, imax = mLines.Count; i < imax; ++i)
			GUILayout.Label(mLines[i]);
	}
}
