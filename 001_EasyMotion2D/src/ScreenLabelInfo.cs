/// <summary>
/// Ties a UILabel to a screen id and a row and column.
/// </summary>
internal class ScreenLabelInfo
{
	public ScreenLabelInfo() {
	}

	internal EScreenID Screen;

	internal UILabel Label;

	internal int Row;

	internal int Column;
}
