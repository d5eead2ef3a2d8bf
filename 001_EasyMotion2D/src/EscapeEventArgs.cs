/// <summary>
/// Event arguments carrying a single escape flag, set at construction.
/// </summary>
internal class EscapeEventArgs : System.EventArgs
{
	internal bool IsEscape;

	internal EscapeEventArgs(bool esc)
	{
		IsEscape = esc;
	}
}
