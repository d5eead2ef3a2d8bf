namespace AnimationOrTween
{
	/// <summary>
	/// Reflector trigger type.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Implicit values, with OnClick as 0.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
	}
}
