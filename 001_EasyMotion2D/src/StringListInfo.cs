/// <summary>
/// Enabled flag, name and string values; TutorialHighlightAction sends it with SetEnable messages.
/// </summary>
internal class StringListInfo
{
	public StringListInfo() {
		Enabled = true;
		Name = string.Empty;
	}

	internal bool Enabled;

	internal string[] Values;

	internal string Name;
}
