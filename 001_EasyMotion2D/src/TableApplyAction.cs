using UnityEngine;
using System;
using System.Collections.Generic;

internal partial class TableApplyAction : Action
{
	/// <summary>
	/// Applies the table through LoadBuildingTables before the handler runs, so the handler sees applied data.
	/// </summary>
	internal TableApplyAction(Dictionary<string, object> tbl, EventHandler e)
	{
		this.LoadBuildingTables(tbl);
		if (e != null)
		{
			e(null, null);
		}
	}

	/// <summary>
	/// The upgrade tables asked for by guild/get_upgrade_data/ are those of the guild buildings;
	/// BuildingConfig loads them.
	/// </summary>
	private void LoadBuildingTables(Dictionary<string, object> tbl)
	{
		new BuildingConfig(tbl, true);
	}
}
