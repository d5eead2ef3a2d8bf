/*
 * Builds a map of cave instances from a config table, keyed by each ChanceSetInfo's set. Entries
 * for which Create returns null are skipped, and two entries with the same set make Dictionary.Add
 * throw.
 */
using System.Collections.Generic;

using UnityEngine;

class ShroomCaveInstancesPrice : PriceBase
{
	public Dictionary<int, ChanceSetInfo> m_Inst;

	internal ShroomCaveInstancesPrice (object o)
	{
		Dictionary<string, object> table = (Dictionary<string, object>)o;
		m_Inst = new Dictionary<int, ChanceSetInfo> ();
		foreach (KeyValuePair<string, object> p in table)
		{
			ChanceSetInfo inst = ChanceSetInfo.Create (p.Key, p.Value);
			if(inst != null)
				m_Inst.Add (inst.set, inst);
		}
	}

	internal override GameConfigKey Source 
	{
		get 
		{ 
			return GameConfigKey.shrooms_cave_instances;
		}
	}
}
