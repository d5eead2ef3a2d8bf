// Stand-in for the NerdGPG plug-in (Google Play Games sign-in and achievements on iOS) that GPGLocalUser,
// World and CharacterInfo call. Not that plug-in, and no Google service: the player is not signed in until
// the player's own signIn, which signs in a local stand-in player with an id made here. Achievement progress
// is written to the debug output.
using System;
using UnityEngine;

public class NerdGPG
{
	/// <summary>
	/// Set by World.Awake where Google Play Games is in use; nothing else calls the plug-in unless it is.
	/// </summary>
	public static bool Use = false;

	private static NerdGPG m_Instance;

	private bool m_Initialized = false;
	private string m_PlayerID = null;
	private string m_PlayerName = null;

	public static NerdGPG Instance()
	{
		if (m_Instance == null)
		{
			m_Instance = new NerdGPG();
		}
		return m_Instance;
	}

	public void init()
	{
		m_Initialized = true;
	}

	/// <summary>
	/// The player's sign-in: a local stand-in player, reported through the callback at once. Without init
	/// first it fails.
	/// </summary>
	public void signIn(Action<bool> callback)
	{
		if (m_Initialized && m_PlayerID == null)
		{
			m_PlayerID = "local-" + Guid.NewGuid().ToString("N");
			m_PlayerName = "Local player";
		}
		callback(m_PlayerID != null);
	}

	/// <summary>
	/// null until signed in.
	/// </summary>
	public string getPlayerID()
	{
		return m_PlayerID;
	}

	public string getPlayerName()
	{
		return m_PlayerName;
	}

	/// <summary>
	/// Progress in percent for the signed-in player, written to the debug output; not signed in, it is dropped.
	/// </summary>
	public void SetAchievementProgress(string achievement, int percent)
	{
		if (m_PlayerID == null)
		{
			Debug.Log("NerdGPG: not signed in, achievement " + achievement + " " + percent + "% dropped");
			return;
		}
		Debug.Log("NerdGPG: achievement " + achievement + " " + percent + "%");
	}
}
