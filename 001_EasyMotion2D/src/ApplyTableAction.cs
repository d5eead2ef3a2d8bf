using System.Collections.Generic;

internal partial class ApplyTableAction : Action
{
	/// <summary>
	/// Applies the table, then fires the callback with no data.
	/// </summary>
	internal ApplyTableAction(Dictionary<string, object> tbl, System.EventHandler e)
	{
		ApplyTable(tbl);
		if(e != null)
		{
			e(null, null);
		}
	}

	/// <summary>
	/// The mansion block holds the upgrade tables of the mansion buildings; BuildingConfig loads
	/// them.
	/// </summary>
	private void ApplyTable(Dictionary<string, object> tbl)
	{
		new BuildingConfig(tbl);
		// The tower's table gives the bag and potion slots.
		if (World.Instance.Character != null)
		{
			World.Instance.Character.LoadTowerTable();
		}
	}
}
