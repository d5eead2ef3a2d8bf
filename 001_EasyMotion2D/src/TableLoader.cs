/*
 * Reads a building's table from a semicolon-separated file. The first line gives the column names,
 * and each later line becomes a row keyed from 0. Column titles come from TitleTableManager on the
 * first data row only. A column whose name is an Ecurrency member is merged with the next column
 * into one cell of formatted prices, so such columns come in pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class TableLoader
{
	public TableManager.TableData m_Tdata;
	public List<string> m_Names;

	public TableLoader()
	{
		m_Tdata = new TableManager.TableData();
		m_Names = new List<string>();
	}

	internal static TableLoader LoadTable(EBuildings bld)
	{
		TableLoader loader = new TableLoader();
		string path = TableManager.GetTablePath(bld);
		string[] lines = File.ReadAllLines(path);
		if(lines.Length > 0)
		{
			string[] names = lines[0].Split(';');
			for(int i = 0; i < names.Length; i++)
			{
				loader.m_Names.Add(names[i]);
			}
			for(int row = 1; row < lines.Length; row++)
			{
				loader.m_Tdata.Table.Add(row - 1, new List<string>());
				string[] cells = lines[row].Split(';');
				for(int col = 0; col < cells.Length; col++)
				{
					if(row == 1)
					{
						string name = loader.m_Names[col];
						loader.m_Tdata.Titles.Add(TitleTableManager.GetTitleContent(name));
					}
					object currency = null;
					// Enum.IsDefined with a string is case-sensitive, so only exact member names
					// count as currency columns.
					if(Enum.IsDefined(typeof(Ecurrency), loader.m_Names[col]))
					{
						currency = Enum.Parse(typeof(Ecurrency), loader.m_Names[col], true);
					}
					if(currency != null)
					{
						string text = loader.FormatCurrency((Ecurrency)currency, cells[col]);
						// Advancing col here consumes the second price column and also skips its
						// title. For example, names level;gold;shrooms with the row 5;100;0 give
						// the cells "5" and "100 [i:i_gold] ".
						col++;
						if(Enum.IsDefined(typeof(Ecurrency), loader.m_Names[col]))
						{
							currency = Enum.Parse(typeof(Ecurrency), loader.m_Names[col], true);
						}
						text += loader.FormatCurrency((Ecurrency)currency, cells[col]);
						loader.m_Tdata.Table[row - 1].Add(text);
					}
					else
					{
						loader.m_Tdata.Table[row - 1].Add(cells[col]);
					}
				}
			}
		}
		return loader;
	}

	private string FormatCurrency(Ecurrency curr, string text)
	{
		// A zero price prints nothing, so a cell where both prices are zero is empty.
		if(text == "0")
		{
			return string.Empty;
		}
		switch(curr)
		{
			case Ecurrency.gold:
				return text + " [i:i_gold] ";
			case Ecurrency.shrooms:
				return text + " [i:i_shroo] ";
			default:
				return text;
		}
	}
}
