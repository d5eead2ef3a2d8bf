using System;
using System.Collections.Generic;

/// <summary>
/// A building's upgrade table as the server sends it: text whose first line names the columns and
/// whose next lines hold one level each, cells split by ';'. Each table class names the columns it
/// shows, in order, in m_HeaderOrder; the lines kept for display are the header names, their
/// titles and each level's cells in that order, the costs money1 and money2 last.
/// </summary>
internal class ServerTbl
{
	protected Dictionary<string, TableHeader> m_HeaderOrder = new Dictionary<string, TableHeader>();

	private string[] m_Lines = new string[0];

	private int m_MaxLvl;

	/// <summary>
	/// The table class of a building; a building without one of its own reads every column.
	/// </summary>
	internal static ServerTbl Create(EBuildings bld)
	{
		switch (bld)
		{
			case EBuildings.tower:
				return new SlotsTable();
			case EBuildings.wall:
				return new DefenceTable2();
			case EBuildings.road:
				return new OpponentWallTable();
			case EBuildings.landscape:
				return new RoadAvoidTable();
			case EBuildings.golden_mine:
				return new ProductionTable();
			case EBuildings.stable:
				return new QuestAccelerationTable();
			case EBuildings.gold_treasury:
				return new DurationSavesTable();
			case EBuildings.shrooms_treasury:
				return new SavesMoney2Table();
			case EBuildings.guild_wall:
				return new DefenceTable();
			case EBuildings.guild_hq:
				return new PointsPerHourTable();
			case EBuildings.guild_barrack:
				return new UnitTable();
		}
		return new ServerTbl();
	}

	internal virtual Dictionary<int, Dictionary<string, string>> Init(string data)
	{
		return InitData(data);
	}

	/// <summary>
	/// Parses the text into level → column → value. The level is the "level" column, or the row
	/// number when there is none.
	/// </summary>
	protected Dictionary<int, Dictionary<string, string>> InitData(string data)
	{
		Dictionary<int, Dictionary<string, string>> levels = new Dictionary<int, Dictionary<string, string>>();
		string[] rows = data.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		if (rows.Length == 0)
		{
			m_Lines = new string[0];
			m_MaxLvl = 0;
			return levels;
		}
		string[] names = rows[0].Split(';');
		for (int i = 0; i < names.Length; i++)
		{
			names[i] = names[i].Trim();
		}
		// Without headers of its own the table shows every column as it comes.
		if (m_HeaderOrder.Count == 0)
		{
			for (int i = 0; i < names.Length; i++)
			{
				if (!m_HeaderOrder.ContainsKey(names[i]))
				{
					m_HeaderOrder.Add(names[i], new TableHeader(i, 0));
				}
			}
		}
		List<string> order = new List<string>(m_HeaderOrder.Keys);
		order.Sort((a, b) => m_HeaderOrder[a].index.CompareTo(m_HeaderOrder[b].index));

		List<string> lines = new List<string>();
		lines.Add(string.Join(";", order.ToArray()));
		List<string> titles = new List<string>();
		foreach (string name in order)
		{
			int locale = m_HeaderOrder[name].locale;
			titles.Add(locale != 0 ? Locale.GetText(locale) : string.Empty);
		}
		lines.Add(string.Join(";", titles.ToArray()));

		m_MaxLvl = 0;
		for (int r = 1; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(';');
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int c = 0; c < names.Length && c < cells.Length; c++)
			{
				row[names[c]] = cells[c].Trim();
			}
			int level = r - 1;
			string levelText;
			if (row.TryGetValue("level", out levelText))
			{
				int.TryParse(levelText, out level);
			}
			levels[level] = row;
			if (level > m_MaxLvl)
			{
				m_MaxLvl = level;
			}

			List<string> shown = new List<string>();
			foreach (string name in order)
			{
				string value;
				shown.Add(row.TryGetValue(name, out value) ? value : "-");
			}
			lines.Add(string.Join(";", shown.ToArray()));
		}
		m_Lines = lines.ToArray();
		return levels;
	}

	internal string[] GetLinesData()
	{
		return m_Lines;
	}

	internal int GetMaxLvl()
	{
		return m_MaxLvl;
	}
}
