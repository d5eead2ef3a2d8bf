// Stands in for part of the NGUI interface library: UITable, which lays its children out in rows and columns by the
// size of their widgets (columns, padding, direction), sorted by name if asked and skipping inactive children if asked.
// It lays them out when repositionNow is set, in LateUpdate, and then calls onReposition.
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Table")]
public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Direction
	{
		Down,
		Up,
	}

	/// <summary>
	/// Children per row; zero puts them all in one row.
	/// </summary>
	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;

	/// <summary>
	/// Lays the table out in the next LateUpdate.
	/// </summary>
	public bool repositionNow = false;

	/// <summary>
	/// Called after each layout.
	/// </summary>
	public OnReposition onReposition;

	/// <summary>
	/// Lays the table out now.
	/// </summary>
	public virtual void Reposition()
	{
		Transform myTrans = transform;
		List<Transform> children = GetChildren(myTrans, sorted, hideInactive);
		if (children.Count > 0) Layout(myTrans, children);
		if (onReposition != null) onReposition();
	}

	/// <summary>
	/// Lays the table out now when forced, and again in the next LateUpdate, after the new children have started.
	/// </summary>
	public void Reposition(bool force)
	{
		repositionNow = true;
		if (force) Reposition();
	}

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
	/// Children of the table in layout order.
	/// </summary>
	internal static List<Transform> GetChildren(Transform myTrans, bool sortByName, bool skipInactive)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform child = myTrans.GetChild(i);
			if (child == null) continue;
			if (skipInactive && !child.gameObject.active) continue;
			children.Add(child);
		}
		if (sortByName) children.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		return children;
	}

	/// <summary>
	/// Each column is as wide as its widest child and each row as tall as its tallest; a child's top-left corner goes
	/// to its cell's top-left corner plus the padding.
	/// </summary>
	void Layout(Transform myTrans, List<Transform> children)
	{
		int cols = (columns > 0) ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;

		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];

		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(myTrans, t);
			// The child's own extent, apart from where it stands now.
			Vector3 own = t.localPosition;
			Vector3 bMin = b.min - own;
			Vector3 bMax = b.max - own;
			b.max = bMax;
			b.min = bMin;
			bounds[i] = b;

			int x = i % cols;
			int y = i / cols;
			colWidth[x] = Mathf.Max(colWidth[x], b.size.x);
			rowHeight[y] = Mathf.Max(rowHeight[y], b.size.y);
		}

		float yOffset = 0f;
		for (int y = 0; y < rows; ++y)
		{
			float xOffset = 0f;
			for (int x = 0; x < cols; ++x)
			{
				int i = y * cols + x;
				if (i >= children.Count) break;

				Transform t = children[i];
				Bounds b = bounds[i];
				Vector3 pos = t.localPosition;
				pos.x = xOffset + padding.x - b.min.x;
				if (direction == Direction.Down) pos.y = -(yOffset + padding.y) - b.max.y;
				else pos.y = yOffset + padding.y - b.min.y;
				t.localPosition = pos;

				xOffset += colWidth[x] + padding.x * 2f;
			}
			yOffset += rowHeight[y] + padding.y * 2f;
		}
	}
}
