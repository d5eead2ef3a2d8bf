// Part of the stand-in for the Unity engine (UnityEngine.dll): the one public entry for the host's part (the
// program that plays the engine, and tests). Not Unity API.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>What a Unity player does around the game's code: it runs frames, feeds input, sets the screen, and
	/// tells whether the game asked to quit.</summary>
	public static class Host
	{
		/// <summary>One frame of deltaTime seconds: Time advances, then
		/// FixedUpdate (0.02 s steps), Start for behaviours not started yet, Update, due Invokes, coroutines,
		/// LateUpdate, OnGUI, coroutines waiting for the end of the frame, and the objects destroyed meanwhile (or whose
		/// Destroy delay is over) are destroyed. A key's "up" (Host.KeyUp) lasts for this frame only.</summary>
		public static void RunFrame(float deltaTime)
		{
			Engine.RunFrame(deltaTime);
		}

		/// <summary>True once Application.Quit was called (OnApplicationQuit has then gone to the behaviours).</summary>
		public static bool QuitRequested
		{
			get { return Engine.s_QuitRequested; }
		}

		/// <summary>Sends OnApplicationPause(paused) to the active behaviours.</summary>
		public static void Pause(bool paused)
		{
			Engine.SendPause(paused);
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
		}

		/// <summary>The key goes down (held until KeyUp).</summary>
		public static void KeyDown(KeyCode key)
		{
			Input.SetKey(key, true);
		}

		/// <summary>The key goes up: Input.GetKeyUp is true during the next frame.</summary>
		public static void KeyUp(KeyCode key)
		{
			Input.SetKey(key, false);
		}

		public static void SetMousePosition(Vector3 position)
		{
			Input.s_MousePosition = position;
		}

		/// <summary>A touch at the screen point: the pointer goes there, and the next frame's OnGUI calls have its
		/// MouseDown event.</summary>
		public static void MouseDown(Vector3 position)
		{
			Input.s_MousePosition = position;
			Input.s_MouseDown = true;
		}

		/// <summary>The errors and exceptions logged (Debug.LogError, Debug.LogException, exceptions thrown by the
		/// game's life-cycle methods, messages and coroutines) since the start or the last Reset (the last 1000).</summary>
		public static IList<string> Errors
		{
			get
			{
				lock (Debug.s_Errors)
					return Debug.s_Errors.ToArray();
			}
		}

		/// <summary>Back to a fresh start, for tests: every object made so far counts as destroyed (no life-cycle
		/// call), coroutines, invokes and loaded asset bundles are dropped, Time, Input, Screen and the quit flag
		/// start again, and PlayerPrefs are read again from their file on next use (unsaved changes are lost).</summary>
		public static void Reset()
		{
			Engine.Reset();
			AssetBundle.ResetAll();
			Resources.ResetCache();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.Reset();
			SystemInfo.Reset();
			Random.Reset();
			lock (Debug.s_Errors)
				Debug.s_Errors.Clear();
		}
	}
}
