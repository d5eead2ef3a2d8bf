/// <summary>
/// Screen values of a short key.
/// </summary>
internal static class ZoomScreen
{
	/// <summary>
	/// A short key that leads to no screen: what PressPrm gives for a value that does not parse.
	/// </summary>
	internal const EScreenID None = EScreenID.invalid;
}
