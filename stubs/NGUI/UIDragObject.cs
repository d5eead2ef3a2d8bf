// Stands in for part of the NGUI interface library: UIDragObject, which moves its target with the drags that the host
// sends to the object.
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag Object")]
public class UIDragObject : MonoBehaviour
{
	/// <summary>
	/// Object moved; the object itself when left empty.
	/// </summary>
	public Transform target;

	/// <summary>
	/// Axes the target moves on.
	/// </summary>
	public Vector3 scale = Vector3.one;

	bool mPressed = false;

	void OnPress(bool pressed)
	{
		if (enabled && gameObject.active) mPressed = pressed;
	}

	/// <summary>
	/// Moves the target by the drag, turned from screen pixels into the target's parent's units.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if (!mPressed || !enabled || !gameObject.active) return;
		if (target == null) target = transform;
		Vector3 offset = Vector3.Scale(new Vector3(delta.x, delta.y, 0f) * UIRoot.coeff, scale);
		target.localPosition += offset;
	}
}
