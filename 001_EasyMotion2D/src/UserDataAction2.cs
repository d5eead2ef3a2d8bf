/*
 * Copies wheel_last_play_time from the nested user table onto the character, then hands the whole
 * dictionary to the handler as its sender.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Action transfer packet to another object.
/// </summary>
class UserDataAction2 : Action
{
	#region Constructor

	internal UserDataAction2(Dictionary<string, object> dic, EventHandler ev)
	{
        // The user key is optional; without it only the handler is called.
        if (dic.ContainsKey("user"))
        {
            Dictionary<string, object> user = (Dictionary<string, object>)dic["user"];

            if (user.ContainsKey("wheel_last_play_time"))
            {
                World.GetCharacter().wheel_last_play_time = (int)user["wheel_last_play_time"];
            }
        }


        if (ev != null)
            ev(dic, null);
	}

	#endregion
}
