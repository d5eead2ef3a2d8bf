// Stands in for part of the NGUI interface library: UIGrid, which lays its children out on a grid of fixed cells
// (cellWidth by cellHeight, maxPerLine to a line, horizontally or vertically), sorted by name if asked and skipping
// inactive children if asked. It lays them out when repositionNow is set, in LateUpdate.
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Grid")]
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;

	/// <summary>
	/// Cells to a line; zero for one line.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool hideInactive = true;

	/// <summary>
	/// Lays the grid out in the next LateUpdate.
	/// </summary>
	public bool repositionNow = false;

	/// <summary>
	/// Lays the grid out now: the first child at (0, 0), the next one cell to the right (or down), and a new line
	/// every maxPerLine cells. Depth (z) is kept.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = UITable.GetChildren(transform, sorted, hideInactive);
		int x = 0;
		int y = 0;

		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	/// <summary>
	/// Lays the grid out now when forced, and again in the next LateUpdate, after the new children have started.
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
}
