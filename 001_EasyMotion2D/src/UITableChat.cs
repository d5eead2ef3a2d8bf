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

	public override void Reposition()
	{
		base.Reposition();
		if (onEndReposition != null)
			onEndReposition(gameObject, EventArgs.Empty);
	}
}
