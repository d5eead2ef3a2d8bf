/*
 * Passes the chosen item's data to the description handler through SetItem.
 */
using UnityEngine;

public class MarketBlockedItemSelect : MonoBehaviour
{
	[SerializeField]
	MarketBuySelectedItemHandler m_ItemDescription = null;

	void SelectItem(ItemHandler it)
	{
		m_ItemDescription.SendMessage("SetItem", it.item);
	}
}
