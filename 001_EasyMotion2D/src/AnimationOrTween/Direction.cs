namespace AnimationOrTween
{
	/// <summary>
	/// Animation direction.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and +1, so the value can be used as a sign.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
