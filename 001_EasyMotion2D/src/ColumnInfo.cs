using System.Collections.Generic;

/// <summary>
/// A title together with its column names.
/// </summary>
internal class ColumnInfo
{
	internal string Title;
	internal List<string> Columns;

	public ColumnInfo()
	{
		Columns = new List<string>();
	}
}
