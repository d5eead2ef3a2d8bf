// Part of the stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI (GUI, GUILayout, GUIUtility,
// Event, GUIContent, GUIStyle, GUISkin, TextEditor) and TouchScreenKeyboard. Nothing is drawn: these hold their values;
// the frame's OnGUI calls get Event.current.
using System;

namespace UnityEngine
{
	public sealed class GUI
	{
		static Color s_Color = Color.white;
		static bool s_Changed;
		static string s_Tooltip = string.Empty;

		public static Color color { get { return s_Color; } set { s_Color = value; } }
		public static bool changed { get { return s_Changed; } set { s_Changed = value; } }
		public static string tooltip { get { return s_Tooltip; } set { s_Tooltip = value ?? string.Empty; } }

		public static void Label(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public sealed class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
		}
	}

	/// <summary>Thrown by GUIUtility.ExitGUI to leave the current GUI code; the player swallows it silently.</summary>
	public sealed class ExitGUIException : Exception
	{
	}

	public sealed class GUIUtility
	{
		static int s_HotControl;

		public static int hotControl { get { return s_HotControl; } set { s_HotControl = value; } }

		public static void ExitGUI()
		{
			throw new ExitGUIException();
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
		}
	}

	/// <summary>The GUI event being handled: none outside OnGUI. The mouse position is in GUI space (from the top
	/// left).</summary>
	public sealed class Event
	{
		internal static Event s_Current;
		EventType m_Type;
		Vector2 m_MousePosition;

		public static Event current { get { return s_Current; } }
		public EventType type { get { return m_Type; } set { m_Type = value; } }
		public Vector2 mousePosition { get { return m_MousePosition; } set { m_MousePosition = value; } }
	}

	public class GUIContent
	{
		string m_Text;

		public GUIContent(string text)
		{
			m_Text = text;
		}
	}

	[Serializable]
	public sealed class GUIStyle
	{
	}

	public sealed class GUISkin : ScriptableObject
	{
	}

	/// <summary>Holds its content; there is no system clipboard to copy into.</summary>
	public class TextEditor
	{
		public GUIContent content = new GUIContent(string.Empty);

		public void SelectAll()
		{
		}

		public void Copy()
		{
		}
	}

	public sealed class TouchScreenKeyboard
	{
		static bool s_LandscapeLeft = true;
		static bool s_LandscapeRight = true;
		static bool s_Portrait = true;
		static bool s_PortraitUpsideDown = true;

		public static bool autorotateToLandscapeLeft { get { return s_LandscapeLeft; } set { s_LandscapeLeft = value; } }
		public static bool autorotateToLandscapeRight { get { return s_LandscapeRight; } set { s_LandscapeRight = value; } }
		public static bool autorotateToPortrait { get { return s_Portrait; } set { s_Portrait = value; } }
		public static bool autorotateToPortraitUpsideDown { get { return s_PortraitUpsideDown; } set { s_PortraitUpsideDown = value; } }
	}
}
