/// <summary>
/// Level number with a name that defaults to an empty string.
/// </summary>
internal class LevelInfo
{
	public LevelInfo() {
		m_Name = string.Empty;
	}

	public int m_Level;

	public string m_Name;
}
