/*
 * Prices an item that is not yet on sale. The item arrives through a SelectItem message. Once a
 * second the typed price is checked against the selected slot's limits for the checked currency,
 * and the sale button is colored to match. A click either queues a PutForSalePacket or shows the
 * minimum-price dialog. When the server answers, the parents are asked to reload hero items and
 * refresh the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketSaleSelectedItem : MonoBehaviour
{
	[SerializeField]private MarketBuySelectedItemHandler m_ItemDescription;
	[SerializeField]private UIInput m_InputCost;
	[SerializeField]private UIButtonColored m_ButtonSale;
	[SerializeField]private UICheckbox[] m_CurrencyToggles;
	
	private const float UPDATE_TIME = 1f/*Second in real time machine state uptade time*/;
	private float _machineState;
	
	private Color CurrColor = Color.red;
	private Color CurrColorDisable = Color.gray;
	private Item NewItem;
	void Awake()
	{
		// Keeps the inspector colors so that Update can switch the button between them.
		CurrColor = m_ButtonSale.ColorNormal;
		CurrColorDisable = m_ButtonSale.ColorDisable;
		
		m_ButtonSale.ColorNormal = CheckValueInput(m_InputCost.text)?CurrColor:CurrColorDisable;
	}
	private void SelectItem(ItemHandler it)
	{
		m_ItemDescription.SendMessage("SetItem", it.item);
		NewItem = it.item;	
	}
	
	void OnBtnPutSaleClick()
	{
		if(CheckValueInput(m_InputCost.text))
		{
			PutOnSale();
			return;
		} else
		{
			// The price is invalid, so the dialog shows the item's minimum for the checked
			// currency. Without a selected item it falls back to 25 or 1, the same defaults
			// CheckValueInput uses.
			if(m_CurrencyToggles[0].isChecked)
			{
				Dictionary<string,string> dict = new Dictionary<string, string>();
				string val = "25";
				if (SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null && SlotHandler.selectedSlot.GetItem().item!=null)
				{
					val =SlotHandler.selectedSlot.GetItem().item.market_min_sell_price_money1.ToString();				}
				dict.Add("value","[E0AB1B]"+val+"[-] ");
				DialogManager.ShowDialogWindowNGUI(221, dict, null);
			} else
			{
				Dictionary<string,string> dict = new Dictionary<string, string>();
				string val = "1";
				if (SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null && SlotHandler.selectedSlot.GetItem().item!=null)
				{
					val =SlotHandler.selectedSlot.GetItem().item.market_min_sell_price_money2.ToString();				}
				dict.Add("value","[dc66c2]"+val+"[-] [i:i_shroo]");
				DialogManager.ShowDialogWindowNGUI(222, dict, null);
			}
		}
	}
	
	private void PutOnSale()
	{
		int itemValue = 0;
		// The text is parsed again because the click path only checked that it is valid. The price
		// goes to one currency field, and the other stays 0.
		if(int.TryParse(m_InputCost.text, out itemValue))
		{
			int Money1 = 0;
			int Money2 = 0;
			
			if(m_CurrencyToggles[0].isChecked)
			{
				Money1=itemValue;
			} else
			{
				Money2=itemValue;
			}
			
			PutForSalePacket mSell = new PutForSalePacket(NewItem.id,Money1,Money2);
			
			ServerHandler.QueuePacket (mSell, new System.EventHandler(OnInitItems2));
		}
		else
		{
			if (m_CurrencyToggles[0].isChecked)
			{
				DialogManager.ShowDialogWindowNGUI(221);
			}else
			{
				DialogManager.ShowDialogWindowNGUI(222);
			}
		}
	}

	/// <summary>
	/// Callback of the put-for-sale packet. It is skipped if this component was destroyed in the
	/// meantime.
	/// </summary>
	private void OnInitItems2(object sender, System.EventArgs e)
	{

		if (this == null) return;
		SendMessageUpwards("InitHeroItems");
		SendMessageUpwards("OnPutForSaleItem");
	}

	void Update()
	{
		_machineState += Time.deltaTime;
		if (_machineState > UPDATE_TIME)
		{
			_machineState = 0;
			m_ButtonSale.ColorNormal = CheckValueInput(m_InputCost.text)?CurrColor:CurrColorDisable;
		}
	}
	
	/// <summary>
	/// Valid means a parsed integer within min and max inclusive for the checked currency. Example
	/// with the first toggle checked and an item minimum of 40: 30 fails, 40 passes, and 1000000
	/// fails because it exceeds 999999.
	/// </summary>
	private bool CheckValueInput(string vl)
	{
		if(string.IsNullOrEmpty(vl)) return false;
		int itemValue = -1;
		int MaxSaleGold = m_CurrencyToggles[0].isChecked?999999:999;
		int MinSaleGold = m_CurrencyToggles[0].isChecked?25:1;
		if (SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null && SlotHandler.selectedSlot.GetItem().item!=null)
		{
			MinSaleGold = m_CurrencyToggles[0].isChecked?SlotHandler.selectedSlot.GetItem().item.market_min_sell_price_money1:SlotHandler.selectedSlot.GetItem().item.market_min_sell_price_money2;
		}
		
		if(int.TryParse (vl, out itemValue) && (itemValue<=MaxSaleGold) && (itemValue>=MinSaleGold) )
		{
			return true;
		} else
			return false;
	}
}
