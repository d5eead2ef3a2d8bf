/*
 * Holds m_Magic, an empty string-keyed dictionary of ValueItem created on construction.
 */
using System.Collections.Generic;

internal class ValueItemTable
{
	public Dictionary<string, ValueItem> m_Magic;

	public ValueItemTable()
	{
		m_Magic = new Dictionary<string, ValueItem>();
	}
}
