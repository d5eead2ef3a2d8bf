/*
 * Declares the columns of the points-per-hour upgrade table, in order: level, points per hour,
 * maximum points, a gold price and a shroom price. InitData then parses the data.
 */
using System.Collections.Generic;

internal class PointsPerHourTable : ServerTbl
{
	internal override Dictionary<int, Dictionary<string, string>> Init(string data)
	{
		m_HeaderOrder.Add("level", new TableHeader(0, 0));
		m_HeaderOrder.Add("points_per_hour", new TableHeader(1, 0));
		m_HeaderOrder.Add("max_points", new TableHeader(2, 0));
		m_HeaderOrder.Add("money1", new TableHeader(3, 893, Ecurrency.gold));
		m_HeaderOrder.Add("money2", new TableHeader(4, 0, Ecurrency.shrooms));
		return InitData(data);
	}
}
