using UnityEngine;

/// <summary>
/// Attach this script to speed up the process of setting up radio buttons, checkboxes, or popup lists.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Checkbox Controlled Component")]
public class UICheckboxControlledComponent : MonoBehaviour
{
	/// <summary>
	/// Script that will receive the 'target' field.
	/// </summary>

	public MonoBehaviour target;

	/// <summary>
	/// Whether the logic will be inverted -- it's now disabled when checked instead of being enabled.
	/// </summary>

	public bool inverse = false;

	/// <summary>
	/// The target's enabled flag follows the checkbox state, flipped when inverse is set. Nothing
	/// happens while this component is disabled.
	/// </summary>
	void OnActivate (bool isActive)
	{
		if (enabled && target != null)
			target.enabled = inverse ? !isActive : isActive;
	}
}
