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

	/// <summary>
	/// The title and each column on a line of its own, as a label shows them.
	/// </summary>
	internal string ToLabelText()
	{
		string text = Title;
		foreach (string column in Columns)
		{
			text += "\n" + column;
		}
		return text;
	}

	/// <summary>
	/// The title and each column as text elements of the window markup.
	/// </summary>
	internal string ToMarkup()
	{
		string text = "<t text=" + Title + ";>\r\n";
		foreach (string column in Columns)
		{
			text += "<t text=" + column + ";>\r\n";
		}
		return text;
	}
}
