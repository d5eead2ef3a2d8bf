// Part of the stand-in for the Unity engine (UnityEngine.dll): the enums and attributes that the game's files use,
// with Unity's numeric values.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public enum KeyCode
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum SystemLanguage
	{
		Belarusian = 3,
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Polish = 27,
		Russian = 30,
		Spanish = 34,
		Ukrainian = 38,
	}

	public enum HideFlags
	{
		None = 0,
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
	}

	public enum ForceMode
	{
		Impulse = 1,
	}

	public enum CameraClearFlags
	{
		SolidColor = 2,
		Depth = 3,
	}

	public enum DeviceOrientation
	{
		LandscapeLeft = 3,
		LandscapeRight = 4,
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3,
		LandscapeRight = 4,
	}

	public enum TextAnchor
	{
		MiddleCenter = 4,
	}

	public enum EventType
	{
		MouseDown = 0,
		Repaint = 7,
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is ignored here; Unity uses it to place the script in the Add Component
		/// menu.
		/// </summary>
		public AddComponentMenu(string menuName)
		{
		}
	}

	/// <summary>AddComponent adds the required components first when the object has none of them.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;
		internal Type m_Type1;
		internal Type m_Type2;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		/// <summary>
		/// Unity also offers a three-type form; here m_Type2 is never set.
		/// </summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}
	}
}
