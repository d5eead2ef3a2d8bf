using System;
using UnityEngine;

/// <summary>
/// Table of chat and list lines. Lines differ in height, so it lays them out by their widgets as a
/// table does, and after every layout tells onEndReposition, with the table's object as sender, so
/// the owner can fix up the scroll panel around it.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Table Chat")]
public class UITableChat : UITable
{
	public EventHandler onEndReposition;

	private readonly System.Collections.Generic.List<Transform> m_Rows = new System.Collections.Generic.List<Transform>();

	/// <summary>
	/// The rows the view itself puts under the table, taken when the table wakes (before any owner clones into
	/// it), are left as their owner sets them (a template kept hidden there).
	/// </summary>
	void Awake()
	{
		for (int i = 0; i < transform.childCount; i++)
			m_Rows.Add(transform.GetChild(i));
		repositionNow = true;
	}

	/// <summary>
	/// The rows are clones of templates that their owners hide: a row put under the table is shown once, when
	/// the table first finds it, and the table is laid out again whenever its rows change (a list that is built
	/// again has new rows, even when as many as before).
	/// </summary>
	void Update()
	{
		bool changed = m_Rows.RemoveAll(row => row == null || row.parent != transform) > 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform row = transform.GetChild(i);
			if (m_Rows.Contains(row))
				continue;
			m_Rows.Add(row);
			changed = true;
			if (!row.gameObject.active)
				TransformTools.SetActiveRecursively(row.gameObject, true);
		}
		if (changed)
			repositionNow = true;
	}

	public override void Reposition()
	{
		base.Reposition();
		if (onEndReposition != null)
			onEndReposition(gameObject, EventArgs.Empty);
	}
}
