/// <summary>
/// Loads building tables from a server reply into static dictionaries keyed by EBuildings, which
/// the static getters then read. Each constructor walks a fixed range of EBuildings values by
/// number, turns each value into its name and passes the matching reply entry to LoadTable. A
/// string entry is parsed by a ServerTbl into per-level data, line data and a max level; a
/// dictionary entry only gives a min level. The stores are static, so each new instance adds to or
/// overwrites what earlier loads left, and the getters give null or 0 for a building that no load
/// has covered.
/// </summary>
internal class BuildingConfig
{
	/// <summary>
	/// Runs once per type, so the tables loaded by every instance build up in these same four
	/// stores.
	/// </summary>
	static BuildingConfig()
	{
		BuildingConfig.maxLevels = new global::System.Collections.Generic.Dictionary<EBuildings, global::System.Int32>();
		BuildingConfig.minLevels = new global::System.Collections.Generic.Dictionary<EBuildings, global::System.Int32>();
		BuildingConfig.linesData = new global::System.Collections.Generic.Dictionary<EBuildings, global::System.String[]>();
		BuildingConfig.levelData = new global::System.Collections.Generic.Dictionary<EBuildings, global::System.Collections.Generic.Dictionary<global::System.Int32, global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>>>();
	}

	internal BuildingConfig(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> tbls, global::System.Boolean isGuilds)
	{
		global::System.String name = global::System.String.Empty;
		// Walks values 25, 26 and 27; a value whose name is not a key of the reply is skipped.
		global::System.Int32 index = 25;
		while (index <= 27)
		{
			name = ((EBuildings)index).ToString();
			if (tbls.ContainsKey(name))
			{
				this.LoadTable(index, tbls, name);
			}
			index++;
		}
	}

	internal BuildingConfig(global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> tbls)
	{
		global::System.String name = global::System.String.Empty;
		// Walks values 12 through 20. The two treasury sub-kinds are skipped at top level because
		// they are read from inside the treasury entry.
		global::System.Int32 index = 12;
		for (; index < 21; index++)
		{
			name = ((EBuildings)index).ToString();
			if (name == EBuildings.gold_treasury.ToString())
			{
				continue;
			}
			if (name == EBuildings.shrooms_treasury.ToString())
			{
				continue;
			}
			if (tbls.ContainsKey(name))
			{
				// The treasury entry is a nested dictionary and is not loaded itself. Its
				// shrooms_treasury and gold_treasury entries are loaded as values 20 and 19,
				// looked up by those values' names. Index and name are then restored so the loop
				// goes on from the treasury.
				if (name == EBuildings.treasury.ToString())
				{
					global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> treasuryTable = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)tbls[name];
					if (treasuryTable.ContainsKey(EBuildings.shrooms_treasury.ToString()))
					{
						global::System.Int32 savedIndex = index;
						index = 20;
						name = ((EBuildings)index).ToString();
						this.LoadTable(index, treasuryTable, name);
						index = savedIndex;
						name = ((EBuildings)index).ToString();
					}
					if (treasuryTable.ContainsKey(EBuildings.gold_treasury.ToString()))
					{
						global::System.Int32 savedIndex = index;
						index = 19;
						name = ((EBuildings)index).ToString();
						this.LoadTable(index, treasuryTable, name);
						index = savedIndex;
						name = ((EBuildings)index).ToString();
					}
				}
				else
				{
					this.LoadTable(index, tbls, name);
				}
			}
		}
	}

	/// <summary>
	/// An unknown building gives null. A known building asked for a level its table lacks throws
	/// KeyNotFoundException.
	/// </summary>
	internal static global::System.Collections.Generic.Dictionary<global::System.String, global::System.String> GetLevelData(EBuildings bld, global::System.Int32 lvl)
	{
		if (global::BuildingConfig.levelData.ContainsKey(bld))
		{
			return global::BuildingConfig.levelData[bld][lvl];
		}
		return null;
	}

	/// <summary>
	/// Null until a string table for the building has been loaded.
	/// </summary>
	internal static global::System.String[] GetLinesData(EBuildings bld)
	{
		if (global::BuildingConfig.linesData.ContainsKey(bld))
		{
			return global::BuildingConfig.linesData[bld];
		}
		return null;
	}

	/// <summary>
	/// 0 until a dictionary entry with min_level has been read for the building.
	/// </summary>
	internal static global::System.Int32 GetMinLevel(EBuildings bld)
	{
		if (global::BuildingConfig.minLevels.ContainsKey(bld))
		{
			return global::BuildingConfig.minLevels[bld];
		}
		return 0;
	}

	/// <summary>
	/// The highest level of the building's table; 0 for a building without one.
	/// </summary>
	internal static global::System.Int32 GetMaxLevel(EBuildings bld)
	{
		if (global::BuildingConfig.maxLevels.ContainsKey(bld))
		{
			return global::BuildingConfig.maxLevels[bld];
		}
		return 0;
	}

	/// <summary>
	/// The type of the entry decides the handling: a string is a level table, and anything else is
	/// cast to a dictionary whose optional min_level is read.
	/// </summary>
	private void LoadTable(global::System.Int32 idx, global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> tbls, global::System.String b)
	{
		global::ServerTbl serverTable = global::ServerTbl.Create((EBuildings)idx);
		if (tbls[b].GetType() == typeof(global::System.String))
		{
			// Level data is replaced on each load. Line data keeps the lines of the first load.
			// Max level takes the value of the latest load.
			global::BuildingConfig.levelData[(EBuildings)idx] = serverTable.Init((global::System.String)tbls[b]);
			if (!global::BuildingConfig.linesData.ContainsKey((EBuildings)idx))
			{
				global::BuildingConfig.linesData.Add((EBuildings)idx, serverTable.GetLinesData());
			}
			if (!global::BuildingConfig.maxLevels.ContainsKey((EBuildings)idx))
			{
				global::BuildingConfig.maxLevels.Add((EBuildings)idx, serverTable.GetMaxLvl());
			}
			else
			{
				global::BuildingConfig.maxLevels[(EBuildings)idx] = serverTable.GetMaxLvl();
			}
		}
		else
		{
			global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object> table = (global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>)tbls[b];
			if (table.ContainsKey("min_level"))
			{
				// min_level must be a boxed Int32; the unboxing cast throws for any other numeric
				// type.
				global::BuildingConfig.minLevels[(EBuildings)idx] = (global::System.Int32)table["min_level"];
			}
		}
	}

	private static global::System.Collections.Generic.Dictionary<EBuildings, global::System.Int32> maxLevels;

	private static global::System.Collections.Generic.Dictionary<EBuildings, global::System.Int32> minLevels;

	private static global::System.Collections.Generic.Dictionary<EBuildings, global::System.String[]> linesData;

	private static global::System.Collections.Generic.Dictionary<EBuildings, global::System.Collections.Generic.Dictionary<global::System.Int32, global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>>> levelData;
}
