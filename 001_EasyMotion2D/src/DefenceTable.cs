/*
 * Declares the columns of the defence upgrade table, in order: level, defence, a gold price and a
 * shroom price. InitData then parses the raw data.
 */
using System.Collections.Generic;

internal class DefenceTable : ServerTbl
{
	internal override Dictionary<int, Dictionary<string, string>> Init(string data)
	{
		m_HeaderOrder.Add("level", new TableHeader(0, 0));
		m_HeaderOrder.Add("defence", new TableHeader(1, 890));
		m_HeaderOrder.Add("money1", new TableHeader(2, 893, Ecurrency.gold));
		m_HeaderOrder.Add("money2", new TableHeader(3, 0, Ecurrency.shrooms));
		return InitData(data);
	}
}
