/// <summary>
/// Game-over popup modes of the alchemy game; none (0) is no popup, the value the game-over mode
/// holds while the game runs.
/// </summary>
internal static class EDemoPopupMode
{
	internal const int none = 0;
}
