using UnityEngine;
using System;
using SimpleJSON;


/// <summary>
/// Отмена охраны.
/// </summary>
class CancelGuardPacket : Packet
{
    #region Constructor

    /// <summary>
    /// Cancel guard.
    /// </summary>
    internal CancelGuardPacket()
    {
    }

    /// <summary>
    /// Cancel guard.
    /// </summary>
    /// <param name="confirm">Confirm guard.</param>
    internal CancelGuardPacket(Boolean confirm)
    {
        // With false the form stays empty, the same as the parameterless constructor.
        if (confirm)
            m_form.AddIntField("confirm", 1);
    }

    #endregion
    #region Override method

    internal override string GetAddUrl()
    {
        return "guard/cancel/";
    }

    internal override string GetModelName()
    {
        // Several model names are joined with a semicolon.
        return "current_user;user";
    }
    #endregion
}
