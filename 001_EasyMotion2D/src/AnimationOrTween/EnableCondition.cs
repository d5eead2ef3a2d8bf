namespace AnimationOrTween
{
	/// <summary>
	/// Animation enabling condition for the OnClick event.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing (0) is the default.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
