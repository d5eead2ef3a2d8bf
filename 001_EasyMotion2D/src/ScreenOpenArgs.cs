/*
 * Holds the arguments for opening a screen, and an empty request to "blank/" that sends no form
 * fields and turns the spinner off.
 */
using UnityEngine;
using System;
using System.Collections;
using SimpleJSON;

/// <summary>
/// Восстановление случая экранов.
/// </summary>
class ScreenOpenArgs : EventArgs
{
	public Boolean m_FirstLaunch;
	public EScreenID m_Screen;
	public ArrayList m_links;
	public string m_BaseUrl;
	public Int32 m_Size;
    public Boolean clean_old;
}

/// <summary>
/// Пустой запрос.
/// </summary>
class BlankPacket : Packet
{
    #region Constructor

    internal BlankPacket()
	{ 
	}
	#endregion
	#region Override method
    
	internal override bool IsSendSpinner()
	{
		return false;
	}

	internal override string GetAddUrl()
	{
		return "blank/";
	}

	internal override string GetModelName()
	{
		// Model names separated by semicolons, as in the other user requests.
		return "current_user;user";
	}
	#endregion
}
