using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of one side of an inventory screen (the hero, the merchant): it holds the sections
/// (InventoryHandler) under it, so that an item refused by one section can be routed to the one
/// that takes it. Each section refers back to it as RootHolder.
/// </summary>
public class RootInventoryHandler : MonoBehaviour
{
	/// <summary>
	/// The sections of this root. When the view does not list them, every InventoryHandler under
	/// the root is taken, inactive tabs included.
	/// </summary>
	[SerializeField]
	internal List<InventoryHandler> InventoryHandlerList;

	void Awake()
	{
		if (InventoryHandlerList == null || InventoryHandlerList.Count == 0)
		{
			InventoryHandlerList = new List<InventoryHandler>(GetComponentsInChildren<InventoryHandler>(true));
		}
		foreach (InventoryHandler hndl in InventoryHandlerList)
		{
			if (hndl != null && hndl.RootHolder == null)
			{
				hndl.RootHolder = this;
			}
		}
	}

	/// <summary>
	/// The slot of the first section that takes this place holder (on the hero each equip place
	/// has a section of its own), or null when no section takes it.
	/// </summary>
	internal SlotHandler GetSlot(EPlaceHolder placeHolder)
	{
		if (InventoryHandlerList == null)
		{
			return null;
		}
		foreach (InventoryHandler hndl in InventoryHandlerList)
		{
			if (hndl == null || hndl.ReciveEquipTypes == null || !hndl.ReciveEquipTypes.Contains(placeHolder))
			{
				continue;
			}
			SlotHandler[] slots = hndl.GetInventorySlots();
			if (slots.Length > 0)
			{
				return slots[0];
			}
		}
		return null;
	}

	/// <summary>
	/// The first section that allows the item, or null.
	/// </summary>
	internal InventoryHandler FindInventoryFor(Item item)
	{
		if (InventoryHandlerList == null)
		{
			return null;
		}
		foreach (InventoryHandler hndl in InventoryHandlerList)
		{
			if (hndl != null && hndl.IsItemAllowed(item))
			{
				return hndl;
			}
		}
		return null;
	}
}
