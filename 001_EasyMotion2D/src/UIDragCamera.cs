/*
 * Forwards press, drag and scroll events on this object to a UIDraggableCamera, which does the
 * actual camera movement.
 */
using UnityEngine;

/// <summary>
/// Allows dragging of the attached camera.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Drag Camera")]
public class UIDragCamera : IgnoreTimeScale
{
	public UIDraggableCamera draggableCamera;

	[HideInInspector][SerializeField] Component target;

	/// <summary>
	/// If a serialized target is set, it supplies draggableCamera, adding the component if absent,
	/// and is then cleared so this runs once. Otherwise the nearest UIDraggableCamera in the
	/// parents is used.
	/// </summary>
	void Awake ()
	{
		if (target != null)
		{
			if (draggableCamera == null)
			{
				draggableCamera = target.GetComponent<UIDraggableCamera>();
				if (draggableCamera == null) draggableCamera = target.gameObject.AddComponent<UIDraggableCamera>();
			}
			target = null;
		}
		else if (draggableCamera == null) draggableCamera = NGUITools.FindInParents<UIDraggableCamera>(gameObject);
	}

	void OnPress (bool isPressed) 
	{
		if (enabled && gameObject.active && draggableCamera != null) 
			draggableCamera.Press(isPressed);
	}

	void OnDrag (Vector2 delta) 
	{
		if (enabled && gameObject.active && draggableCamera != null) 
			draggableCamera.Drag(delta);
	}

	void OnScroll (float delta)
	{
		if (enabled && gameObject.active && draggableCamera != null) 
			draggableCamera.Scroll(delta);
	}
}
