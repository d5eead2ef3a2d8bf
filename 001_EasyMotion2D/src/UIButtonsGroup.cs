using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row (or column) of buttons centred on the group's origin: each active child, in order, takes the room of
/// its widgets, with padding between them, so hiding a button or resizing one to its label closes
/// the gap. It lays them out at start, on Reposition, and in LateUpdate while repositionNow is set.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Buttons Group")]
public class UIButtonsGroup : MonoBehaviour
{
	public delegate void OnReposition();

	public bool vertical = false;
	public float padding = 0f;

	/// <summary>
	/// Lays the group out in the next LateUpdate.
	/// </summary>
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Lays the group out now when forced, and again in the next LateUpdate, after buttons shown
	/// just now have started.
	/// </summary>
	public void Reposition(bool force)
	{
		repositionNow = true;
		if (force) Reposition();
	}

	/// <summary>
	/// Lays the group out now. Example, in a row with padding 10: buttons 100 and 60 wide span 170,
	/// so the first covers -85 to 15 and the second 25 to 85.
	/// </summary>
	public void Reposition()
	{
		Transform myTrans = transform;
		List<Transform> children = UITable.GetChildren(myTrans, false, true);
		if (children.Count == 0) return;

		// Each child's extent around its own position, in the group's space.
		Bounds[] bounds = new Bounds[children.Count];
		float total = padding * (children.Count - 1);
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(myTrans, t);
			Vector3 own = t.localPosition;
			Vector3 bMin = b.min - own;
			Vector3 bMax = b.max - own;
			b.max = bMax;
			b.min = bMin;
			bounds[i] = b;
			total += vertical ? b.size.y : b.size.x;
		}

		// A row runs left to right from -total/2, a column top to bottom from total/2.
		float cursor = vertical ? total * 0.5f : -total * 0.5f;
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Bounds b = bounds[i];
			Vector3 pos = t.localPosition;
			if (vertical)
			{
				pos.y = cursor - b.max.y;
				cursor -= b.size.y + padding;
			}
			else
			{
				pos.x = cursor - b.min.x;
				cursor += b.size.x + padding;
			}
			t.localPosition = pos;
		}
	}
}
