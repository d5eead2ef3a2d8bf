/*
 * Forwards inventory events from static entry points to the one open screen held in Instance,
 * whose virtual hooks subclasses override. InitHeroItems builds m_HeroItems from the character's
 * bag, splits it into an equipment group and a boost group for the two HeroTabs, and on a full
 * reset refills the hero slots. A use or buy request stores its item in the static PendingItem and
 * queues a packet. OnUseOrBuyItemResult then applies the reply to the bag, shows a confirm dialog
 * or refunds money, and clears PendingItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseScreenInventoryHandler : BaseScreenHandler {
	
	/// <summary>
	/// Set to true by UseOrBuyItem when a use or buy request starts.
	/// </summary>
	protected bool IsItemActionPending;
	/// <summary>
	/// Static so that the static result callback can read it. Only one request is tracked, so a new
	/// request overwrites it. The callback clears it on every path except the confirm dialog path.
	/// </summary>
	protected static StoredItem PendingItem;
	protected WrapAnimationHero HeroAnimation;

	/// <summary>
	/// Index 0 receives the equipment group and index 1 the boost group, so at least two entries
	/// are needed.
	/// </summary>
	public Transform[] HeroTabs;
	
	/// <summary>
	/// Wraps each item with its current holder (PrimaryHolders) and start holder
	/// (SecondaryHolders).
	/// </summary>
	public List<ValueItem> m_HeroItems = new List<ValueItem>();
	
	[SerializeField]
	public RootInventoryHandler RootHeroInventory;
	/// <summary>
	/// The screen the static Notify methods call into. Most of them do nothing while it is null.
	/// </summary>
	protected static BaseScreenInventoryHandler Instance = null;

	internal static void NotifyProcessChangesItems(EventHandler ev) {
		if (Instance != null) {
			Instance.ProcessChangesItems(ev);
		}
	}

	internal static void NotifySlotSelected(ItemHandler itm_hndl) {
		if (Instance != null) {
			Instance.SlotSelected(itm_hndl);
		}
	}

	internal static void NotifyUseOrBuyItem(ItemHandler item_handler) {
		if (Instance != null) {
			Instance.UseOrBuyItem(item_handler);
		}
	}

	internal static void NotifyAddHero(ItemHandler itm) {
		if (Instance != null) {
			Instance.AddHero(itm);
		}
	}

	/// <summary>
	/// Uses an item dropped on the hero, or buys and uses it when it comes from the merchant, through
	/// the open screen.
	/// </summary>
	internal static void SendUseItemRequest(ItemHandler item_handler) {
		NotifyUseOrBuyItem(item_handler);
	}

	/// <summary>
	/// After two items were swapped between the bag and the hero, each one is recorded on the open
	/// screen with its new holders.
	/// </summary>
	internal static void SendEquipParamsRequest(ItemHandler item_handler) {
		NotifyAddHero(item_handler);
	}

	/// <summary>
	/// Buys and uses, in one request, an item that is not the player's yet (no id), such as a boost
	/// dropped on a boost place that is taken; the reply is handled as for any use.
	/// </summary>
	internal static void SendSetCurrPowerRequest(Item itm) {
		// The packet takes a list, so the single item is wrapped in one. The buyanduse state lets
		// a 12003 reply refund the price of an item without an id.
		List<Item> items = new List<Item>();
		items.Add(itm);
		PendingItem = new StoredItem();
		PendingItem.m_Item = itm;
		PendingItem.m_ItemState = EItemState.buyanduse;
		ServerHandler.QueuePacket(new BuyAndUseItemPacket(items), new EventHandler(OnUseOrBuyItemResult));
	}

	/// <summary>
	/// Calls through Instance without a null check, so a screen must be open.
	/// </summary>
	internal static void NotifyReturnItem(Item itm) {
		Instance.DoReturnItem(itm);
	}

	internal static void NotifyOverchangingMoney(Item itm) {
		Instance.OverchangingMoneyForItem(itm);
	}

	/// <summary>
	/// The default hooks do nothing, and IsExistChanges reports no changes.
	/// </summary>
	internal virtual void ProcessChangesItems(EventHandler ev) {
	}

	internal virtual void DoReturnItem(Item itm) {
	}

	internal virtual void OverchangingMoneyForItem(Item itm) {
	}

	internal virtual void InitItems(object sender, EventArgs e) {
	}

	internal virtual void CalculateSumm(bool item_from_merch, int[] item_price) {
	}

	internal virtual void OnResultConfirmBoost(object sender, EventArgs e) {
	}

	internal virtual void OnSetUserItems(object sender, EventArgs e) {
	}

	internal virtual void SlotSelected(ItemHandler item_handler) {
	}

	internal virtual void AddHero(ItemHandler item_handler) {
	}

	internal virtual bool IsExistChanges() {
		return false;
	}

	internal virtual void UpdateSum() {
	}

	internal virtual void GotoWithCheckTransaction(ScreenSaveData sd) {
	}

	protected void GotoWithCheckTransactionEx(ScreenSaveData sd) {
		GotoWithCheckTransaction(sd);
	}

	/// <summary>
	/// Registered as Inventory.Changed in the 12015 branch. It removes itself first so that it runs
	/// once, then rebuilds everything.
	/// </summary>
	protected void OnHeroItemsReset(object sender, EventArgs e) {
		Inventory.Changed = null;
		InitHeroItems(EstateClear.all);
	}

	/// <summary>
	/// Items without an id are not owned yet, so each one is passed to OverchangingMoneyForItem.
	/// </summary>
	private void ProcessOverchangedItems() {
		for (int i = 0; i < m_HeroItems.Count; i++) {
			if (m_HeroItems[i].m_item.HasNoId()) {
				NotifyOverchangingMoney(m_HeroItems[i].m_item);
			}
		}
	}

	internal static void RefreshHeroItemsOverchange() {
		if (Instance != null) {
			Instance.ProcessOverchangedItems();
			Instance.UpdateSum();
		}
	}

	protected void InitHeroItems(EstateClear st) {
		// Runs on the old list before it is cleared. With any value other than EstateClear.all,
		// new entries are appended to the existing ones.
		ProcessOverchangedItems();
		if (st == EstateClear.all) {
			m_HeroItems.Clear();
		}
		List<Item> bagItems = World.GetCharacter().GetItemBag().GetAllItems(ItemContainer.bag);
		List<ValueItem> equipItems = new List<ValueItem>();
		List<ValueItem> boostItems = new List<ValueItem>();
		foreach (Item item in bagItems) {
			ValueItem value = new ValueItem();
			value.m_item = item;
			value.m_CurrentHolder = item.PrimaryHolders();
			value.m_StartHolder = item.SecondaryHolders();
			InventoryCategory category = Item.GetCategory(item);
			// Hidden items reach the equipment group only when their place holder is ingredient or
			// essence.
			if (category == InventoryCategory.hidden) {
				if (item.placeHolder == EPlaceHolder.ingredient) {
					equipItems.Add(value);
				}
				if (item.placeHolder == EPlaceHolder.essence) {
					equipItems.Add(value);
				}
			}
			// The discounts place holder puts an item in the boost group whatever its category.
			// Categories not listed in the switch are left out.
			if (item.placeHolder == EPlaceHolder.discounts) {
				boostItems.Add(value);
			} else {
				switch (category) {
				case InventoryCategory.boost:
					boostItems.Add(value);
					break;
				case InventoryCategory.outfit:
					equipItems.Add(value);
					break;
				case InventoryCategory.potions:
					boostItems.Add(value);
					break;
				case InventoryCategory.special:
					equipItems.Add(value);
					break;
				case InventoryCategory.weapon:
					equipItems.Add(value);
					break;
				}
			}
		}
		bagItems.Clear();
		m_HeroItems.AddRange(equipItems);
		// m_HeroItems ends up ordered with all equipment first, then all boosts.
		Inventory.InitHeroItems(HeroTabs[0], equipItems);
		m_HeroItems.AddRange(boostItems);
		Inventory.InitHeroItems(HeroTabs[1], boostItems);
		// Slots are rebuilt only on a full reset, and only while the character has no active
		// timer.
		if (st == EstateClear.all && !World.GetCharacter().HasActiveTimer()) {
			InitHeroSlots();
		}
	}

	/// <summary>
	/// Each non-null item the character holds is added to m_HeroItems even when no slot exists for
	/// its place holder. With no RootHeroInventory, every item is skipped.
	/// </summary>
	protected void InitHeroSlots() {
		ClearHeroSlots();
		List<Item> heroItems = World.GetCharacter().GetBagItems();
		foreach (Item item in heroItems) {
			if (item == null || RootHeroInventory == null) {
				continue;
			}
			ValueItem value = new ValueItem();
			value.m_item = item;
			value.m_CurrentHolder = item.PrimaryHolders();
			value.m_StartHolder = item.SecondaryHolders();
			m_HeroItems.Add(value);
			SlotHandler slot = RootHeroInventory.GetSlot(item.placeHolder);
			if (slot == null) {
				continue;
			}
			Inventory.FillSlot(slot, value);
		}
		BoostPanelHandler.RefreshPanel();
	}

	private void ClearHeroSlots() {
		// Place holders 1 to 6 are cast from ints. Any without a slot are skipped.
		for (int i = 1; i < 7; i++) {
			SlotHandler slot = RootHeroInventory.GetSlot((EPlaceHolder)i);
			if (slot == null) {
				continue;
			}
			Inventory.ClearSlot(slot);
		}
	}

	private void UseOrBuyItem(ItemHandler it) {
		IsItemActionPending = true;
		// When the bag already holds an item with this key, pending inventory state is reset
		// first.
		if (World.GetCharacter().GetItemBag().HasItem(it.item.key)) {
			Inventory.ResetPending();
			ItemScreenContext context = new ItemScreenContext();
			context.Owner = TransferKind.invalid;
			context.Handler = it;
		}
		List<Item> items = new List<Item>();
		items.Add(it.item);
		PendingItem = new StoredItem();
		PendingItem.m_Item = it.item;
		// Items that start on the hero or in the bag are only used. Any other holder, such as the
		// merchant, means buy and use.
		bool isOwned = it.StartHolder == ItemHolders.hero || it.StartHolder == ItemHolders.bag;
		if (isOwned) {
			PendingItem.m_ItemState = EItemState.use;
			ServerHandler.QueuePacket(new UseItemsPacket(items), new EventHandler(OnUseOrBuyItemResult));
		} else {
			PendingItem.m_ItemState = EItemState.buyanduse;
			ServerHandler.QueuePacket(new BuyAndUseItemPacket(items), new EventHandler(OnUseOrBuyItemResult));
		}
	}

	private static void OnUseOrBuyItemResult(object sender, EventArgs e) {
		// A null sender is handled as success. A used non-potion is removed from the bag by
		// matching id, at most once, and the boost panel is updated.
		if (sender == null) {
			if (PendingItem != null && !PendingItem.m_Item.IsPotions()) {
				World.GetCharacter().GetItemBag().UseItem(PendingItem.m_Item);
				List<Item> bagItems = World.GetCharacter().GetItemBag().GetAllItems(ItemContainer.bag);
				for (int i = 0; i < bagItems.Count; i++) {
					if (bagItems[i] != null && PendingItem.m_Item != null && bagItems[i].id == PendingItem.m_Item.id) {
						World.GetCharacter().GetItemBag().DeleteItem(bagItems[i]);
						break;
					}
				}
				BoostPanelHandler.UpdatePanel();
			}
		} else if (sender is ServerResponse) {
			ServerResponse response = (ServerResponse)sender;
			if (response != null) {
				switch (response.error) {
				// The response carries an ItemRequest, which is filled from PendingItem and shown
				// as a dialog whose reply goes to OnResultConfirmBoost. The return keeps
				// PendingItem set for that dialog.
				case 12015:
					ItemRequest request = (ItemRequest)response.Payload;
					if (request != null && PendingItem != null) {
						if (Instance != null) {
							request.Callback = new EventHandler(Instance.OnResultConfirmBoost);
						}
						request.item = PendingItem.m_Item;
						request.State = PendingItem.m_ItemState;
						request.IsSelected = true;
						if (Instance != null) {
							World.GetCharacter().AddItemsChanged(new EventHandler(Instance.OnSetUserItems));
							Inventory.Changed = new EventHandler(Instance.OnHeroItemsReset);
						}
						Inventory.ShowTitledDialog(request);
						return;
					}
					break;
				// The price is added back only for items without an id, which were being bought.
				case 12003:
					Inventory.ResetPending();
					if (PendingItem != null && PendingItem.m_Item != null && PendingItem.m_Item.HasNoId()) {
						World.GetCharacter().ChangeMoney(PendingItem.m_Item.prices, AmountOperation.Add2);
					}
					break;
				}
			}
		}
		// Reached on success, on 12003, on any other error code, and when 12015 carries no
		// request.
		PendingItem = null;
	}
}
