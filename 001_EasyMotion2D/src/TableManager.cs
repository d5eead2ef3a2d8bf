/*
 * Builds per-building cost tables from semicolon-separated text lines, which come from
 * BuildingConfig or from a cached "_costs.txt" file. GetCostData reads a first line of column
 * titles, a second line of display titles, and then one line per level. It keeps each level row
 * twice: as raw cells and as display strings from FormatTableLine. FormatTableLine merges paired
 * columns and adds percent signs or gold and shroom icon tags. GetTableValues takes one level's
 * raw row and appends its last display cell. GetBuildingCosts stands apart and returns a fixed
 * list of numbers per building.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class TableManager
{
    public class TableData
    {
        /// <summary>
        /// Raw cells of each level row, keyed by level index starting at 0.
        /// </summary>
        public Dictionary<int,List<string>> Table;
        /// <summary>
        /// Display strings for the same keys as Table; a row can hold fewer entries than its raw
        /// row because columns get merged.
        /// </summary>
        public Dictionary<int,List<string>> HTMLTable;
        /// <summary>
        /// Only the non-blank entries of the second line.
        /// </summary>
        public List<string> Titles;

        public TableData()
        {
            HTMLTable = new Dictionary<int,List<string>>();
            Table = new Dictionary<int,List<string>>();
            Titles = new List<string>();
        }
    }



	#region GetBuildingCosts
	/// <summary>
	/// Returns three or four fixed values for each listed building; any other building yields an
	/// empty list.
	/// </summary>
	internal static List<float> GetBuildingCosts(EBuildings bld)
	{
		List<float> list = new List<float>();
		switch (bld) {
		case EBuildings.golden_mine:
			list.Add(20f);
			list.Add(40f);
			list.Add(40f);
			break;
		case EBuildings.landscape:
			list.Add(15f);
			list.Add(35f);
			list.Add(25f);
			list.Add(25f);
			break;
		case EBuildings.stable:
			list.Add(30f);
			list.Add(35f);
			list.Add(35f);
			break;
		case EBuildings.tower:
			list.Add(15f);
			list.Add(35f);
			list.Add(25f);
			list.Add(25f);
			break;
		case EBuildings.wall:
			list.Add(20f);
			list.Add(40f);
			list.Add(40f);
			break;
		case EBuildings.cage:
			list.Add(15f);
			list.Add(35f);
			list.Add(25f);
			list.Add(25f);
			break;
		case EBuildings.road:
			list.Add(15f);
			list.Add(30f);
			list.Add(30f);
			list.Add(25f);
			break;
		case EBuildings.gold_treasury:
			list.Add(15f);
			list.Add(30f);
			list.Add(30f);
			list.Add(25f);
			break;
		case EBuildings.shrooms_treasury:
			list.Add(15f);
			list.Add(30f);
			list.Add(30f);
			list.Add(25f);
			break;
		}
		return list;
	}
	#endregion



	/// <summary>
	/// When fromfile is true, the lines are read from the path built by GetTablePath; otherwise
	/// they come from BuildingConfig.
	/// </summary>
	public static string[] GetLines (EBuildings bld, bool fromfile)
	{
		string tablePath = GetTablePath (bld);
		string[] lines = null;
		if (fromfile) {
			lines = File.ReadAllLines (tablePath);
		} else {

			lines = BuildingConfig.GetLinesData (bld);
		}
		return lines;
	}

    public static TableData GetCostData(EBuildings bld)
	{
        TableData ret = new TableData();

        // Always reads from BuildingConfig, never from the cached file.
        string[] lines = GetLines(bld,false);

        if (lines == null)
        {
            return null;
        }

        if (lines.Length > 0)
        {
            // Once there is any line, a second one is required, because lines[1] is read.
            var titleList = new List<string>(lines[0].Split(';'));

            var titleBits = lines[1].Split(';');
            ret.Titles = new List<string>();
            foreach (var t in titleBits)
            {
                if (t.Trim() != string.Empty)
                {
                    ret.Titles.Add(t);
                }
            }

            // Lines from the third onward are levels, so the third line gets key 0.
            for(int i = 2; i<lines.Length; i++)
            {
                var bits = lines[i].Split(';');

                ret.Table.Add(i-2, new List<string>(bits));

                ret.HTMLTable.Add(i-2, FormatTableLine(lines[i], titleList, bld));
            }


        }

        return ret;
    }

	#region FormatTableLine
	/// <summary>
	/// Can return fewer strings than there are cells. For the wall, cells 1 and 2 merge: "10;5"
	/// gives "10 + 5%" and "10;0" gives "10". At the second-to-last cell, the last two cells are
	/// read as gold and shroom amounts, merged into one string, and the loop ends. For example,
	/// "5;0" gives "5 [i:i_gold]", "0;3" gives "3 [i:i_shroo]", "0;0" gives "0", and "-" in the
	/// gold cell gives "-".
	/// </summary>
	static List<string> FormatTableLine(string line, List<string> titles, EBuildings bld)
    {
        var ret = new List<string>();

        string[] bits = line.Split(';');
        for (int i = 0; i < bits.Length; i++)
		{
			string str = bits [i].Trim();
            if(bld == EBuildings.wall && i == 1)
            {
				string str2 = bits [i + 1].Trim();
                if(str2 != "0")
                {
					str = str + " + " + str2 + "%";
                }

                ret.Add(str);
                // Skips the cell that was just merged.
                i++;
            }
            else
            {
                if(i == bits.Length-2)
                {
					if (bits [i].Trim() == "-") {
						ret.Add ("-");
						break;
					}
					if (bits [i].Trim () == "0" && bits [i + 1].Trim () == "0") {
						ret.Add ("0");
						break;
					}
					if (bits [i].Trim () == "0" && bits [i + 1].Trim () != "0") {
						string str2 = bits [i + 1].Trim () + " [i:i_shroo]";
						ret.Add (str2);
						break;
					}
					if (bits [i].Trim () != "0" && bits [i + 1].Trim () == "0") {
						string str2 = bits [i].Trim () + " [i:i_gold]";
						ret.Add (str2);
						break;
					}
					if (bits [i].Trim () != "0" && bits [i + 1].Trim () != "0") {
						string str2 = bits [i].Trim () + " [i:i_gold] " + bits [i + 1].Trim () + " [i:i_shroo]";
						ret.Add (str2);
						break;
					}
                    
                }

                // titles needs an entry for every index reached, so the header line must have at
                // least as many cells as the row.
                if(titles[i].ToLower().Contains("percent"))
                {
                    str += "%";
                }
                
                ret.Add(str);
            }

        }
        return ret;
	}
	#endregion

	/// <summary>
	/// Replaces each title in place with the text returned by TitleTableManager.GetTitleContent.
	/// </summary>
	static void TitleModifications (List<string> titleList)
	{


    
        for(int i = 0; i<titleList.Count; i++)
        {
            titleList[i] = TitleTableManager.GetTitleContent(titleList[i]);
        }
	}

	#region GetTablePath

	/// <summary>
	/// For example, wall gives "&lt;cached directory&gt;/wall_costs.txt".
	/// </summary>
	public static string GetTablePath(EBuildings bld)
	{
		return ResourcesProc.GetCachedDirectory () +  "/" + bld.ToString()+"_costs.txt";
	}
	#endregion

    public static Dictionary<int,string> GetTableValues(EBuildings bld, int curr_lvl)
	{
        var tblData = GetCostData(bld);

        // curr_lvl is a zero-based row index; an index past the last row returns null.
        if (tblData.Table.Count <= curr_lvl)
        {
            return null;
        }

        var ret = new Dictionary<int, string>();

        var lvlData = tblData.Table[curr_lvl];
        for(int i = 0; i<lvlData.Count; i++)
        {
            ret.Add(i, lvlData[i]);
            // After the last raw cell, the last display cell goes under the next key. A row of
            // five raw cells therefore gives keys 0 to 4 raw, plus key 5 with FormatTableLine's
            // final string, such as the merged gold and shroom cost.
            if (i == lvlData.Count - 1)
            {
                var daysData = tblData.HTMLTable[curr_lvl];
                ret.Add(i+1, daysData[daysData.Count-1]);
                
            }
        }


        return ret;
	}
}
