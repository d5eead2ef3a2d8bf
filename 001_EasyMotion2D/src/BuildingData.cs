using System;

/// <summary>
/// One line of the "BuildData" resource: the screen of a building, the building, and the entry
/// name of its picture for each level from 0 up, split by ';', e.g.
/// "tower;tower;tower_1;tower_2;tower_3". Screen and building are enum names.
/// </summary>
internal class BuildingData
{
	internal EScreenID m_screen;

	internal EBuildings m_TypeBuild;

	internal string[] m_EntryNames = new string[0];

	internal void Load(string line)
	{
		string[] fields = line.Split(';');
		m_screen = (EScreenID)Enum.Parse(typeof(EScreenID), fields[0].Trim());
		m_TypeBuild = (EBuildings)Enum.Parse(typeof(EBuildings), fields[1].Trim());
		m_EntryNames = new string[fields.Length - 2];
		for (int i = 2; i < fields.Length; i++)
		{
			m_EntryNames[i - 2] = fields[i].Trim();
		}
	}
}
