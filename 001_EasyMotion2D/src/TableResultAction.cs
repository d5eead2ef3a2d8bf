using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Action transfer packet to another object.
/// </summary>
class TableResultAction : Action
{
	#region Constructor

	internal TableResultAction(Dictionary<string, object> tbl, EventHandler ev)
	{
        // The table is passed as the sender argument.
        if (ev != null)
            ev(tbl, null);
	}

	#endregion
}
