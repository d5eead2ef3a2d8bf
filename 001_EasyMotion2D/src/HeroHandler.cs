/*
 * Runs the hero screen, where the player moves items between the bag and the hero's equipment
 * slots and uses potions and boosts. Moves are not sent at once: PopHero and AddHero/AddHeroLevel
 * record each move in m_HeroItems, and applied potions go into m_AppliedMagicPotions.
 * IsExistChanges compares each item's start and current holder to find unsaved work. Before
 * leaving the screen, using a boost or opening the tower, SaveData or SendHeroItems sends those
 * changes, and a chained callback then queues CurrentItemsPacket and continues. Server replies end
 * in InitItems, which rebuilds the bag slots and hero items, clears the applied potions and
 * releases the item lock. Start subscribes to static and character events, and OnDestroy removes
 * those subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class HeroHandler: BaseScreenInventoryHandler
{
	/// <summary>
	/// Item shown in the description panel that the equip button will act on. ShowItemDescription
	/// sets it only for items not on the hero, and OnEquipClick clears it after use.
	/// </summary>
	ItemHandler focusedItem;

	public Transform[] Boosts;

	/// <summary>
	/// Boost waiting to be used while pending changes are saved first. While it holds an item,
	/// IsPossibleChangeScreen refuses to leave the screen; OnSaveUserItemsForBuy clears it.
	/// </summary>
	private ItemUseState m_levelUpItem;
	
	[SerializeField] private UILabel m_HeroName;
	
	[SerializeField] private Transform m_PanelSkils;
	
	[SerializeField] private UIProgressBarColored m_Expprogress;
	[SerializeField] private UILabel m_Level;
	
	/// <summary>
	/// Panels for the three hero tabs, indexed 0 to 2 by OnHeroTabClick; index 2 is shown together
	/// with m_PanelSkils.
	/// </summary>
	[SerializeField] Transform[] HeroPanelTabs;
	
	[SerializeField] private UILabel m_BtnEquipLbl;
	
    [SerializeField] private GUISkillHandler m_SkillHandler;
	
	[SerializeField] private SkillsUpdateHandler m_SkillsUpdateHandler;
	
	[SerializeField] public UILabel labelEmpty;
	[SerializeField] public UILabel labelItemName;
	[SerializeField] public UILabel labelItemSkills;
	[SerializeField] public UILabel labelItemDesc;
	[SerializeField] public UILabel labelItemCost;
	
	[SerializeField]
	UITabButton[] BottomTabs;
	
	[SerializeField] UITabButton[] UpperTabs;
	
	[SerializeField] private InventoryHandler m_BagHandler;
	[SerializeField] private InventoryHandler m_MagicHandler;
	
	[SerializeField] private Transform m_HeroSlots;
	
	
	//magic effect
	public Dictionary<string, ValueItem> m_AppliedMagicPotions = new Dictionary<string, ValueItem>();

	/// <summary>
	/// Tab active when OnHeroTabClick last ran. When the activity timer expires, it decides whether
	/// the gift box or the hero slots are shown again.
	/// </summary>
	private int m_PrevHeroTabIdx = 0;
	
    [SerializeField]
    public GiftBoxHandler giftBoxHero;

	[SerializeField] private UITable m_Attack;
	[SerializeField] private UITable m_Defence;
	[SerializeField] private UITable m_Agility;
	[SerializeField] private UITable m_Luck;
	[SerializeField] private UITable m_Health;

	/// <summary>
	/// Set while the skills save dialog from IsPossibleChangeScreen is open, so repeated
	/// screen-change requests are refused until OnDlgSave or OnSetScreenBtnClick clears it.
	/// </summary>
	bool m_WaitingForCallback = false;

	/// <summary>
	/// Screen to open once the save started by IsPossibleChangeScreen has finished;
	/// F_OnMenu_DownBtnOk resets it to EScreenID.invalid.
	/// </summary>
	private EScreenID m_Screen;

	/// <summary>
	/// Discount potion kept across the SaveData round trip, so OnSaveForMagicDiscount can still use
	/// it after the save.
	/// </summary>
	private Item m_MagicDiscountItem;

	private WrapAnimationHero _WrapAnimationHero;
	
	void Awake () 
	{
		// Registers this screen as the shared inventory handler instance. Any slot change then
		// calls OnHintProcDismiss, which resets the description panel and disables the equip
		// button.
		BaseScreenInventoryHandler.Instance = this;
		SlotHandler.AddSlotsChanged(OnHintProcDismiss);
	}
	
	internal override void SlotSelected (ItemHandler item_handler)
	{
		// The equip button is enabled only for unblocked items that are not already on the hero.
		EnableBtnUserItem(item_handler.CurrHolder != ItemHolders.hero && !item_handler.item.isBlocked);
	}
	
	void OnHintProcDismiss(object sender, System.EventArgs e)
	{
		HideEmptyLbl(false);
		EnableBtnUserItem(false);
	}
	
	void EnableBtnUserItem(bool enable)
	{
		m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = enable;
	}
	
	internal bool IsPossibleChangeScreen(EScreenID screen)
	{
		// Checks run in order, and any one of them can keep the player on this screen. An open
		// dialog or a shown skills save prompt comes first, then a boost still being applied, then
		// unsaved item changes. For unsaved changes, the target screen is stored in m_Screen and
		// opened later by F_OnMenu_DownBtnOk, after the save and refresh.
		if(m_WaitingForCallback)
		{
			return false;	
		}
		if(m_SkillsUpdateHandler.ShowSaveMessage(OnDlgSave, OnSetScreenBtnClick))
		{
			m_WaitingForCallback = true;
			return false;
		}
		if(m_levelUpItem != null && m_levelUpItem.Item != null)
			return false;
		if(IsExistChanges())
		{
			m_Screen = screen;
			SaveData(OnMenu_UpBtnOk);
			return false;
		}
		else
		{
			// With nothing to save, a pending server refresh flag is used here and cleared, so the
			// item list is requested once.
			if(BaseScreenHandler.UpdateItemsFromServer)
			{
				BaseScreenHandler.UpdateItemsFromServer = false;
				Packet qw = new CurrentItemsPacket();
				ServerHandler.QueuePacket(qw);
			}
		}
		return true;
	}
	
	void OnItemDblclick(SlotInventoryPair args)
	{	        
		// Any missing link from slot to handler to item makes the double click do nothing, as does
		// a double click outside the hero screen.
		if(args == null || args.Slots == null || args.Slots.GetItem() == null || args.Slots.GetItem().item == null)
			return;
		Item item = args.Slots.GetItem().item;
		if (World.GetCurrentScreen() != EScreenID.hero)
			return;
		switch(args.Inventory.mItemHolder)
		{
		// From the bag, blocked items, essences, ingredients, and any item while the hero's
		// activity timer runs are left in place. Otherwise the item goes to the first equipment
		// inventory that accepts its place holder; each check below ends the search for that
		// inventory.
		case ItemHolders.bag:
			if(item.isBlocked)
				break;
			if(item.placeHolder == EPlaceHolder.essence || item.placeHolder == EPlaceHolder.ingredient)
			{
				break;
			}
			if(World.GetCharacter().HasActiveTimer())
				break;
			
			InventorySlotPair data = new InventorySlotPair();
			foreach(InventoryHandler ih in RootHeroInventory.InventoryHandlerList)
			{
				if(ih.ReciveEquipTypes.Contains(item.placeHolder))
				{
					EEquipState eq_state = item.GetEquipState();
					if(eq_state == EEquipState.req_level)
					{
						DialogManager.ShowDialogWindowNGUI(16);
						break;
					}
					// Only the keys p_008 and p_009 are refused when already present in
					// m_AppliedMagicPotions; other keys rely on the used-item checks below.
					if((item.key == "p_008" || item.key == "p_009") && m_AppliedMagicPotions.ContainsKey(item.key))
					{
						Inventory.ShowErrorDlgUse();
						break;
					}
					if(World.GetCharacter().GetItemBag().TestItemIsAlreadyUsed(item.key))
					{
						Inventory.ShowErrorDlgUse();
						break;
					}
					if(item.placeHolder == EPlaceHolder.boost)
					{
						if(World.GetCharacter().GetItemBag().TestBoostIsAlreadyUsed(item.key))
						{
							Inventory.ShowErrorDlgUse();
							break;
						}
					}
					// Potions are refused while the hero's potion places are full; the null
					// check comes after the earlier GetCharacter calls have already run.
					if(item.IsPotions() && World.GetCharacter() != null && World.GetCharacter().GetPlayerClan() == World.GetCharacter().GetRoomClan())
					{
						Inventory.ShowErrorDlgDiscountBuy();
						break;
					}
					// The item is taken off through PopHero, and its position, parent and icon
					// scale are saved so CheckDropTarget can place or return it. Only when that
					// drop succeeds does the character's equip container get the item.
					if(eq_state == EEquipState.possible)
					{
						PopHero(args.Slots.GetItem());						
						data.Inventory = ih;
						data.Slots = ih.transform.GetComponentInChildren<SlotHandler>();
						args.Slots.GetItem().OriginalLocalPosition = args.Slots.GetItem().transform.localPosition;
						args.Slots.GetItem().mOldParent = args.Slots.GetItem().transform.parent;
						args.Slots.GetItem().SetScaleOverride(args.Slots.GetItem().transform.GetComponentInChildren<UITexture>().transform.localScale);
						if(args.Slots.GetItem().CheckDropTarget( data ))                               
						{
							// The equip slot index is the place holder's enum value minus one, so
							// a value of 1 maps to slot 0.
							World.GetCharacter().MoveItemToHolder(item, ItemContainer.equip, (int)item.placeHolder-1);							
						}
						SlotHandler.DeselectAll();
						EnableBtnUserItem(false);
					}
					break;
				}
			}
			break;
			
		// From the hero, the item goes back to the bag. FindFreeSlot returns -1 when the bag is
		// full.
		case ItemHolders.hero:
			InventorySlotPair dc = new InventorySlotPair();
			if(m_BagHandler.ReciveEquipTypes.Contains(item.placeHolder))
			{
				int bagSlotCount = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
				int idx = World.GetCharacter().GetItemBag().FindFreeSlot(bagSlotCount, item);
				SlotHandler sh = null;
				// When the bag is full, the first bag item with the same place holder that the
				// hero can equip is used as a swap target in sh. If no such item exists, dialog 48
				// is shown; its tower button goes through BttnHandler.
				if (idx == -1)
				{
					bool disable = false;
					m_BagHandler.TabButtonOn();
					SlotHandler[] sfoplotsbag = m_BagHandler.transform.GetComponentsInChildren<SlotHandler>();
					bool req_level = false;
					for (int i = 0; i < sfoplotsbag.Length; i++)
					{
						if(sfoplotsbag[i].GetItem() != null && sfoplotsbag[i].GetItem().item != null && sfoplotsbag[i].GetItem().item.placeHolder == item.placeHolder)
						{
							EEquipState eq_state = sfoplotsbag[i].GetItem().item.GetEquipState();
							if(eq_state == EEquipState.req_level)
							{
								req_level = true;
							}
							else
							{
								disable = true;
								req_level = false;
								sh = sfoplotsbag[i];
								break;
							}
						}
					}
					if (!disable)
					{
						DialogManager.ShowDialogWindowNGUI(48, BttnHandler);
						break;
					}	
					if(req_level)
					{
						req_level = false;
						DialogManager.ShowDialogWindowNGUI(16);
						break;
					}
				}
				
				m_BagHandler.TabButtonOn();
				
				PopHero(args.Slots.GetItem());
				
				dc.Inventory = m_BagHandler;
				dc.Slots = sh;
				args.Slots.GetItem().OriginalLocalPosition = args.Slots.GetItem().transform.localPosition;
				args.Slots.GetItem().mOldParent = args.Slots.GetItem().transform.parent;
				args.Slots.GetItem().SetScaleOverride(args.Slots.GetItem().transform.GetComponentInChildren<UITexture>().transform.localScale);
				
				// The character's bag is changed here only when a free slot was found. With a swap
				// target, idx is still -1, so the move is left to CheckDropTarget.
				if(args.Slots.GetItem().CheckDropTarget(dc) && idx != -1)
				{
					World.GetCharacter().MoveItemToHolder(item, ItemContainer.bag, idx);
					UpdateHero();
				}
				SlotHandler.DeselectAll();
				EnableBtnUserItem(false);
			}
			break;
		}
	}
	
	internal override void OnSetUserItems (object sender, System.EventArgs e)
	{		
		// The listener is removed before anything else, so each AddSetUserItemsListener
		// registration results in a single refresh.
		World.GetCharacter().RemoveSetUserItemsListener(OnSetUserItems);
		// Unity's overloaded == makes a destroyed component compare equal to null, so replies that
		// arrive after the screen closed are ignored. The same check guards the other server
		// callbacks below.
		if(this == null)
			return;
		m_SkillHandler.RefreshSkills();
		InitItems();
	}
	
	bool BttnHandler(object sender, EButton bt)
	{
		// Only the tower button of dialog 48 leads anywhere, and it goes through the
		// unsaved-changes check first.
		if(bt==EButton.Tower)
		{
			GotoWithCheckTransactionEx (new ScreenSaveData (EScreenID.tower));
		}
		return true;
	}
    
	internal override void GotoWithCheckTransaction(ScreenSaveData sd)
	{
        // With unsaved changes, only m_HeroItems is sent. The callback chain then refreshes items
        // and always opens the tower screen, whatever sd holds.
        if (IsExistChanges())
        {
			Inventory.CorrectAllItemsIDs(m_HeroItems);
			List<ValueItem> m_AllItems = new List<ValueItem>();
			m_AllItems.AddRange(m_HeroItems);
			
			Inventory.SendHeroItems(m_AllItems, OnSaveUserItemsForGoto);
        }
        else
		{
			// With no changes, the requested screen opens with its saved state; a null sd falls
			// back to the tower screen.
			if(sd != null)
				World.ShowScreenWithTag(sd.ScreenID, new ScreenSaveData(), sd.State);
			else
				World.ShowScreenWithData(EScreenID.tower, new ScreenSaveData());
		}
	}
	
	void OnSaveUserItemsForGoto(object sender, System.EventArgs e)
	{
		ServerHandler.QueuePacket(new CurrentItemsPacket(), OnQueryItemsGoto);
	}
	
	void OnQueryItemsGoto(object sender, System.EventArgs e)
	{
		World.ShowScreenWithData(EScreenID.tower, new ScreenSaveData());
	}
	
	void OnHeroItemsChanged (object sender, System.EventArgs e)
	{
		if (this != null && m_SkillHandler != null)
		{
			m_SkillHandler.RefreshSkills();
		}
	}

    private void ReturnBoostHero(ItemUseState st)
    {
        // Puts a boost back into the first free bag slot and rebuilds the hero items. If the bag
        // is full, nothing changes.
        int idFrom = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
        int idTo = World.GetCharacter().GetItemBag().FindFreeSlot(idFrom, st.Item);
        if (idTo != -1)
        {
			World.GetCharacter().GetItemBag().PutItem(st.Item, ItemContainer.bag, idTo);
			InitHeroItems(EstateClear.all);
        }
    }

	void UpdateLevelOfHero(int lvl)
	{
		// The lvl argument is not read; the label is filled from the character's current level.
		m_Level.text = World.GetCharacter().GetLevel().ToString();
	}

	protected override void Start()
	{		
		// The call order matters here. The animation wrapper must exist before the activity-timer
		// branch uses it. The activity panel hides the gift box and hero slots until
		// HeroInActivityPaneHandler_m_ClickExit restores them.
		base.Start();
		
		MarketBuyHandler.m_UpdateEvnts += OnUpdateMarketEvent;
		BoostPanelHandler.m_UpdateBoost += DiscountSmallPanelHandler_m_UpdateBoost;

		World.GetCharacter().AddLevelChanged(UpdateLevelOfHero);
		World.GetUiRoot().BroadcastMessage("HeroScreen", SendMessageOptions.DontRequireReceiver);

		World.GetCharacter().AddItemHolderEvent(OnHeroItemsChanged, InventoryChange.ContainsEquipChanged);

		_WrapAnimationHero = new WrapAnimationHero(World.GetCharacter(), new Rect(9.5f, 18.80832f, 25, 72.91666f), this.transform);
        GiftBoxHandler.m_Event += OnGiftBoxClick;
        if (giftBoxHero != null)
        {
            giftBoxHero.SetPlayer(World.GetCharacter());
        }

		if(World.GetCharacter().HasActiveTimer())
		{
			GameObject o = World.LoadGuiObject("GUIHeroInActivityPanel", PanelNames.GetAnyPath(), false);
			o.transform.parent = this.transform;
			o.transform.localScale = Vector3.one;
			HeroActivityPaneHandler.TimerExpired += HeroInActivityPaneHandler_m_ClickExit;
			_WrapAnimationHero.CreateAnimation();

			TransformTools.SetActiveRecursively(giftBoxHero.gameObject, false);
			TransformTools.SetActiveRecursively(m_HeroSlots.gameObject, false);
			EnableBtnUserItem(false);
		}
		else
		{
			_WrapAnimationHero.ReloadAnimation();
		}

		m_HeroName.text = World.GetCharacter().GetLocale();


		// Opening the first inventory tab and then the first hero tab sets up the initial panel
		// layout.
		OnHeroInvTabClick(0);
		OnHeroTabClick(0);
		m_Level.text = World.GetCharacter().GetLevel().ToString();
		m_Expprogress.SetMaxValue(World.GetCharacter().GetLevelExperienceSpan());
		m_Expprogress.SetValue(World.GetCharacter().GetExperienceInLevel());
		World.Instance.Character.AddExperienceChanged(OnExperienceChanged);
		m_Attack.repositionNow = true;
		m_Defence.repositionNow = true;
		m_Agility.repositionNow = true;
		m_Health.repositionNow = true;
		m_Luck.repositionNow = true;
       
	   // The transition overlay is hidden only once user properties are known. That happens after
	   // a fresh item query when one is needed, and at once otherwise.
	   if(CharacterInfo.IsNeedQueryUserProperties())
		   ServerHandler.QueuePacket(new CurrentItemsPacket(), OnQueryProperties);
		else
			OnQueryProperties(null, null);
    }

	void OnQueryProperties(object sender, System.EventArgs e)
	{		
		World.SetTransitionVisible(false);
	}

	void OnExperienceChanged(int e, int max_e)
	{
		UpdateExpProgress(World.Instance.Character.prevLevelExperience, e, max_e);
	}

	void UpdateExpProgress(int prevExp, int exp, int nextExp)
	{
		// The bar shows progress within the current level. For example, prevExp 100, exp 150 and
		// nextExp 300 give a maximum of 200 and a value of 50*200/200 = 50. A span of zero or less
		// leaves the bar unchanged.
		if(nextExp - prevExp > 0)
		{
			m_Expprogress.SetMaxValue(nextExp - prevExp);
			m_Expprogress.SetValue((exp - prevExp) * (nextExp - prevExp) / (nextExp - prevExp));
		}
	}

#region EVENTS

	void HeroInActivityPaneHandler_m_ClickExit (object sender, System.EventArgs e)
	{
		// Fired once when the activity timer expires. The handler unsubscribes itself, resets the
		// hero animation and re-enables the skill buttons.
		HeroActivityPaneHandler.TimerExpired -= HeroInActivityPaneHandler_m_ClickExit;
	

		_WrapAnimationHero.ResetAnimation();

		m_SkillsUpdateHandler.SendMessage("CheckEnableBtns");

		// Only the panel of the tab that was open when the timer ran is shown again; the others
		// are restored by OnHeroTabClick.
		if (m_PrevHeroTabIdx == 0)
		{
			TransformTools.SetActiveRecursively(giftBoxHero.gameObject, true);
		}
		if (m_PrevHeroTabIdx == 1)
		{
			TransformTools.SetActiveRecursively(m_HeroSlots.gameObject, true);
			EnableBtnUserItem(true);
		}
	}

	void UpdateItemsByQuest()
	{
		if(this == null)
			return;
		
		InitItems();
	}

	void OnServerSetUserItemsChanged(object sender, System.EventArgs e)
	{
		if(this == null)
			return;

		// A reply with error 12015 is passed, with its item request, to the confirmation flow: the
		// request is switched to use, gets OnResultConfirmBoost as callback and carries the
		// pending boost. Error 12003 shows the usage error. In every case except 12015, local
		// pending moves are dropped, and the item list is locked and requested again.
		if(sender is ServerResponse)
		{
			ServerResponse err = (ServerResponse)sender;
			if(err.error==12015)
			{
				ItemRequest ev = (ItemRequest)err.Payload;
				ev.State = EItemState.use;
				ev.Callback = OnResultConfirmBoost;
				if(m_levelUpItem!=null)
					ev.item = m_levelUpItem.Item;
				InventoryHandler.Initialize(ev, OnSetUserItems, OnHeroItemsReset);
				return;
			}
			if(err.error==12003)
			{
				Inventory.ShowErrorDlgUse();
			}
		}
		m_HeroItems.Clear();
		// This lock and spinner state stay in place until InitItems removes them after the reply.
		World.AddLock("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetPlayerState("LOCK_OnItemsFromServer", true);
		World.GetCharacter().AddSetUserItemsListener(OnSetUserItems);
		ServerHandler.QueuePacket(new CurrentItemsPacket(), OnItemsFromServer);
	}

	void OnItemsFromServer(object sender, System.EventArgs e)
	{
		if(this == null)
			return;

		InitItems();
	}

	/// <summary>
	/// The items were reloaded from the server, which now holds the magic potions sent with them.
	/// </summary>
	void TryOnClearAfterWearMarket()
	{
		m_AppliedMagicPotions.Clear();
	}

	void OnMenu_DownBtnOk(object sender, System.EventArgs e)
	{
		ServerHandler.QueuePacket(new CurrentItemsPacket());
		World.GoBackScreen();
	}

	void OnMenu_UpBtnOk(object sender, System.EventArgs e)
	{
		ServerHandler.QueuePacket(new CurrentItemsPacket(), F_OnMenu_DownBtnOk);
	}
	/// <summary>
	/// Continuation of a save started by IsPossibleChangeScreen: opens the stored screen, then
	/// clears it so a later save does not open it again.
	/// </summary>
	void F_OnMenu_DownBtnOk(object sender, System.EventArgs e)
	{
		if(m_Screen != EScreenID.invalid)
			World.ShowScreen(m_Screen);
		m_Screen = EScreenID.invalid;
	}
	
	void RequestUserItems(object sender, System.EventArgs e)
	{
		ServerHandler.QueuePacket(new CurrentItemsPacket());
	}

	internal override bool IsExistChanges()
	{
		// An item counts as changed when its start holder differs from its current holder, for
		// example bag to hero. It also counts when its in-use flag does not match being on the
		// hero. Any applied potion counts as a change too.
		for(int i=0; i<m_HeroItems.Count; i++)
		{
			if(m_HeroItems[i].m_item.SecondaryHolders() != m_HeroItems[i].m_item.PrimaryHolders())
				return true;
			if(m_HeroItems[i].m_item.inUse && m_HeroItems[i].m_item.PrimaryHolders() != ItemHolders.hero)
			{
				return true;
			}
			if(!m_HeroItems[i].m_item.inUse && m_HeroItems[i].m_item.PrimaryHolders() == ItemHolders.hero)
			{
				return true;
			}
		}

		if(m_AppliedMagicPotions.Count>0)
			return true;

		return false;
	}

	bool OnDlgSaveChangesForMenuDown(object sender, EButton e)
	{
		if(IsExistChanges())
		{
			SaveData(OnMenu_DownBtnOk);
		}
		else
		{
			World.GoBackScreen();
		}
		return true;
	}

	/// <summary>
	/// Answer to the skills save dialog opened by IsPossibleChangeScreen. It saves pending items
	/// and always releases the wait flag, so the next screen change can go ahead.
	/// </summary>
	bool OnDlgSave(object sender, EButton e)
	{
		if(IsExistChanges())
		{
			SaveData(OnMenu_DownBtnOk);
		}
		m_WaitingForCallback = false;
		return true;
	}

	/// <summary>
	/// With pending changes, the potions are marked as on the hero and rebuilt into a new
	/// dictionary. They are sent with the equipment, and the boost is kept in m_levelUpItem.
	/// OnSaveUserItemsForBuy uses the boost once the save succeeds. With no changes, the boost is
	/// used at once.
	/// </summary>
	void ApplyBoostWithTransaction(ItemUseState st)
	{
        if (IsExistChanges())
        {
			Inventory.CorrectAllItemsIDs(m_HeroItems);
			List<ValueItem> m_AllItems = new List<ValueItem>();
			m_AllItems.AddRange(m_HeroItems);
			Dictionary<string, ValueItem> dic = new Dictionary<string, ValueItem>();
			foreach(var temp in m_AppliedMagicPotions)
			{
				ValueItem vi = temp.Value;
				vi.m_CurrentHolder = ItemHolders.hero;
				dic.Add(temp.Key, vi);
				m_AllItems.Add(vi);
			}
			m_AppliedMagicPotions = dic;
			
			this.m_levelUpItem = st;
			Inventory.SendHeroItems(m_AllItems, OnSaveUserItemsForBuy);
        }
        else
		{
			List<Item> its = new List<Item>();
			its.Add(st.Item);
			Packet q = new UseItemsPacket(its);
			ServerHandler.QueuePacket(q, OnServerSetUserItemsChanged);
		}
	}

    void OnSaveUserItemsForBuy(object sender, System.EventArgs e)
    {
		if(this == null)
			return;
		// A non-null sender that is not an int is treated as a failed save. Error 12015 opens the
		// titled confirm dialog for the pending boost, and 12003 shows the usage error. Both paths
		// clear m_levelUpItem, so the boost is not used twice.
		if(sender != null && !(sender is int))
        {
			if(sender is ServerResponse)
			{
				ServerResponse err = (ServerResponse)sender;
		        if(err.error==12015)
		        {
					ItemRequest ev = (ItemRequest)err.Payload;
			        ev.State = EItemState.use;
			        ev.Callback = OnResultConfirmBoost;
			        if(m_levelUpItem!=null)
			        {
			        	ev.item = m_levelUpItem.Item;
						ev.OwnerHandler = m_levelUpItem.itemView;
			        }
					World.GetCharacter().AddSetUserItemsListener(OnSetUserItems);
			        Inventory.ShowTitledDialog(ev);
		        }
		        if(err.error==12003)
		        {
					Inventory.ShowErrorDlgUse();
		        }
			}
			m_levelUpItem = null;
			return;
        }
		if(m_levelUpItem != null)
        {
			List<Item> its = new List<Item>();
			its.Add(m_levelUpItem.Item);
			Packet q = new UseItemsPacket(its);
			ServerHandler.QueuePacket(q, OnServerSetUserItemsChanged);
		}
		m_levelUpItem = null;
    }

	internal override void OnResultConfirmBoost(object sender, System.EventArgs e)
	{
		InitItems();
	}

	void OnExpandClick()
	{
		if(IsExistChanges())
		{
			SaveData(OnExpandAfterQueryItemsFromServer);
		}
		else
		{
			World.ShowScreenWithData(EScreenID.tower, new ScreenSaveData());
		}
	}

	void OnExpandAfterQueryItemsFromServer(object sender, System.EventArgs e)
	{
		World.ShowScreenWithData(EScreenID.tower, new ScreenSaveData());
	}

	#endregion

	/// <summary>
	/// The calls run in a fixed order. Both inventory tabs are rebuilt against the current bag
	/// capacity, and they are hidden again if the first hero panel is showing. The hero items are
	/// then reloaded, and the applied potions cleared, before the server lock is released.
	/// </summary>
	void InitItems()
	{
		InitBag(HeroTabs[0], ItemHolders.bag);
		InitBag(HeroTabs[1], ItemHolders.bag);
		if(HeroPanelTabs[0].gameObject.active)
		{
			TransformTools.SetActiveRecursively(HeroTabs[0].gameObject, false);
			TransformTools.SetActiveRecursively(HeroTabs[1].gameObject, false);
		}

		InitHeroItems(EstateClear.all);

		TryOnClearAfterWearMarket();
		World.RemoveLock("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetPlayerState("LOCK_OnItemsFromServer", false);
	}

	/// <summary>
	/// Records a take-off: the handler's start and current holders are copied onto the item. The
	/// last m_HeroItems entry for this same item object, searching backwards, is removed, and the
	/// item is removed from the character.
	/// </summary>
	internal void PopHero(ItemHandler it)
	{
		it.item.SecondaryHolders(it.StartHolder);
		it.item.PrimaryHolders(it.CurrHolder);
		if (m_HeroItems != null)
		{
			for (int i = m_HeroItems.Count - 1; i >= 0; i--)
			{
				if (m_HeroItems[i].m_item == it.item)
				{
					m_HeroItems.RemoveAt(i);
					break;
				}
			}
		}
		World.Instance.Character.RemoveItem(it.item);		
		UpdateHero();
	}
	void UpdateHero()
	{
		_WrapAnimationHero.ResetAnimation();

		m_SkillHandler.RefreshSkills();
	}

	void EquipIsChanged(ItemMoveHandlers ei)
	{
		// Applies one equipment swap to the character. A swap with both items removes the old one
		// before using the new one; skills and animation refresh afterwards.
		if(ei.m_takeOff == null && ei.m_takeOn == null)
			return;
		if(ei.m_takeOff == null && ei.m_takeOn != null)
		{
			World.GetCharacter().UseItem(ei.m_takeOn.item);
		}
		else
		if(ei.m_takeOff != null && ei.m_takeOn == null)
		{
			World.GetCharacter().RemoveItem(ei.m_takeOff.item);
		}
		else
		if(ei.m_takeOff != null && ei.m_takeOn != null)
		{
			if(World.UseDebugLog)
				Debug.LogError("REMOVE---"+ei.m_takeOff.item.key + " equip="+ei.m_takeOn.item.key);

			World.GetCharacter().RemoveItem(ei.m_takeOff.item);
			World.GetCharacter().UseItem(ei.m_takeOn.item);

		}
		m_SkillHandler.RefreshSkills();
		_WrapAnimationHero.ResetAnimation();
	}
	
	void AddHeroLevel(ItemHandler it)
	{
		// An item dropped back onto the hero where it started undoes its pending move: every entry
		// with the same id whose start holder is the hero is removed.
		if(it.StartHolder == it.CurrHolder && it.CurrHolder == ItemHolders.hero)
        {
			for (int i = m_HeroItems.Count - 1; i >= 0; i--)
			{
				if (m_HeroItems[i].m_item.id == it.item.id)
				{
                    if (m_HeroItems[i].m_item.SecondaryHolders() == it.StartHolder)
                    {
                        m_HeroItems.RemoveAt(i);
					}
				}
			}
		}
		else if (m_HeroItems != null)
		{
			ValueItem temp = new ValueItem();
			temp.m_item = it.item;
			temp.m_CurrentHolder = it.item.PrimaryHolders();
			temp.m_StartHolder = it.item.SecondaryHolders();

			bool AddedNewHero = false;
			bool updatedItem = false;
			// An entry for the same item object counts as already tracked. When that item moved
			// from bag to hero, its stored start and current holders are rewritten.
			for (int i = 0; i < m_HeroItems.Count; i++)
			{
				if (m_HeroItems[i].m_item == it.item)
				{
					AddedNewHero=true;
					updatedItem = true;
					
					if(it.item.SecondaryHolders() == ItemHolders.bag && it.item.PrimaryHolders() == ItemHolders.hero)
					{
						ValueItem vv = m_HeroItems[i];
           				ItemHolders item_holder = it.item.SecondaryHolders();
						vv.m_item.SecondaryHolders(item_holder);

						vv.m_StartHolder = item_holder;
						item_holder = it.item.PrimaryHolders();
						vv.m_item.PrimaryHolders(item_holder);
						vv.m_CurrentHolder = item_holder;
						
						m_HeroItems[i] = vv;
					}
					break;
				}
			}
               
			// An untracked item that the bag already holds is added only when it moved from hero
			// to bag. An item not in the bag is always added. Bag-to-bag and hero-to-bag moves
			// also place it in the first free bag slot, if one exists.
			if (!AddedNewHero)
			{
				AddedNewHero = World.GetCharacter().GetItemBag().ContainsItem(ItemContainer.bag, temp.m_item, true);
				if(AddedNewHero && temp.m_item.SecondaryHolders() == ItemHolders.hero && temp.m_item.PrimaryHolders() == ItemHolders.bag)
				{
					if(!updatedItem)
					{
						m_HeroItems.Add(temp);
					}
				}
			}
               if (!AddedNewHero)
               {
				m_HeroItems.Add(temp);
				if(temp.m_item.SecondaryHolders() == ItemHolders.bag && temp.m_item.PrimaryHolders() == ItemHolders.bag)
				{
					int bagSlotCount = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
					int idxFirstFree = World.GetCharacter().GetItemBag().FindFreeSlot(bagSlotCount, temp.m_item);
					if (idxFirstFree != -1)
						World.GetCharacter().GetItemBag().SetItemAt(temp.m_item, ItemContainer.bag, idxFirstFree);
				}
				
				if(temp.m_item.SecondaryHolders() == ItemHolders.hero && temp.m_item.PrimaryHolders() == ItemHolders.bag)
				{
					int bagSlotCount = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
					int idxFirstFree = World.GetCharacter().GetItemBag().FindFreeSlot(bagSlotCount, temp.m_item);
					if (idxFirstFree != -1)
						World.GetCharacter().GetItemBag().SetItemAt(temp.m_item, ItemContainer.bag, idxFirstFree);
				}
               }
		}

		SlotHandler.DeselectAll();
		EnableBtnUserItem(false);

		UpdateHero();
	}

	internal override void AddHero(ItemHandler it)
	{			
		it.item.SecondaryHolders(it.StartHolder);
		it.item.PrimaryHolders(it.CurrHolder);
		// Shields and magic items dropped onto the hero are sent to the server at once instead of
		// being tracked. ItemHandler.DraggingItem marks a request in flight, and further drops are
		// ignored until it is released. Items without an id are bought and used in one packet.
		if(it.item.IsShield() || it.item.IsMagic())
		{
			if(it.CurrHolder == ItemHolders.hero)
			{
				if(ItemHandler.DraggingItem != null)
				{
					return;
				}
				List<Item> lst = new List<Item>();
				lst.Add(it.item);
				ItemHandler.DraggingItem = it;
				if(it.item.HasNoId())
				{	
					Packet wr = new BuyAndUseItemPacket(lst);
					ServerHandler.QueuePacket(wr, ItemHandler.OnDragReleased);				
				}
				else
				{
					Packet wr = new UseItemsPacket(lst);
					ServerHandler.QueuePacket(wr, ItemHandler.OnDragReleased);
				}
				return;
			}
		}
		AddHeroLevel(it);
	}

	bool DlgToCancel(object sender, EButton bt)
	{
        // Ok records the move and destroys the dragged view. Otherwise, an item that came from the
        // bag goes back to a free bag slot when one exists. An item from the merchant has its view
        // destroyed in both cases.
        if (sender != null && sender is ItemUseState)
        {
            ItemUseState st = (ItemUseState)sender;
            if (bt == EButton.Ok)
            {                
				AddHeroLevel(st.itemView);
				Destroy(st.itemView.gameObject);
            }
            else if (st.Item.SecondaryHolders() == ItemHolders.bag)
            {
                int idFrom = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                int idTo = World.GetCharacter().GetItemBag().FindFreeSlot(idFrom, st.Item);
                if (idTo != -1)
                {
					World.GetCharacter().GetItemBag().SetItemAt(st.Item, ItemContainer.bag, idTo);
                    InitHeroItems(EstateClear.all);
                }
            }
			if (st.Item.SecondaryHolders() == ItemHolders.merchant)
			{
				Destroy(st.itemView.gameObject);
			}
        }
		return true;
	}

	internal void AddHeroMagicDiscount(ItemHandler it)
	{
		m_MagicDiscountItem = it.item;
		// The discount potion is used on the server only after pending changes are saved, so the
		// use request follows the saved state.
		if(IsExistChanges())
		{
			SaveData(OnSaveForMagicDiscount);
		}
		else
		{
			World.PlayFx("ui_drink");
			List<Item> lst = new List<Item>();
			lst.Add(it.item);
			ServerHandler.QueuePacket(new UseItemsPacket(lst), OnServerSetUserItemsChanged);
			m_MagicDiscountItem = null;
		}
	}

	void OnSaveForMagicDiscount(object sender, System.EventArgs e)
	{
		if(this == null)
			return;
		World.PlayFx("ui_drink");
		List<Item> lst = new List<Item>();
		lst.Add(m_MagicDiscountItem);
		ServerHandler.QueuePacket(new UseItemsPacket(lst), OnServerSetUserItemsChanged);
		m_MagicDiscountItem = null;
	}

	void OnReturnItemsFromHero(object sender, System.EventArgs e)
	{
		if(this == null)
			return;
		
		CurrentItemsPacket qw = new CurrentItemsPacket();
		ServerHandler.QueuePacket(qw, OnReturnUserItemsFromHero);
	}

	void OnReturnUserItemsFromHero(object sender, System.EventArgs e)
	{
		if(this == null)
			return;
		
		InitItems();
		Packet qp = new DealerPricesPacket();
		ServerHandler.QueuePacket(qp);
	}

	internal void IsPossibleHeroMagicPotions(ItemResult res)
	{
		// The result defaults to allowed, and shields are always allowed. A p_008 or p_009 key
		// already applied, or any key the bag marks as used, is refused with the usage error. Both
		// checks can fail, which shows the dialog twice.
		res.result = true;
		if(res.item.IsShield())
		{
			res.result = true;
			return;
		}
		if(res.item.key == "p_008" || res.item.key == "p_009")
		{
			if(m_AppliedMagicPotions.ContainsKey(res.item.key))
			{
				Inventory.ShowErrorDlgUse();
				res.result = false;
			}
		}
		if(World.GetCharacter().GetItemBag().TestItemIsAlreadyUsed(res.item.key))
		{
			Inventory.ShowErrorDlgUse();
			res.result = false;
		}
	}

	bool OnDlgUseBoost(object sender, EButton bt)
	{
		if (sender != null && sender is ItemUseState)
		{
			ItemUseState st = (ItemUseState)sender;
			// Ok stamps the view's holders onto the item and starts the save-then-use flow. Any
			// other answer puts the item back through AddHero and refreshes only the hero and
			// boost areas.
			if (bt == EButton.Ok)
			{
				st.itemView.item.SecondaryHolders(st.itemView.StartHolder);
				st.itemView.item.PrimaryHolders(st.itemView.CurrHolder);
				SlotHandler.DeselectAll();
				EnableBtnUserItem(false);
				ApplyBoostWithTransaction(st);
			}
			else
			{
				AddHero(st.itemView);
				InitHeroItems(EstateClear.hero | EstateClear.boost);
				if (ScreenScaler.IsScaled() && m_levelUpItem != null)
				{
					m_levelUpItem = null;
				}
			}
		}
		return true;
	}

	void OnUseBoost(object sender, System.EventArgs e)
	{
		if(this == null)
			return;
		// A null sender is the success case and triggers an item refresh; a non-null sender is
		// only logged.
		if(sender != null)
		{
			if(World.UseDebugLog)
				Debug.LogError("OnUseBoost sender != null ");
		}
		else
		{
			ServerHandler.QueuePacket(new CurrentItemsPacket());
		}
	}

	internal void Init()
	{
		InitItems();
	}

	void OnSetScreenBtnClick(object sender, System.EventArgs e)
	{
		m_WaitingForCallback = false;
	}

	void OnBackBtnClick(object sender, System.EventArgs e)
	{
	}

	bool OnDlgSaveSkills(object sender, EButton bt)
	{
		if(bt == EButton.Ok || bt == EButton.Yes)
		{
			if(IsExistChanges())
			{
				SaveData(OnMenu_DownBtnOk);
			}
		}
		return true;
	}

	void OnHeroTabClick(int id)
	{
		// Tab 0 shows the gift box, tab 1 the hero slots, and tab 2 the skills panel with a
		// reposition. Each panel is switched only when its state differs from the wanted one.
		// While the activity timer runs, the slots, gift box and equip button stay off whatever
		// tab is chosen.
		SlotHandler.DeselectAll();
		HideEmptyLbl(false);
		EnableBtnUserItem(false);
		m_PrevHeroTabIdx = id;
		m_SkillsUpdateHandler.ShowSaveMessage(OnDlgSaveSkills, OnBackBtnClick);
		NGUITools.SetActiveTransform(HeroPanelTabs, id);
		if(World.GetCharacter().HasActiveTimer())
		{
			TransformTools.SetActiveRecursively(m_HeroSlots.gameObject, false);
			EnableBtnUserItem(false);
		}
		if(id == 0 && World.GetCharacter().HasActiveTimer())
		{
			TransformTools.SetActiveRecursively(giftBoxHero.gameObject, false);
		}
		if(HeroPanelTabs[0].gameObject.active != (id == 0))
		{
			TransformTools.SetActiveRecursively(HeroPanelTabs[0].gameObject, id == 0);
		}
		if(HeroPanelTabs[1].gameObject.active != (id == 1))
		{
			TransformTools.SetActiveRecursively(HeroPanelTabs[1].gameObject, id == 1);
			TransformTools.SetActiveRecursively(HeroTabs[1].gameObject, false);
			UpperTabs[0].isSelected = true;
			UpperTabs[1].isSelected = false;
			if(World.GetCharacter().HasActiveTimer())
			{
				TransformTools.SetActiveRecursively(m_HeroSlots.gameObject, false);
			}
		}
		if(id == 1)
		{
			UpperTabs[0].isSelected = true;
			UpperTabs[1].isSelected = false;
			TransformTools.SetActiveRecursively(HeroTabs[1].gameObject, false);
		}
		if(HeroPanelTabs[2].gameObject.active != (id == 2))
		{
			TransformTools.SetActiveRecursively(HeroPanelTabs[2].gameObject, id == 2);
			TransformTools.SetActiveRecursively(m_PanelSkils.gameObject, id == 2);
			HeroPanelTabs[2].gameObject.SendMessage("Reposition");
		}
		SlotHandler.DeselectAll();
	}

	void OnHeroInvTabClick(int id)
	{
		NGUITools.SetActiveTransform(HeroTabs, id);
		SlotHandler.DeselectAll();
		EnableBtnUserItem(false);
	}

	void OnEquipClick()
	{
		if(focusedItem == null)
			return;
		InventorySlotPair data = new InventorySlotPair();
		// Only the first inventory that accepts the focused item's place holder is used, since
		// every path inside returns. Items other than discounts and boosts are reserved in the bag
		// before being taken off and dropped on the target slot.
		foreach(InventoryHandler ih in RootHeroInventory.InventoryHandlerList)
		{
			if(!ih.ReciveEquipTypes.Contains(focusedItem.item.placeHolder))
				continue;
			EEquipState eq_state = focusedItem.item.GetEquipState();
			if(eq_state == EEquipState.req_level)
			{
				DialogManager.ShowDialogWindowNGUI(16);
				return;
			}
			if((focusedItem.item.key == "p_008" || focusedItem.item.key == "p_009") && m_AppliedMagicPotions.ContainsKey(focusedItem.item.key))
			{
				Inventory.ShowErrorDlgUse();
				return;
			}
			if(World.GetCharacter().GetItemBag().TestItemIsAlreadyUsed(focusedItem.item.key))
			{
				Inventory.ShowErrorDlgUse();
				return;
			}
			if(World.GetCharacter().GetItemBag().TestBoostIsAlreadyUsed(focusedItem.item.key))
			{
				Inventory.ShowErrorDlgUse();
				return;
			}
			// For potions that are neither magic nor shields, the discount-buy error is shown when
			// the player's clan equals the room clan.
			if(focusedItem.item.placeHolder == EPlaceHolder.potions && !focusedItem.item.IsMagic() && !focusedItem.item.IsShield() && World.GetCharacter() != null && World.GetCharacter().GetPlayerClan() == World.GetCharacter().GetRoomClan())
			{
				Inventory.ShowErrorDlgDiscountBuy();
				return;
			}
			if(focusedItem.item.placeHolder != EPlaceHolder.discounts && focusedItem.item.placeHolder != EPlaceHolder.boost)
			{
				World.GetCharacter().GetItemBag().ReserveItem(focusedItem.item);
			}
			PopHero(focusedItem);
			data.Inventory = ih;
			data.Slots = ih.transform.GetComponentInChildren<SlotHandler>();
			focusedItem.OriginalLocalPosition = focusedItem.transform.localPosition;
			focusedItem.mOldParent = focusedItem.transform.parent;
			focusedItem.SetScaleOverride(focusedItem.transform.GetComponentInChildren<UITexture>().transform.localScale);
			focusedItem.CheckDropTarget(data);
			focusedItem = null;
			SlotHandler.DeselectAll();
			EnableBtnUserItem(false);
			return;
		}
	}

	bool OnGiftBoxClick()
	{
		// Returns whether the skills save message was shown. Opening the box then waits for that
		// dialog's answer or dismissal.
		return m_SkillsUpdateHandler.ShowSaveMessage(OnDlgGiftBox, OnGiftBoxOpen);
	}

	bool OnDlgGiftBox(object sender, EButton e)
	{
		OnGiftBoxOpen(null, null);
		return true;
	}

	void OnGiftBoxOpen(object sender, System.EventArgs e)
	{
		if(giftBoxHero)
		{
			giftBoxHero.ClickBox();
		}
	}

	void OnDestroy()
	{
		// The slot and gift box subscriptions are removed before the character check, because they
		// do not depend on the character.
		SlotHandler.RemoveSlotsChanged(OnHintProcDismiss);
		GiftBoxHandler.m_Event -= OnGiftBoxClick;
		if(World.GetCharacter() == null)
			return;
		World.GetCharacter().GetItemBag().m_TempDiscount = null;
		MarketBuyHandler.m_UpdateEvnts -= OnUpdateMarketEvent;
		BoostPanelHandler.m_UpdateBoost -= DiscountSmallPanelHandler_m_UpdateBoost;
		HeroActivityPaneHandler.TimerExpired -= HeroInActivityPaneHandler_m_ClickExit;
		World.GetCharacter().RemoveLevelSet(UpdateLevelOfHero);
		World.GetCharacter().RemoveExperienceChanged(OnExperienceChanged);
		if(World.GetCharacter() != null && _WrapAnimationHero != null)
		{
			World.GetCharacter().RemoveItemHolderEvent(OnHeroItemsChanged, InventoryChange.ContainsEquipChanged);
			Camera.mainCamera.SendMessage("ResetCamera2D");
			_WrapAnimationHero.Delete();
			SpriteAnimationUtility.ClearCache();
		}
	}

	void OnUpdateMarketEvent(object sender, System.EventArgs e)
	{		
		if(this == null)
			return;
		
		InitHeroItems(EstateClear.all);
	}

	private void DiscountSmallPanelHandler_m_UpdateBoost(object sender, System.EventArgs e)
	{
		if(this == null)
			return;

		// The boost panel passes its table as sender, and receives the live applied-potion
		// dictionary, not a copy.
		ValueItemTable data = (ValueItemTable)sender;
		data.m_Magic = m_AppliedMagicPotions;
	}

	void InitBag (Transform trans, ItemHolders holder)
	{
		// Slots below the character's capacity for this holder are unlocked: their lock label is
		// destroyed and the status sprite made transparent. Slots beyond it are greyed, and a
		// label with locale id 824 is added unless one exists. The container is activated for the
		// pass and its active state restored at the end.
		int len = World.GetCharacter().GetHolderCapacity(holder);
		bool act = trans.gameObject.active;
		if(!act)
			TransformTools.SetActiveRecursively(trans.gameObject, true);
		SlotHandler[] sls = trans.GetComponentsInChildren<SlotHandler>(true);
		UIBaseFont ubf = World.GetFontComponent();
		for(int i=0; i<sls.Length; i++)
		{
			if(i<len)
			{
				UILabel lbl = sls[i].transform.GetComponentInChildren<UILabel>();
				// A slot below capacity with no label is skipped, so its expanded flag and sprite
				// are left as they were.
				if(lbl==null)
					continue;
				Destroy(lbl.gameObject);
				sls[i].isExpanded = true;
				sls[i].statusSprite.spriteName = "sl_white";
				sls[i].statusSprite.color = new Color(0,0,0,0);
			}
			else
			{
				sls[i].isExpanded = false;
				if(sls[i].SlotSprite != null)
					sls[i].SlotSprite.color = Color.white;
				sls[i].statusSprite.color = Color.gray;
				UILabel[] uilbls = sls[i].gameObject.GetComponentsInChildren<UILabel>(true);
				bool exist=false;
				for(int j=0; j<uilbls.Length; j++)
				{
					if(uilbls[j].LocaleID == 824)
					{
						exist = true;
						break;
					}
				}
				if(!exist)
				{
					UILabel lbl = NGUITools.AddWidget<UILabel>(sls[i].gameObject);
					lbl.font = ubf;
					lbl.transform.localPosition = new Vector3(0,0,-1);
					lbl.transform.localScale = new Vector3(14,14,1);
					lbl.LocaleID = 824;
					lbl.lineWidth = 55;
				}
			}
		}
		if(act!=trans.gameObject.active)
			TransformTools.SetActiveRecursively(trans.gameObject, act);
	}

	string OnRecieveDescription(Item it)
	{
		string price_rub_str = string.Empty;
		// Picks the equip button caption from the place holder. Boosts use the keys b_016 and
		// b_017 and whether the boost is already equipped to choose among three texts.
		if(it.placeHolder == EPlaceHolder.potions || it.placeHolder == EPlaceHolder.discounts)
		{
			price_rub_str = Locale.GetText(836);
		}
		else
		if(it.placeHolder == EPlaceHolder.boost)
		{
			if(it.key == "b_016" || it.key == "b_017")
			{
				price_rub_str = Locale.GetText(838); 
			}
			else
			if(Inventory.IsItemEquipped(it.key))
			{
				price_rub_str = Locale.GetText(1488);
			}
			else
				price_rub_str = Locale.GetText(836);
		}
		else
		{
			price_rub_str = Locale.GetText(838); 
		}
		
		return price_rub_str;
	}

	void ShowItemDescription(ItemHandler item)
	{
		// Only items outside the hero become the equip target; hero items clear it and disable the
		// button. While the activity timer runs, the button stays disabled.
		if(item.CurrHolder != ItemHolders.hero)
		{
			focusedItem = item;
			if(World.GetCharacter().HasActiveTimer())
				EnableBtnUserItem(false);
			else
				EnableBtnUserItem(!item.item.isBlocked);
		}
		else
		{
			focusedItem = null;
			EnableBtnUserItem(false);
		}
		SkillLevelInfo item_info = item.item.BuildTooltipDefault(false, false, false);
		labelItemName.text = item_info.name;
		labelItemSkills.text = item_info.skills;
		labelItemDesc.text = string.Empty;
		// A non-empty description replaces the skills text, so at most one of the two labels shows
		// text.
		if(!string.IsNullOrEmpty(item_info.description))
		{
			labelItemDesc.text = item_info.description;
			labelItemSkills.text = string.Empty;
		}
		labelItemCost.text = item_info.cost;

		// Equip is offered only for items not already on the hero whose equip state is possible.
		bool fl = item.item.PrimaryHolders() != ItemHolders.hero ? item.item.GetEquipState() == EEquipState.possible : false;
		if(World.GetCharacter().HasActiveTimer())
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = false;
		else
			m_BtnEquipLbl.transform.parent.GetComponent<UIButtonColored>().IsEnable = fl;

		m_BtnEquipLbl.text = OnRecieveDescription(item.item);
		HideEmptyLbl(true);
	}
	

	void HideEmptyLbl(bool _hide)
	{
		// Shows either the empty-panel label or the four item labels, never both.
		labelEmpty.enabled = !_hide;
		
		labelItemName.enabled = _hide;
		
		labelItemSkills.enabled = _hide;
		labelItemCost.enabled = _hide;
		labelItemDesc.enabled = _hide;
	}

	internal bool HasSkillChanges()
	{
		if(m_SkillsUpdateHandler != null)
			return m_SkillsUpdateHandler.CheckOnChangedInfo();
		return false;
	}

	/// <summary>
	/// Duplicates are removed and ids corrected before the send, and applied potions are sent with
	/// the equipment in one request, after the items taken off.
	/// </summary>
	void SaveData(EventHandler dlg)
	{
		// The callback dlg runs after SendHeroItems finishes, and the callers use it to refresh
		// items and then navigate.
		World.GetCharacter().SendItemsToServer();
		Inventory.RemoveDuplicateHeroItems(m_HeroItems);
		Inventory.CorrectAllItemsIDs(m_HeroItems);
		List<ValueItem> m_AllItems = new List<ValueItem>();
		m_AllItems.AddRange(m_HeroItems);
		foreach(var item in m_AppliedMagicPotions)
		{
			m_AllItems.Add(item.Value);
		}
		
		Inventory.SendHeroItems(m_AllItems, dlg);
	}

	void OnBack(bool is_back_btn)
	{
		// The back button passes OnDlgSaveChangesForMenuDown as the dialog answer handler, while
		// Close passes null. A shown skills save message stops the navigation here.
		ButtonResultHandler yn = null;
		if(is_back_btn)
			yn = OnDlgSaveChangesForMenuDown;
		if(m_SkillsUpdateHandler.ShowSaveMessage(yn, OnBackBtnClick))
			return;
		if(IsExistChanges())
		{
			SaveData(OnMenu_DownBtnOk);
		}
		else
		{
			// With nothing to save, a pending refresh is queued once before going back.
			if(BaseScreenHandler.UpdateItemsFromServer)
			{
				BaseScreenHandler.UpdateItemsFromServer = false;
				Packet qw = new CurrentItemsPacket();
				ServerHandler.QueuePacket(qw);
			}
			World.GoBackScreen();
		}
	}
	
	void Close()
	{
		OnBack(false);
	}
}
