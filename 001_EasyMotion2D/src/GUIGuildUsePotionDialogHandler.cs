/*
 * Shows a dialog that lists the character's knapsack items from the plus-value container and shows
 * the tooltip of a chosen item. Start calls UpdateScreen once to fill the inventory slots.
 * ShowItemDescription keeps the clicked item and writes its tooltip into the label. The back
 * button or Backspace destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIGuildUsePotionDialogHandler : MonoBehaviour 
{	
	public UILabel labelItemInfo;	
	public InventoryHandler inventoryHandler;
	int user_id;
	string user_name = string.Empty;
	Item item;
	
	public void Init(int user_id, string user_name)
	{
		this.user_id = user_id;
		this.user_name = user_name;
	}
	
	void Start()
	{
		UpdateScreen();
	}
	
	void UpdateScreen()
	{
		Inventory inventory = World.GetCharacter().GetInventory();
		// Weapon and shield place holders go to the inventory query together with the container
		// and holder; the list it returns may contain null entries.
		List<Item> items = inventory.GetItemsByHolder(ItemContainer.plus_value, ItemHolders.knapsack, new List<EPlaceHolder>() { EPlaceHolder.weapon, EPlaceHolder.shield });
		List<ValueItem> res = new List<ValueItem>();
		for (int i = 0; i < items.Count; i++) 
		{
			// Null entries are skipped, so every ValueItem passed to FillSlots carries an item.
			if (items[i] == null)
				continue;
			ValueItem val = new ValueItem();
			val.m_CurrentHolder = items[i].PrimaryHolders();
			val.m_StartHolder = items[i].SecondaryHolders();
			val.m_item = items[i];
			res.Add(val);
		}
		Inventory.FillSlots(inventoryHandler.transform, res);
	}
	
	void ShowItemDescription(ItemHandler item)
	{
		this.item = item.item;
		SkillLevelInfo descr = this.item.BuildTooltipDefault(false, true, false);
		// The three line breaks put a gap between the tooltip name and its skills text.
		labelItemInfo.text = descr.name + "\n\n\n" + descr.skills;
	}
	
	void OnUseClick() 
	{
	}
	
	void OnGlobalKeyClick(KeyCode key)
	{
		if(key == KeyCode.Backspace)
		{
			OnBackClick();
		}
	}
	
	void OnBackClick()
	{
		Destroy(gameObject);
	}
}
