/*
 * Sizes a child sliced-sprite background to a label's measured size plus padding, then fits the
 * box collider and raises m_OnSizeOptimized with null arguments. Callers pass the label size to
 * OptimizeSize, which does nothing without a child UISlicedSprite. With IsEnable false, the whole
 * object is deactivated on enable.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class UILabelBackground : MonoBehaviour
{
	[SerializeField]
	public RectOffset CustomPadding;

	[SerializeField]
	public bool MinusX;

	[SerializeField]
	public bool MinusY;

	public bool IsEnable = true;

	internal event EventHandler m_OnSizeOptimized;

	private void OnEnable()
	{
		if (!this.IsEnable)
		{
			TransformTools.SetActiveRecursively(base.gameObject, false);
		}
	}

	public void OptimizeSize(Vector3 labelSize)
	{
		UISlicedSprite componentInChildren = base.gameObject.GetComponentInChildren<UISlicedSprite>();
		if (componentInChildren == null)
		{
			return;
		}
		float num;
		float num2;
		// A null or all-zero CustomPadding falls back to the sprite's border widths.
		if (this.CustomPadding != null && (this.CustomPadding.left != 0 || this.CustomPadding.right != 0 || this.CustomPadding.top != 0 || this.CustomPadding.bottom != 0))
		{
			num = (float)this.CustomPadding.left + (float)this.CustomPadding.right + labelSize.x;
			num2 = (float)this.CustomPadding.top + (float)this.CustomPadding.bottom + labelSize.y;
			Vector3 localPosition = componentInChildren.transform.parent.localPosition;
			// Shifts the sprite by half the padding imbalance; for example, left 10 and right 4
			// give x = 3.
			localPosition.x = ((float)this.CustomPadding.left - (float)this.CustomPadding.right) * 0.5f;
			localPosition.y = ((float)this.CustomPadding.top - (float)this.CustomPadding.bottom) * 0.5f;
			componentInChildren.transform.localPosition = localPosition;
		}
		else
		{
			num = componentInChildren.border.x + componentInChildren.border.z + labelSize.x;
			num2 = componentInChildren.border.y + componentInChildren.border.w + labelSize.y;
		}
		// Negating the scale mirrors the sprite on that axis, and the collider then gets the
		// negative size too.
		if (this.MinusX)
		{
			num *= -1f;
		}
		if (this.MinusY)
		{
			num2 *= -1f;
		}
		componentInChildren.transform.localScale = new Vector3(num, num2, componentInChildren.transform.localScale.z);
		// Only a top-left pivot updates the collider. Its centre moves down half the height to
		// cover the sprite hanging below the origin.
		if (componentInChildren.pivot == UIWidget.Pivot.TopLeft)
		{
			BoxCollider boxCollider = (BoxCollider)base.gameObject.collider;
			Vector3 center = boxCollider.center;
			center.y = -num2 * 0.5f;
			boxCollider.center = center;
			boxCollider.size = new Vector3(num, num2, 0f);
			boxCollider.isTrigger = false;
		}
		if (this.m_OnSizeOptimized != null)
		{
			this.m_OnSizeOptimized(null, null);
		}
	}
}
