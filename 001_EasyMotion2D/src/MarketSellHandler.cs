/*
 * Drives the market's sell tab. On enable it selects the first inventory slot that holds an item,
 * or shows the empty state. SelectItem splits on whether the item is already listed. A listed item
 * gets the sell frame and a MarketItemTimer on the take-off progress bar. An unlisted one gets
 * currency toggles limited to what the item may be sold for, plus the average and minimum price
 * texts. Taking an item off sale holds the WAIT lock until the server answers; the handler then
 * swaps in the fresh inventory item, reselects it and raises EEndTake.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketSellHandler : MonoBehaviour
{
	[SerializeField] Transform Inventory; // Ссылка на компонент наш инвентори.
	[SerializeField] Transform m_EmptySell;
	[SerializeField]public InventoryHandler HeroInv;
	[SerializeField]private UICheckbox m_CurrencyTogglesGold;
	[SerializeField]private UICheckbox m_CurrencyTogglesShroo;
	[SerializeField]private UILabel m_ItemSellAverage;
	[SerializeField]private UIInput m_InputSaleCost;
	[SerializeField]private Transform m_FrameSell;
	[SerializeField]private Transform m_FrameSelectedItem;
	[SerializeField]private UIInput m_InputCost;
	[SerializeField]private UIButtonColored m_TakeOffSell;
	[SerializeField]private UIProgressBarColored m_TakeOffSellProgress;
	[SerializeField]private Transform m_ItemDesc;
	[SerializeField]private UIButtonColored m_Button;
	
	[SerializeField]private UILabel m_LabelEstablishedCost;
	[SerializeField]private UILabel m_TakeOffSelDesc;
	[SerializeField]private UILabel m_AvNameToggles;

	/// <summary>
	/// The first SelectItem of an unlisted item writes the toggle state and startsChecked directly.
	/// Later calls go through SetChecked.
	/// </summary>
	private bool isStatrt = true;
	/// <summary>
	/// False until SetSellAvgText first runs. That first call treats the gold toggle as checked.
	/// </summary>
	private bool istmp = false;
	
	/// <summary>
	/// Timer component on the take-off progress bar, created by Start or on demand by SelectItem.
	/// </summary>
	private MarketItemTimer currMarketTimer;
	
	/// <summary>
	/// Slot whose item is being taken off sale, kept for the server callback.
	/// </summary>
	private SlotHandler slWait;
	#region cvent
	/// <summary>
	/// Static, so its handlers outlive any one instance and must be removed with
	/// RemoveSelectionChanged. It is raised with a null sender and null args after a take-off
	/// completes.
	/// </summary>
	private static System.EventHandler EEndTake;
	
	internal static void AddSelectionChanged(System.EventHandler value)
	{
		EEndTake += value;
	}
	
	internal static void RemoveSelectionChanged(System.EventHandler value)
	{
		EEndTake -= value;
	}
	#endregion
	
	#region Private Event Heandler
	/// <summary>
	/// MarketItemTimer sends this through SendMessage when the unlock phase ends. It disables
	/// m_Button and sets the same description SelectItem uses for a listed item whose unblockTime
	/// is 0.
	/// </summary>
	private void OnEndUnlockTime()
	{
		m_Button.IsEnable = false;
		m_TakeOffSelDesc.text = Locale.GetText(1667);
	}
	
	void Start()
	{
		// OnEnable runs before Start, so SelectItem may already have created the timer.
		if(currMarketTimer==null)
			currMarketTimer = m_TakeOffSellProgress.gameObject.AddComponent<MarketItemTimer>();
	}
	
	void OnPutForSaleItem()
	{
		if(SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null){
			SelectItem(SlotHandler.selectedSlot.GetItem());
		}
	}
	
	private void ShowEmpty(bool show)
	{
		// Passing true shows only the empty placeholder and hides the frames, the average label
		// and the inventory.
		TransformTools.SetActiveRecursively(m_FrameSell.gameObject, !show);
		TransformTools.SetActiveRecursively(m_FrameSelectedItem.gameObject, !show);
		TransformTools.SetActiveRecursively(m_ItemDesc.gameObject, !show);
		TransformTools.SetActiveRecursively(m_EmptySell.gameObject, show);
		TransformTools.SetActiveRecursively(m_ItemSellAverage.gameObject, !show);
		TransformTools.SetActiveRecursively(Inventory.gameObject, !show);
	}
	
	void OnEnable()
	{
		ShowStart();
	}
	
	private void ShowStart()
	{
		TransformTools.SetActiveRecursively(Inventory.gameObject, true);
		// Searches the hero inventory slots in child order. The first slot holding an item is
		// selected and the rest are ignored.
		SlotHandler[] Words = HeroInv.transform.GetComponentsInChildren<SlotHandler>();
		bool showempty = true;
		if (Words != null && Words.Length > 0)
		{
			for (int i = 0; i < Words.Length; i++)
			{
				if (Words[i].GetItem() != null && Words[i].GetItem().item != null)
				{
					SlotHandler.DeselectAll();
					SelectItem(Words[i].GetItem());
					bool ischeck = m_CurrencyTogglesGold.isChecked;
					if(m_CurrencyTogglesGold.isChecked==false && m_CurrencyTogglesShroo.isChecked==false)
					{
						ischeck= m_CurrencyTogglesGold.startsChecked;
					}
					// Gold is chosen only if the item may be sold for it and gold is checked, or,
					// with neither toggle checked, gold starts checked. This overwrites the
					// average text that SelectItem set.
					Ecurrency e = Words[i].GetItem().item.market_can_be_sold_for_money1 && ischeck ? Ecurrency.gold : Ecurrency.shroo;				
					SetSellDescAvgMoney(Words[i].GetItem(), e);
					showempty = false;
					break;
				}
			}
		}
		if (showempty){
			ShowEmpty(true);
		}
	}
	
	private void OnClickTakeOffSale()
	{
		// The WAIT lock is removed only in OnTakeOffDone. It is taken only when a packet is
		// queued.
		if(SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null && SlotHandler.selectedSlot.GetItem().item!=null)
		{
			World.AddLock("WAIT");
			slWait = SlotHandler.selectedSlot;
			ServerHandler.QueuePacket(new MarketTakeOffPacket(SlotHandler.selectedSlot.GetItem().item.id), new System.EventHandler(OnTakeOffDone));
		}
	}

	private void OnTakeOffDone(object sender, System.EventArgs e)
	{
		// Skipped if the component was destroyed or the slot lost its item, but the lock is still
		// released below.
		if (this != null && slWait != null && slWait.GetItem() != null && slWait.GetItem().item != null)
		{
			MarketHandler.m_NeedUpdateItems=true;
			List<Item> temp = World.GetCharacter().GetInventory().GetAllItems(ItemContainer.bag);
			for (int i = 0; i < temp.Count; i++)
			{
				// Replaces the slot's item object with the inventory copy that has the same id.
				if (temp[i].id == slWait.GetItem().item.id)
				{
					slWait.GetItem().item = temp[i];
				}
			}
			
			slWait.GetItem().item.ResetSlotBlock(slWait);
			SelectItem(slWait.GetItem());
			
			if(EEndTake!=null) EEndTake(null,null);
		}
		
		slWait=null;
		World.RemoveLock("WAIT");
	}
	
	#endregion
	#region My Func
	
	private void SelectItem(ItemHandler it)
	{
		// No item: this shows the placeholder and hides the frames, but unlike ShowEmpty it leaves
		// the inventory visible.
		if (it != null && it.item != null)
		{
			ShowEmpty(false);
		}
		else
		{
			TransformTools.SetActiveRecursively(m_EmptySell.gameObject, true);
			TransformTools.SetActiveRecursively(m_FrameSell.gameObject, false);
			TransformTools.SetActiveRecursively(m_FrameSelectedItem.gameObject, false);
			TransformTools.SetActiveRecursively(m_ItemSellAverage.gameObject, false);
			return;
		}
		// Вариант 1, вещь уже на продаже
		if(it.item.isBlocked)
		{
			TransformTools.SetActiveRecursively(m_FrameSell.gameObject, true);
			TransformTools.SetActiveRecursively(m_FrameSelectedItem.gameObject, false);
			m_FrameSell.SendMessage("SelectItem", it);
			
			// Removes any leftover timer on the bar first, so only one MarketItemTimer drives it.
			if(currMarketTimer==null)
			{
				MarketItemTimer aMarketTimer = m_TakeOffSellProgress.gameObject.GetComponent<MarketItemTimer>();
				if(aMarketTimer != null)
				{
					UnityEngine.Object.DestroyImmediate(aMarketTimer);
				}
				currMarketTimer = m_TakeOffSellProgress.gameObject.AddComponent<MarketItemTimer>();
			}
			
			if(currMarketTimer != null)
			{
				currMarketTimer.Init(it.item, MarketItemTimer.EMarketItemTimerType.progress,this,it.GetParentSlot());
			}
			
			string cost = CostFormatter.CorrectCoastAbnormal(it.item.prices);
			m_LabelEstablishedCost.text = Locale.GetText(1666)+" "+cost;
			// A positive unblockTime means the unlock phase is still running, and only then is the
			// take-off button enabled.
			if(it.item.unblockTime>0)
			{
				m_TakeOffSell.IsEnable = true;
				m_TakeOffSelDesc.text = Locale.GetText(1665);
			}
			else
			{
				m_TakeOffSell.IsEnable = false;
				m_TakeOffSelDesc.text = Locale.GetText(1667);
			}
			SlotHandler s = it.GetParentSlot();
			if(s!=null) s.SendMessage("OnClick",true);
		}
		// Вариант 2, вещь еще не на продаже, необходимо выбрать цену и валюту, на которой идет продажа
		else
		{
			// An item that cannot be sold for gold forces the other toggle on and disables gold.
			// The next block does the reverse for the second currency.
			if(!it.item.market_can_be_sold_for_money1)
			{
				if(isStatrt)
				{
					m_CurrencyTogglesGold.isChecked = m_CurrencyTogglesGold.startsChecked = false;
					m_CurrencyTogglesShroo.isChecked = m_CurrencyTogglesShroo.startsChecked = true;
				}
				else
				{
					m_CurrencyTogglesGold.SetChecked(false);
					m_CurrencyTogglesShroo.SetChecked(true);
				}
				m_CurrencyTogglesGold.IsEnable = false;
			}
			else
			{
				m_CurrencyTogglesGold.IsEnable = true;
			}
			
			if(!it.item.market_can_be_sold_for_money2)
			{
				if(isStatrt)
				{
					m_CurrencyTogglesShroo.isChecked = m_CurrencyTogglesShroo.startsChecked = false;
					m_CurrencyTogglesGold.isChecked = m_CurrencyTogglesGold.startsChecked = true;
				}
				else
				{
					m_CurrencyTogglesShroo.SetChecked(false);
					m_CurrencyTogglesGold.SetChecked(true);
				}
				m_CurrencyTogglesShroo.enabled = false;
			}
			else
			{
				m_CurrencyTogglesShroo.enabled = true;
			}
			isStatrt = false;
			TransformTools.SetActiveRecursively(m_FrameSell.gameObject, false);
			TransformTools.SetActiveRecursively(m_FrameSelectedItem.gameObject, true);
			m_FrameSelectedItem.SendMessage("SelectItem",it);
			SlotHandler s = it.GetParentSlot();
			if(s!=null) s.SendMessage("OnClick",true);
			
			SetSellAvgText (it);
			SetSellDescAvgMoney(it);
		}
	}
	
	private void SetSellAvgText(ItemHandler it)
	{
		if(it!=null && it.item!=null)
		{
			// ischeck is true on the first call whatever the toggle shows, and follows the toggle
			// afterwards. With both toggles off, the gold toggle's startsChecked decides.
			bool ischeck = m_CurrencyTogglesGold.isChecked | (!istmp);
			if(m_CurrencyTogglesGold.isChecked==false && m_CurrencyTogglesShroo.isChecked==false)
			{
				ischeck= m_CurrencyTogglesGold.startsChecked;
			}
			string text = ischeck && it.item.market_can_be_sold_for_money1 ? "[E0AB1B]"+ it.item.market_min_sell_price_money1 +"[-] [i:i_gold]" : "[dc66c2]"+it.item.market_min_sell_price_money2+"[-] [i:i_shroo]";
			istmp = true;
			m_AvNameToggles.text =  Locale.GetText(1837) + "," + (Locale.GetText(1925).Replace("&value",text));
			
		}
	}
	
	/// <summary>
	/// Shows the average price for the checked currency only: index 0 for gold, index 1 otherwise,
	/// with the unused slot zeroed. Example: averages {120, 5} with gold checked are formatted as
	/// {120, 0, 0}.
	/// </summary>
	private void SetSellDescAvgMoney(ItemHandler it)
	{
		int[] m = new int[3];
		m[1] = it.item.marketAvgPrices[1];
		bool ischeck = m_CurrencyTogglesGold.isChecked;
		if(m_CurrencyTogglesGold.isChecked==false && m_CurrencyTogglesShroo.isChecked==false)
		{
			ischeck= m_CurrencyTogglesGold.startsChecked;
		}
		if(ischeck)
		{
			m[0] = it.item.marketAvgPrices[0];
			m[1] = 0;
		}
		else
		{
			m[1] = it.item.marketAvgPrices[1];
			m[0] = 0;
		}
		
		m_ItemSellAverage.text = Locale.GetText(1863).Replace("&item_name", " \n [feb7b5]\""+ it.item.BuildTitle() + "\"[-]") +" \n " + CostFormatter.CorrectCoastAbnormal(m);
	}
	
	/// <summary>
	/// Builds the same text, but takes the currency as a parameter instead of reading the toggles.
	/// Returns at once on a null handler.
	/// </summary>
	private void SetSellDescAvgMoney(ItemHandler it, Ecurrency curr)
	{
		if(it==null) return;
		
		int[] m = new int[3];
		if(curr==Ecurrency.gold || curr==Ecurrency.gold)
		{
			m[0] = it.item.marketAvgPrices[0];
			m[1] = 0;
		}
		else
		{
			m[1] = it.item.marketAvgPrices[1];
			m[0] = 0;
		}
		m_ItemSellAverage.text = Locale.GetText(1863).Replace("&item_name", " \n [feb7b5]\""+ it.item.BuildTitle() + "\"[-]") +" \n " + CostFormatter.CorrectCoastAbnormal(m);
	}
	
	/// <summary>
	/// Both checkbox handlers refresh the same two price texts for the selected slot's item.
	/// </summary>
	private void ClickCheckBoxMoneyGold(object o)
	{		
		if(SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null && SlotHandler.selectedSlot.GetItem().item!=null)
		{
			SetSellDescAvgMoney(SlotHandler.selectedSlot.GetItem());
			SetSellAvgText(SlotHandler.selectedSlot.GetItem());
		}
	}
	
	private void ClickCheckBoxMoneyShroo(object o)
	{
		if(SlotHandler.selectedSlot!=null && SlotHandler.selectedSlot.GetItem()!=null && SlotHandler.selectedSlot.GetItem().item!=null)
		{
			SetSellDescAvgMoney(SlotHandler.selectedSlot.GetItem());
			SetSellAvgText(SlotHandler.selectedSlot.GetItem());
		}
	}
	
	#endregion
}
