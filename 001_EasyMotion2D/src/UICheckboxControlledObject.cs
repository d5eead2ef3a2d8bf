using UnityEngine;

/// <summary>
/// Attach this script to speed up the process of setting up radio buttons, checkboxes, or popup lists.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Checkbox Controlled  UnityEngine.Object")]
public class UICheckboxControlledObject : MonoBehaviour
{
	/// <summary>
	/// Target game object that will receive OnActivate messages.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether the logic will be inverted -- it's now disabled when checked instead of being enabled.
	/// </summary>

	public bool inverse = false;

	/// <summary>
	/// Activates or deactivates the target to match the checkbox, flipped when inverse is set. This
	/// runs even when this script is disabled.
	/// </summary>
	void OnActivate (bool isActive)
	{
		if (target != null) NGUITools.SetActive(target, inverse ? !isActive : isActive);
	}
}
