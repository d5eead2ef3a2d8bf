/*
 * Request to "guard/skip/" with no form fields, naming the current_user and user models.
 */
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Skip guard.
/// </summary>
class SkipGuardPacket : Packet
{
    #region Override method

    internal override string GetAddUrl()
	{
		return "guard/skip/";
	}

	internal override string GetModelName()
	{
		return "current_user;user";
	}
	#endregion
}
