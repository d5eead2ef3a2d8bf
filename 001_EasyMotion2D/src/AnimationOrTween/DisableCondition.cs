namespace AnimationOrTween
{
	/// <summary>
	/// Animation disabling condition for the OnClick event.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The values mirror Direction: -1 for reverse, +1 for forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
