using UnityEngine;
using System;
using SimpleJSON;



/// <summary>
/// Обновление информации об игроке.
/// </summary>
class PlayerInfoPacket : Packet
{
    private Boolean isOwner;
    #region Constructor

    /// <summary>
    /// Update player info.
    /// </summary>
    internal PlayerInfoPacket() { }

    /// <summary>
    /// Update player info.
    /// </summary>
    /// <param name="obj">Player id.</param>
    internal PlayerInfoPacket(object obj) 
	{
		// The id is sent as its string form; a null id throws here.
		m_form.AddField("id", obj.ToString());
	}

	/// <summary>
	/// Update player info.
	/// </summary>
	/// <param name="obj">Player id.</param>
	internal PlayerInfoPacket(object obj, Boolean owner) 
	{
        this.isOwner = owner;
        m_form.AddField("id", obj.ToString());
	}

    #endregion
    #region Override method

    /// <summary>
    /// Only the two-argument constructor can make this true.
    /// </summary>
    internal override bool IsOwner()
    {
        return isOwner;
    }

    internal override string GetAddUrl()
	{
		return "v1/player/info/";
	}

	internal override string GetModelName()
	{
        // Reply is read into three models joined by semicolons.
        return "current_user;user;player";
	}
	#endregion
}
