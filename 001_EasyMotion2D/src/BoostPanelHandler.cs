using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row of icons for the hero's active boosts on the inventory screens: the boosts, magic potions
/// and shields the inventory holds, plus the magic potions the open screen has applied but not yet
/// saved. A click on an icon opens its tooltip (PopUpBoostHandler).
/// </summary>
public class BoostPanelHandler : MonoBehaviour
{
	/// <summary>
	/// Raised before each redraw with a ValueItemTable as sender; the open screen puts the magic
	/// potions it has applied but not yet saved into its m_Magic.
	/// </summary>
	internal static EventHandler m_UpdateBoost;

	private static List<BoostPanelHandler> s_Panels = new List<BoostPanelHandler>();

	public UIGrid boostsGrid;

	void Awake()
	{
		s_Panels.Add(this);
	}

	void Start()
	{
		Redraw();
	}

	void OnDestroy()
	{
		s_Panels.Remove(this);
	}

	/// <summary>
	/// Redraws every open panel from the inventory as it is now.
	/// </summary>
	internal static void RefreshPanel()
	{
		for (int i = s_Panels.Count - 1; i >= 0; i--)
		{
			if (s_Panels[i] == null)
			{
				s_Panels.RemoveAt(i);
				continue;
			}
			s_Panels[i].Redraw();
		}
	}

	/// <summary>
	/// Called after an item was used: its effect is already in the inventory, so a redraw shows it.
	/// </summary>
	internal static void UpdatePanel()
	{
		RefreshPanel();
	}

	private void Redraw()
	{
		if (boostsGrid == null || World.GetCharacter() == null)
		{
			return;
		}
		for (int i = boostsGrid.transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(boostsGrid.transform.GetChild(i).gameObject);
		}
		List<Item> items = World.GetCharacter().GetItemBag().GetBoosters();
		ValueItemTable table = new ValueItemTable();
		if (m_UpdateBoost != null)
		{
			m_UpdateBoost(table, null);
		}
		foreach (KeyValuePair<string, ValueItem> applied in table.m_Magic)
		{
			if (applied.Value.m_item != null && !items.Contains(applied.Value.m_item))
			{
				items.Add(applied.Value.m_item);
			}
		}
		int n = 0;
		foreach (Item item in items)
		{
			if (item == null || item.displayName == string.Empty)
			{
				continue;
			}
			// The zero-padded index keeps the icons in this order when the grid sorts by name.
			GameObject icon = new GameObject(n.ToString().PadLeft(3, '0') + "_boost");
			icon.transform.parent = boostsGrid.transform;
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = Vector3.zero;
			UITexture texture = NGUITools.AddWidget<UITexture>(icon);
			texture.transform.localScale = ItemHandler.IconScale;
			texture.TextureName = item.displayName;
			PopUpBoostHandler popup = icon.AddComponent<PopUpBoostHandler>();
			popup.item = item;
			BoxCollider box = NGUITools.AddWidgetCollider(icon);
			box.isTrigger = false;
			n++;
		}
		boostsGrid.repositionNow = true;
	}
}
