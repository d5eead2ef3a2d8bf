/// <summary>
/// Holds the status text constant WAIT.
/// </summary>
internal class StatusStrings
{
	internal const string WAIT = "WAIT";
}
