/*
 * Runs the merchant screen, where the hero buys, sells, equips and uses items. Each move is held
 * as a pending change instead of being sent at once: ValueItem entries in m_MerchantItems,
 * m_HeroItems and m_BuyMagicPotions record where an item started and where it is now. m_Prices
 * keeps the running total of the money shown in m_LabelSum, and the character's money is adjusted
 * in step. Leaving, closing, regenerating the shop or using a boost first calls IsExistChanges; if
 * anything is pending, ShowDlg opens a confirm dialog whose ButtonResultHandler either commits
 * through StartBuyTransaction, reverts through UnDoChanges, or keeps the screen open. Server
 * replies come back as ServerHandler.QueuePacket callbacks, which usually request
 * CurrentItemsPacket and then redraw through InitItems or InitHeroItems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MerchantHandler : BaseScreenInventoryHandler
{
    #region events
    /// <summary>
    /// Raised with null arguments at the very start of EquipIsChanged. This happens even when the
    /// move has neither a take-off nor a take-on item.
    /// </summary>
    public static EventHandler m_EquipChanged;
    /// <summary>
    /// закрытие окна торговца
    /// </summary>
    public static EventHandler m_OnBack;
    /// <summary>
    /// событие клика по табу торговца
    /// </summary>
    public static EventHandler OnTabClick;
    #endregion

    #region private variables
    /// <summary>
    /// Set only by OnFatalError when the reply carries error 12015.
    /// OnPurchaseItemsNotDoneTransaction reads it and clears it, zeroing the sum only if its state
    /// is buyanduse.
    /// </summary>
    ItemRequest m_PendingRequest = null;
    /// <summary>
    /// The buy-or-use state of the boost being handled. AddHeroMagicDiscount creates it only when
    /// it is null; the dialog handlers replace it with their sender. OnFatalError,
    /// OnBoostTransactionDone and OnPurchaseItemsRunMakeBoost read it to roll back or finish the
    /// purchase.
    /// </summary>
    ItemUseState m_BuyState = null;
    /// <summary>
    /// The screen to open once the pending changes are settled. GotoWithCheckTransaction sets it;
    /// OnFilterWep2 and OnEndTransaction3OnToTower navigate to it and then reset it to an invalid
    /// ScreenSaveData.
    /// </summary>
    ScreenSaveData m_NextScreen;
    /// <summary>
    /// Stored only when ProcessChangesItems has to show the dialog. OnProcessChangesDlg calls it
    /// right after the button is handled, not when the transaction finishes.
    /// </summary>
    EventHandler processChangesClb;
    /// <summary>
    /// The item to use after the hero list has been committed in the no-changes branch of
    /// AddHeroMagicDiscount. OnSellIteAndUsemFromBag sends it and then clears it.
    /// </summary>
    private Item m_UseItem = null;
    /// <summary>
    /// Running transaction total, allocated with three entries in Start and null before that.
    /// Indices 0 and 1 are what gets formatted. Most price updates also add the third component of
    /// an item's price into index 1, and index 2 is only ever set to zero. OnRetrunItemInStore adds
    /// sell costs when an item goes to the merchant and subtracts prices when one is taken from it,
    /// applying the same change to the character's money.
    /// </summary>
    int[] m_Prices;
    /// <summary>
    /// The callback passed to OnClose. OnCacheItems or OnDoneTransactionByCancel invoke it once and
    /// then set it to null.
    /// </summary>
    EventHandler closeClb;
    /// <summary>
    /// The Transaction currently running, replaced on each start. It is static, so OnDone and
    /// OnFatalErrorLocOn2 can clear it even after this screen has been destroyed.
    /// </summary>
    static Transaction tran;
    #endregion

    #region Inspector variables
    /// <summary>
    /// OnInitShopItems reads indices 0 to 4 as the weapon, outfit, potions, boost and special tabs,
    /// so the array needs at least five entries.
    /// </summary>
    public Transform[] MerchantTabs;
    /// <summary>
    /// Index of the visible merchant tab. OnMerchantTabClick sets it, and the page buttons use it
    /// to find the SlotGroupsHandler to slide.
    /// </summary>
    private int merchTabId = 0;
    [SerializeField]
    RootInventoryHandler RootMerchantInventory;
    /// <summary>
    /// HideEmptyLbl shows this label when no item description is shown and hides it otherwise. The
    /// four item detail labels are toggled the opposite way.
    /// </summary>
    public UILabel labelEmpty;
    public UILabel labelItemName;
    public UILabel labelItemSkills;
    public UILabel labelItemDesc;
    public UILabel labelItemCost;
    /// <summary>
    /// Both page buttons are enabled only when the current tab has a SlotGroupsHandler with more
    /// than one group.
    /// </summary>
    public Transform buttonPageNext;
    public Transform buttonPagePrev;
    [SerializeField]
    UILabel m_LabelSum;
    [SerializeField]
    UIButtonColored m_NewItems;
    [SerializeField]
    InventoryHandler m_Bag;
    [SerializeField]
    InventoryHandler m_Magic;
    [SerializeField]
    GUISkillHandler m_SkillHandler;
    /// <summary>
    /// Shown only while the selected merchant tab has a SlotGroupsHandler.
    /// </summary>
    public UISlider slotGroupSlider;
    #endregion

    #region public variables
    /// <summary>
    /// Merchant-side entries. InitShopItems builds them, AddMerch appends to them, and PopMerch
    /// filters them. An entry whose current holder differs from its start holder counts as a
    /// change. An entry whose start holder is not the merchant counts as an item sold back.
    /// </summary>
    public List<ValueItem> m_MerchantItems;
    /// <summary>
    /// Potion and boost entries keyed by string. Entries that started at the merchant count as
    /// purchases: GetListItemsOnMerch sends them when they are on the hero, and UnDoChanges removes
    /// them from the bag by their key.
    /// </summary>
    public Dictionary<string, ValueItem> m_BuyMagicPotions;
    #endregion

    /// <summary>
    /// Initializes m_NextScreen to an invalid screen, so the field is not null before any
    /// navigation request stores a real target.
    /// </summary>
    public MerchantHandler()
    {
        m_NextScreen = new ScreenSaveData(EScreenID.invalid);
    }

    /// <summary>
    /// True from Awake until OnDestroy.
    /// </summary>
    public static bool IsActive = false;

    void OnSwitchTabSkills()
    {
        // Selects hero tab 2 and deselects all slots.
        OnHeroTabClick(2);
    }


    internal override void DoReturnItem(Item itm)
    {
        // Refunds only items that have no id yet, because OverchangingMoneyForItem ignores any
        // other item.
        OverchangingMoneyForItem(itm);
    }


    internal override void ProcessChangesItems(EventHandler ev)
    {
        // If anything is pending, the callback is stored and the confirm dialog shown. Otherwise
        // the hero items are sent straight away, with ev as the completion callback.
        if (IsExistChanges())
        {
            processChangesClb = ev;
            ShowDlg(new ButtonResultHandler(OnProcessChangesDlg), null);
        }
        else
        {
            DoTransactionWithClbOnDone(ev);
        }
    }


    bool OnProcessChangesDlg(System.Object sender, EButton e)
    {
        // No reverts everything. Yes locks the character UI and commits, and OnHideDlg unlocks it
        // when the transaction reports done. Back leaves the changes in place.
        switch (e)
        {
            case EButton.No: //no
                UnDoChanges();
                break;
            case EButton.Yes: //yes
                UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
                disObj.DisableElements(true);
                // The close check is removed so that closing the screen during the commit does not
                // show the dialog again.
                World.RemoveCloseRequested(new ConditionCheck(GoToCheckTransactionFromClosedCharStats));
                StartBuyTransaction(new EventHandler(OnHideDlg), null);
                break;
            case EButton.Back: //
                break;
        }
        // Runs for every button, including Back, and does not wait for the transaction started by
        // Yes.
        if (processChangesClb != null)
            processChangesClb(null, null);
        return true;
    }


    void OnHideDlg(object sender, EventArgs e)
    {
        UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
        disObj.DisableElements(false);
    }


    internal override void OverchangingMoneyForItem(Item itm)
    {
        // Only items without an id are counted, meaning items taken from the merchant in this
        // session. For prices {100, 5, 0}, m_Prices gains 100 and 5, and the full prices array is
        // added back to the character's money.
        if (itm != null && itm.HasNoId())
        {
            m_Prices[0] += itm.prices[0];
            m_Prices[1] += itm.prices[1];
            World.GetCharacter().ChangeMoney(itm.prices, AmountOperation.Add2);
            UpdateSum();
        }
    }


    internal bool IsPossibleChangeScreen(EScreenID screen, bool onlycheck)
    {
        // With pending changes this returns false; when onlycheck is false it also opens the leave
        // dialog. With no changes it returns true and, unless onlycheck is set, sends the hero
        // items and goes back through OnChangeScreen. Callers can therefore probe with onlycheck
        // set to true without side effects.
        if (IsExistChanges())
        {
            if (!onlycheck)
                ShowDlg(new ButtonResultHandler(OnEndTransaction2), null);
            return false;
        }
        else
        {
            if (!onlycheck)
                DoTransactionWithClbOnDone(new EventHandler(OnChangeScreen));
            return true;
        }
    }

    void OnCaSItemChanged2(object sender, EventArgs e)
    {
        // Subscribed to both money and character changes, but it acts only once after the app has
        // been paused. It rebuilds m_Prices from zero and reapplies each item's money. The flag is
        // cleared first, so a call that comes back in through the money-changed subscription does
        // nothing.
        if (IsItemActionPending)
        {
            m_Prices[0] = m_Prices[1] = 0;
            IsItemActionPending = false;
            // Merchant items bought in this session, whether equipped or not, are subtracted.
            // Items sold to the merchant are then added by their sell cost. For one bought item at
            // {50, 0, 0} and one sold item at {20, 0, 0}, m_Prices[0] ends at 0 - 50 + 20 = -30.
            List<Item> itms = GetListReturnItemsFromMerch();
            itms.AddRange(GetListReturnItems());
            for (int i = 0; i < itms.Count; i++)
            {
                m_Prices[0] -= itms[i].prices[0];
                m_Prices[1] -= itms[i].prices[1];
                World.GetCharacter().ChangeMoney(itms[i].prices, AmountOperation.substract);
            }
            itms = GetListReturnItemsToMerch();
            for (int i = 0; i < itms.Count; i++)
            {
                m_Prices[0] += itms[i].sellCosts[0];
                m_Prices[1] += itms[i].sellCosts[1];
                World.GetCharacter().ChangeMoney(itms[i].sellCosts, AmountOperation.Add2);
            }

            UpdateSum();
        }
    }


    #region monobehviour
    /// <summary>
    /// Unity calls this when the app is paused or resumed. Only a pause is acted on: it marks the
    /// totals for rebuilding on the next money or character change.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            IsItemActionPending = true;
        }
    }

    void Awake()
    {
        // Registers this screen as the shared Instance that the static IsExistBoost_epic and
        // OnItemsUpdateL1 use. The lists are created here, before Start, so that IsExistChanges
        // and the slot handlers can iterate them. The close check lets World ask this screen
        // before it closes.
        BaseScreenInventoryHandler.Instance = this;
        SlotHandler.AddSlotsChanged(new EventHandler(OnSlotsChanged));
        IsActive = true;
        m_MerchantItems = new List<ValueItem>();
        m_HeroItems = new List<ValueItem>();
        m_BuyMagicPotions = new Dictionary<string, ValueItem>();
        World.AddCloseRequested(new ConditionCheck(GoToCheckTransactionFromClosedCharStats));
    }

    protected override void Start()
    {
        // Subscriptions are paired with the removals in OnDestroy; handlers are matched by target
        // and method, so new delegate instances remove them.
        Inventory.AddItemsUpdated(new EventHandler(OnBagItemsUpdated));
        World.GetCharacter().AddMoneyChanged(new EventHandler(OnCaSItemChanged2));
        World.GetCharacter().AddCharChanged(new EventHandler(OnCaSItemChanged2));
        MarketBuyHandler.m_UpdateEvnts += new EventHandler(OnMarketUpdate);
        BoostPanelHandler.m_UpdateBoost += new EventHandler(OnUpdateBoost);
        World.GetCharacter().UpdateStatictics(null);
        base.Start();
        Merchant.AddRefreshed(new EventHandler(OnMerchantRefreshed));
        // DontRequireReceiver keeps the broadcast from logging an error when no UI object handles
        // MerchantScreen.
        World.GetUiRoot().BroadcastMessage("MerchantScreen", SendMessageOptions.DontRequireReceiver);
        // m_Prices exists only from here on, which is why UpdateSum checks it for null.
        m_Prices = new int[3];
        List<InventoryHandler> handlers = new List<InventoryHandler>();
        handlers.Add(m_Magic);
        handlers.Add(m_Bag);
        World.GetCharacter().GetItemBag().InventoryHandlers = handlers;
        HeroAnimation = new WrapAnimationHero(World.Instance.Character, new Rect(11.15f, 28.25001f, 25f, 72.91666f), transform);
        // While the character has an active timer, the hero inventory is hidden and an activity
        // panel is loaded as a child of this screen, with its inner panel moved to y = -50.
        // OnDlgActivityPaneClose restores the inventory when TimerExpired fires.
        if (World.GetCharacter().HasActiveTimer())
        {
            TransformTools.SetActiveRecursively(RootHeroInventory.gameObject, false);
            GameObject panelGo = World.LoadGuiObject("GUIInterface/GUIHeroInActivityPanel", PanelNames.ActivityPanel(), false);
            panelGo.transform.parent = transform;
            panelGo.transform.localScale = Vector3.one;
            Transform panel = panelGo.transform.FindChild("panel");
            Vector3 pos = panel.localPosition;
            pos.y = -50f;
            panel.localPosition = pos;
            HeroActivityPaneHandler.TimerExpired += new EventHandler(OnDlgActivityPaneClose);
            HeroAnimation.CreateAnimation();
        }
        else
        {
            HeroAnimation.ReloadAnimation();
        }
        // Starts with the empty label shown and the item details hidden, then refreshes skills and
        // hides the screen transition.
        HideEmptyLbl(false);
        m_SkillHandler.RefreshSkills();
        World.SetTransitionVisible(false);
    }
    #endregion

    #region messages

    void ClearTransaction()
    {
        // Discards the local hero list and the bag's pending changes, then reloads hero items and
        // slots from the character.
        m_HeroItems.Clear();
        World.GetCharacter().GetItemBag().ResetChanges();
        HeroAnimation.ResetAnimation();
        InitHeroItems();
        InitHeroSlots();
    }

    void OnDlgNotEnoughSlotsTower()
    {
        // Reached by SendMessage from OnCloseEmptySlotShow. It opens the tower screen through the
        // pending-change check, and only when the character is not active.
        if (!World.GetCharacter().IsActive())
        {
            ScreenSaveData sd = new ScreenSaveData(EScreenID.tower);
            GotoWithCheckTransactionEx(sd);
        }
    }

    /// <summary>
    /// запрос о приёме участия в эпическом бусте (розовая магия)
    /// </summary>
    internal static void IsExistBoost_epic(ExistenceInfo req)
    {
        // Sets req.is_exist to true if any hero entry has the key "b_015", and otherwise leaves it
        // as the caller set it. The cast assumes the shared Instance is a MerchantHandler and
        // throws InvalidCastException otherwise.
        if (BaseScreenInventoryHandler.Instance != null)
        {
            MerchantHandler mh = (MerchantHandler)BaseScreenInventoryHandler.Instance;
            foreach (ValueItem itm in mh.m_HeroItems)
            {
                if (itm.m_item.key == "b_015")
                {
                    req.is_exist = true;
                    break;
                }
            }
        }
    }


    void OnResultUseBoost(object sender, EventArgs e)
    {
        // Refreshes the server's item list after a boost has been used; no callback follows.
        Packet p = new CurrentItemsPacket();
        ServerHandler.QueuePacket(p);
    }

    internal void AddHeroMagicDiscount(ItemHandler it)
    {
        // If changes are pending, a buy state is built for this item only when none exists yet, so
        // an older m_BuyState is kept, and the confirm dialog continues in OnEndTransactionBoost.
        // Otherwise the item is stored and used after the hero list has been committed.
        if (IsExistChanges())
        {
            if (m_BuyState == null && it != null)
            {
                m_BuyState = new ItemUseState(it.item, true);
                m_BuyState.itemView = it;
            }

            ShowDlg(new ButtonResultHandler(OnEndTransactionBoost), m_BuyState);
        }
        else
        {
            m_UseItem = it.item;
            DoTransactionWithClbOnDone(new EventHandler(OnSellIteAndUsemFromBag));
        }
    }


    void OnSellIteAndUsemFromBag(System.Object sender, System.EventArgs e)
    {
        // Unity treats a destroyed object as equal to null. Server callbacks can arrive after the
        // screen is gone, and this check stops them from touching its fields.
        if (this == null)
            return;
        World.PlayFx("ui_drink");
        List<Item> itms = new List<Item>();
        itms.Add(m_UseItem);
        // Uses the single stored item, then clears the field so that a later commit does not use
        // it again.
        ServerHandler.QueuePacket(new UseItemsPacket(itms), new EventHandler(OnResultUseBoost));
        m_UseItem = null;
    }


    void OnApplyBoostFromBag(System.Object sender, System.EventArgs e)
    {
        // Chain: refresh the current items, then Req2OnAB rebuilds the screen and asks for dealer
        // prices.
        if (this == null)
            return;
        CurrentItemsPacket req = new CurrentItemsPacket();
        ServerHandler.QueuePacket(req, new EventHandler(Req2OnAB));
    }

    void Req2OnAB(object sender, System.EventArgs e)
    {
        if (this == null)
            return;
        InitItems(null, null);
        Packet p = new DealerPricesPacket();
        ServerHandler.QueuePacket(p);
    }


    /// <summary>
    /// Double Click Handler
    /// </summary>
    /// <param name="sdc"></param>
    void OnItemDblclick(SlotInventoryPair sdc)
    {
        // Double-clicks do nothing while the character is active.
        if (World.GetCharacter().IsActive())
            return;
        if (sdc == null || sdc.Slots == null
            || sdc.Slots.GetItem() == null || sdc.Slots.GetItem().item == null)
            return;

        Item tempItem = sdc.Slots.GetItem().item;

        // The source inventory decides the move: bag items go to the merchant or the hero, hero
        // items go to the bag, and merchant items are bought.
        switch (sdc.Inventory.mItemHolder)
        {
            case ItemHolders.bag:
                if (tempItem.isBlocked)
                    return;
                InventorySlotPair mt = new InventorySlotPair();
                // Essences and ingredients are sold by dropping them on the merchant inventory.
                // PopHero takes them out of the hero list, and the bag records the move so
                // UnDoChanges can reset it.
                if (tempItem.placeHolder == EPlaceHolder.essence || tempItem.placeHolder == EPlaceHolder.ingredient)
                {
                    InventoryHandler inventory = RootMerchantInventory.GetComponent<InventoryHandler>();
                    PopHero(sdc.Slots.GetItem());
                    World.GetCharacter().GetItemBag().RegisterMovedItem(tempItem);
                    mt.Inventory = inventory;
                    mt.Slots = inventory.transform.GetComponentInChildren<SlotHandler>();
                    sdc.Slots.GetItem().OriginalLocalPosition = sdc.Slots.GetItem().transform.localPosition; // для анимации
                    sdc.Slots.GetItem().mOldParent = sdc.Slots.GetItem().transform.parent; // для анимации
                    sdc.Slots.GetItem().SetScaleOverride((sdc.Slots.GetItem().transform.GetComponentInChildren<UITexture>()).transform.localScale); // для анимации
                    // CheckDropTarget performs the drop, and moving an item onto the merchant side
                    // calls AddMerch, which credits the sale.
                    sdc.Slots.GetItem().CheckDropTarget(mt);
                    SlotHandler.DeselectAll();
                    return;
                }


                // This check comes after the essence case, so essences and ingredients can still
                // be sold while the timer runs.
                if (World.GetCharacter().HasActiveTimer()) //внутри подземелья
                {
                    return;
                }

                // Rejected before any move: a potion with the same key already in the bag, an
                // identical boost, an equip state other than valid (dialog 16), or a potion when
                // the count equals the limit.
                if (World.GetCharacter().GetItemBag().HasPotion(tempItem.key))
                {
                    Inventory.ShowItemRejectedDialog();
                    return;
                }
                if (tempItem.placeHolder == EPlaceHolder.boost && World.GetCharacter().GetItemBag().HasBoost(tempItem.key))
                {
                    Inventory.ShowItemRejectedDialog();
                    return;
                }

                if (tempItem.GetEquipState() != EEquipState.valid)
                {
                    DialogManager.ShowDialogWindowNGUI(16);
                    return;
                }


                if (tempItem.IsPotions() && World.GetCharacter() != null
                    && World.GetCharacter().GetPotionsCount() == World.GetCharacter().GetPotionsLimit())
                {
                    Inventory.ShowPotionsLimitDialog();
                    return;
                }

                // The first hero inventory that accepts the item gets it. If the drop fails,
                // AddHero registers the item again, because PopHero has already removed it from
                // m_HeroItems.
                foreach (InventoryHandler inventory in RootHeroInventory.InventoryHandlerList)
                {
                    if (inventory.IsItemAllowed(tempItem))
                    {
                        PopHero(sdc.Slots.GetItem());
                        mt.Inventory = inventory;
                        mt.Slots = inventory.transform.GetComponentInChildren<SlotHandler>();
                        sdc.Slots.GetItem().OriginalLocalPosition = sdc.Slots.GetItem().transform.localPosition; // для анимации
                        sdc.Slots.GetItem().mOldParent = sdc.Slots.GetItem().transform.parent; // для анимации
                        sdc.Slots.GetItem().SetScaleOverride((sdc.Slots.GetItem().transform.GetComponentInChildren<UITexture>()).transform.localScale); // для анимации
                        bool wasAdded = sdc.Slots.GetItem().CheckDropTarget(mt);
                        if (!wasAdded) AddHero(sdc.Slots.GetItem());
                        SlotHandler.DeselectAll();
                        return;
                    }

                }
                // If no hero inventory accepts the item, nothing changes.
                break;
            //---------------------------------------------------- 
            case ItemHolders.hero:
                InventorySlotPair mt2 = new InventorySlotPair();
                // Unequipping is only possible for items the bag accepts.
                if (m_Bag.IsItemAllowed(tempItem))
                {
                    int indx = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                    int indxItem = World.GetCharacter().GetItemBag().FindFreeSlot(indx, tempItem);
                    Debug.Log("index ==== " + indxItem + " " + tempItem.placeHolder);
                    // FindFreeSlot returns -1 when the bag is full. The move then goes ahead only
                    // if the bag holds an item of the same placeholder whose equip state is not
                    // req_level. Otherwise dialog 48 offers a way to the tower.
                    if (indxItem == -1)
                    {
                        bool isSuch = false;
                        bool isReqLevel = false;
                        foreach (Item item in World.GetCharacter().GetItemBag().BagSlots)
                        {
                            if (item == null)
                                continue;
                            if (item.placeHolder == tempItem.placeHolder)
                            {
                                EEquipState st = item.GetEquipState();
                                if (st == EEquipState.req_level)
                                {
                                    isReqLevel = true;
                                }
                                else
                                {
                                    isSuch = true;
                                    isReqLevel = false;
                                    break;
                                }
                            }
                        }

                        if (!isSuch)
                        {
                            DialogManager.ShowDialogWindowNGUI(48, new ButtonResultHandler(OnCloseEmptySlotShow));
                            return;
                        }
                        else if (isReqLevel)
                        {
                            DialogManager.ShowDialogWindowNGUI(16);
                            return;
                        }
                    }

                    PopHero(sdc.Slots.GetItem());
                    World.GetCharacter().GetItemBag().RegisterMovedItem(tempItem);
                    mt2.Inventory = m_Bag;
                    mt2.Slots = m_Bag.transform.GetComponentInChildren<SlotHandler>();
                    // Switches to the bag tab so the moved item can be seen.
                    mt2.Inventory.TabButtonOn();
                    sdc.Slots.GetItem().OriginalLocalPosition = sdc.Slots.GetItem().transform.localPosition; // для анимации
                    sdc.Slots.GetItem().mOldParent = sdc.Slots.GetItem().transform.parent; // для анимации
                    sdc.Slots.GetItem().SetScaleOverride((sdc.Slots.GetItem().transform.GetComponentInChildren<UITexture>()).transform.localScale); // для анимации
                    sdc.Slots.GetItem().CheckDropTarget(mt2);
                    SlotHandler.DeselectAll();
                    return;
                }
                break;

            //---------------------------------------------------- 

            case ItemHolders.merchant: //shop
                // Items that cannot be bought only explain why: key "b_015" shows dialog 240, and
                // any other item shows dialog 273 with its requirement text passed as the
                // "require" extra.
                if (!tempItem.canBuy)
                {
                    if (tempItem.key == "b_015")
                    {
                        WrapWndParams wwp = DialogManager.GetWndParams(240, null);
                        DialogManager.ShowDialogWindowNGUI(wwp);
                        return;
                    }
                    else
                    {
                        WrapWndParams wwp = DialogManager.GetWndParams(273, null);
                        string req = tempItem.GetRequirementText();
                        wwp.Extras = new Dictionary<string, object>();
                        wwp.Extras.Add("require", req);
                        DialogManager.ShowDialogWindowNGUI(wwp);
                        return;
                    }
                }
                else
                {
                    // Only req_level (dialog 16) and valid are handled; any other equip state does
                    // nothing.
                    EEquipState eps = tempItem.GetEquipState();
                    if (eps == EEquipState.req_level)
                    {
                        DialogManager.ShowDialogWindowNGUI(16);
                        return;
                    }
                    else if (eps == EEquipState.valid)
                    {
                        // The merchant inventory checks affordability first, and returns with no
                        // change if the item is too expensive.
                        if (!sdc.Inventory.CanAffordItem(tempItem)) return;
                        bool allisGood = true;
                        //проверка is weapon in bag, check change on weapon & second weapon
                        Item itm = World.GetCharacter().GetItemBag().GetItemAt(((int)tempItem.placeHolder) - 1, ItemContainer.equip);
                        if (itm != null)
                        {
                            SlotHandler shtemp = m_Bag.FindEmptyExpandedSlot();
                            if (shtemp == null)
                            {
                                allisGood = false;
                            }
                            else
                            {
                                //Show Bag
                                m_Bag.TabButtonOn();
                            }
                        }

                        //проверка на слоты в мешке
                        if (InventoryHandler.IsConsumableItem(tempItem)
                            && !tempItem.IsPotions())
                        {
                            // Consumables other than potions also need a free bag slot before
                            // their price is charged.
                            int indl = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                            int indexTo = World.GetCharacter().GetItemBag().FindFreeSlot(indl, tempItem);
                            if (indexTo == -1)
                            {
                                allisGood = false;
                            }
                        }


                        InventorySlotPair mt3 = new InventorySlotPair();

                        // Consumables stay on sale: the merchant slot keeps its icon, and a clone
                        // that shares the same Item object is what gets dropped onto the hero
                        // side.
                        if (InventoryHandler.IsConsumableItem(tempItem))
                        {
                            GameObject ss = (GameObject)Instantiate(sdc.Slots.GetItem().gameObject); //дублирую ее 
                            ss.name = sdc.Slots.GetItem().gameObject.name;
                            ItemHandler newIt = ss.GetComponent<ItemHandler>();
                            newIt.IsDragging = false;
                            newIt.StartHolder = sdc.Slots.GetItem().StartHolder;
                            newIt.CurrHolder = sdc.Slots.GetItem().CurrHolder;
                            newIt.item = sdc.Slots.GetItem().item;
                            ss.transform.parent = sdc.Slots.GetItem().transform.parent;
                            ss.transform.localScale = sdc.Slots.GetItem().transform.localScale;
                            ss.transform.localPosition = sdc.Slots.GetItem().transform.localPosition;
                            InventoryHandler ih = m_Bag;
                            // The target is the bag, or the magic inventory when the bag refuses
                            // the item. Potions use the hero inventory that RootHeroInventory
                            // finds for them, if there is one.
                            if (!ih.IsItemAllowed(tempItem)) ih = m_Magic;

                            if (tempItem.IsPotions())
                            {
                                // The clone is destroyed before each early return so no stray copy
                                // stays in the merchant slot.
                                if (World.GetCharacter().HasActiveTimer())
                                {
                                    Destroy(ss);
                                    return;
                                }

                                if (World.GetCharacter() != null && World.GetCharacter().GetPotionsCount() == World.GetCharacter().GetPotionsLimit())
                                {
                                    Destroy(ss);
                                    Inventory.ShowPotionsLimitDialog();
                                    return;
                                }

                                InventoryHandler inv = RootHeroInventory.FindInventoryFor(tempItem);
                                if (inv != null)
                                    ih = inv;
                            }

                            mt3.Inventory = ih;
                            mt3.Slots = ih.transform.GetComponentInChildren<SlotHandler>();
                            newIt.OriginalLocalPosition = sdc.Slots.GetItem().transform.localPosition; // для анимации
                            newIt.mOldParent = sdc.Slots.GetItem().transform.parent; // для анимации
                            newIt.SetScaleOverride((sdc.Slots.GetItem().transform.GetComponentInChildren<UITexture>()).transform.localScale); // для анимации
                            bool wasAdded = newIt.CheckDropTarget(mt3);
                            SlotHandler.DeselectAll();
                            // The price is charged only when the slot checks passed and the clone
                            // was dropped. Passing false makes OnRetrunItemInStore subtract the
                            // merchant price.
                            if (allisGood && wasAdded)
                            {
                                OnRetrunItemInStore(tempItem, false);
                            }
                        }
                        else
                        {
                            if (World.GetCharacter().HasActiveTimer()) //внутри подземелья
                            {
                                return;
                            }

                            // Non-consumables go to the hero inventory that RootHeroInventory
                            // finds for them; if none is found, nothing happens.
                            InventoryHandler inv = RootHeroInventory.FindInventoryFor(tempItem);

                            if (inv != null)
                            {
                                SlotHandler sh = inv.FindEmptyExpandedSlot();
                                // With no free expanded slot, an amulet only switches to the magic
                                // tab. Any other item needs a free bag slot, or dialog 48 opens.
                                if (sh == null)
                                {
                                    if (tempItem.placeHolder == EPlaceHolder.amulet)
                                    {
                                        m_Magic.TabButtonOn();
                                    }
                                    else
                                    {
                                        int indx = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                                        int indxItem = World.GetCharacter().GetItemBag().FindFreeSlot(indx, tempItem);
                                        if (indxItem == -1)
                                        {
                                            DialogManager.ShowDialogWindowNGUI(48, new ButtonResultHandler(OnCloseEmptySlotShow));
                                            return;
                                        }
                                    }
                                }
                                // The handler is taken before the drop and given to PopMerch after
                                // a successful drop. PopMerch removes it from m_MerchantItems and
                                // charges its price.
                                ItemHandler itemTemp = sdc.Slots.GetItem();
                                mt3.Inventory = inv;
                                mt3.Slots = inv.transform.GetComponentInChildren<SlotHandler>();
                                sdc.Slots.GetItem().OriginalLocalPosition = sdc.Slots.GetItem().transform.localPosition; // для анимации
                                sdc.Slots.GetItem().mOldParent = sdc.Slots.GetItem().transform.parent; // для анимации
                                sdc.Slots.GetItem().SetScaleOverride((sdc.Slots.GetItem().transform.GetComponentInChildren<UITexture>()).transform.localScale); // для анимации
                                bool wasAdded = sdc.Slots.GetItem().CheckDropTarget(mt3);
                                if (wasAdded)
                                {
                                    PopMerch(itemTemp);
                                }
                                SlotHandler.DeselectAll();
                            }
                        }

                    }
                }
                break;
            default:
                break;
        }

    }

    bool OnCloseEmptySlotShow(System.Object sender, EButton e)
    {
        // Only the Tower button acts. It forwards OnDlgNotEnoughSlotsTower to the dialog board or,
        // if there is none, to the workshop panel. Returning true for every button tells the
        // dialog to close.
        if (e == EButton.Tower)
        {
            GameObject dlg = GameObject.Find(PanelNames.DialogBoard());
            if (dlg != null)
            {
                dlg.SendMessage("OnDlgNotEnoughSlotsTower");
            }
            else
            {
                dlg = GameObject.Find(PanelNames.GuiWorkshop());
                if (dlg != null)
                {
                    dlg.SendMessage("OnDlgNotEnoughSlotsTower");
                }
            }
        }
        return true;
    }

    #endregion

    #region public methods

    /// <summary>
    /// Диалог оповещение о том что есть какие либо покупки
    /// </summary>
    /// <param name="dlg_rez">вывходное событие</param>
    /// <param name="par">параметр</param>
    void ShowDlg(ButtonResultHandler dlg_rez, System.Object par)
    {
        // At most one confirm dialog exists. If one is already open, this returns without calling
        // dlg_rez.
        if (this == null)
            return;
        GameObject find = GameObject.Find(PanelNames.ConfirmDialog());
        if (find != null) return;

        // соберем список покупок для диалога
        List<Item> itemAdd = GetListReturnItemsFromMerch();
        // itemAdd ends up holding all merchant items taken in this session, equipped or not;
        // itemReturn holds the items sold to the merchant.
        List<Item> itemReturn = GetListReturnItemsToMerch();
        List<Item> listBoost = GetListReturnItems();
        itemAdd.AddRange(listBoost);
        int count = itemAdd.Count + itemReturn.Count;  // посчитаем список покупок

        // More than four entries, or an active character, selects the large dialog. For example,
        // three bought items and two sold ones make 5 and pick GUIConfirmTransaction.
        string path = count > 4 || World.GetCharacter().IsActive() ? "GUIConfirmTransaction" : "GUIConfirmTransactionSmall";
        // With nothing to confirm, the callback is answered at once with No, which its handler
        // treats as undo or leave. When dlg_rez is null, the dialog is still built.
        if (itemAdd.Count + itemReturn.Count + listBoost.Count == 0 && dlg_rez != null)
        {
            dlg_rez(par, EButton.No);
            return;
        }

        bool use = !World.GetCharacter().IsActive();
        GameObject go = World.LoadGuiObjectWithSnap(path, PanelNames.ConfirmDialog(), use, true);
        Vector3 oldPos = go.transform.localPosition;
        oldPos.z -= 6;
        go.transform.localPosition = oldPos;
        TransactionDlgHandler tdh = go.GetComponent<TransactionDlgHandler>();
        // расчитаем цену которую нужно будет заплатить
        int[] prices = new int[3];
        // The dialog total is a copy, so adding the pending boost below does not change m_Prices.
        prices[0] = m_Prices[0];
        prices[1] = m_Prices[1];

        // A buy state that is a purchase (useItem false) adds its item's price, with the third
        // component added into index 1. m_Prices {-100, 0} and item prices {50, 2, 1} give {-50,
        // 3}.
        if (par != null && par is ItemUseState)
        {
            ItemUseState tsbh = (ItemUseState)par;
            if (tsbh.useItem == false)
            {
                prices[0] += tsbh.Item.prices[0];
                prices[1] += tsbh.Item.prices[1];
                prices[1] += tsbh.Item.prices[2];
            }
        }

        m_LabelSum.text = CostFormatter.FormatCost(prices);
        // When FormatCost yields empty text, the total is rebuilt by adding the price of each item
        // in itemAdd, again with the third component added into index 1.
        if (m_LabelSum.text == string.Empty)
        {
            for (int i = 0; i < itemAdd.Count; i++)
            {
                prices[0] += itemAdd[i].prices[0];
                prices[1] += itemAdd[i].prices[1];
                prices[1] += itemAdd[i].prices[2];
            }
            m_LabelSum.text = CostFormatter.FormatCost(prices);
        }
        // итоговый ценник -->m_LabelSum
        tdh.Init(itemAdd, itemReturn, m_LabelSum.text, dlg_rez, par);
    }

    /// <summary>
    /// перехожу на следующий экран а также проверяю транзакцию 
    /// </summary>
    /// <param name="sd"></param>
    internal override void GotoWithCheckTransaction(ScreenSaveData sd)
    {
        // The target is stored before the check. The dialog receives it as its parameter, and
        // CheckTransactionOnGotoNewScreen handles the answer.
        m_NextScreen = sd;
        if (IsExistChanges())
        {
            ShowDlg(new ButtonResultHandler(CheckTransactionOnGotoNewScreen), sd);
        }
        else
        {
            SaveHeroItemsAndGo();
        }
    }


    void SaveHeroItemsAndGo()
    {
        // Ids are corrected before sending. A copy of the list is sent, so later edits to
        // m_HeroItems do not change what was sent.
        Inventory.CorrectAllItemsIDs(m_HeroItems);
        List<ValueItem> lst = new List<ValueItem>();
        lst.AddRange(m_HeroItems);
        Inventory.SendHeroItems(lst, new EventHandler(OnFilterWep));
    }


    void OnFilterWep(object sender, System.EventArgs e)
    {
        // The next screen opens only after the item list has been fetched again.
        if (this == null)
            return;
        Packet p = new CurrentItemsPacket();
        ServerHandler.QueuePacket(p, new EventHandler(OnFilterWep2));
    }


    void OnFilterWep2(object sender, System.EventArgs e)
    {
        if (this == null)
            return;
        //после обработки транзакции переходим на другой экран
        World.ShowScreenWithTag(m_NextScreen.ScreenID, new ScreenSaveData(), m_NextScreen.State);
        // Reset so that a later navigation without a new target does not reopen this screen.
        m_NextScreen = new ScreenSaveData(EScreenID.invalid);
    }


    /// <summary>
    /// обновляем сумму покупки
    /// </summary>
    internal override void UpdateSum()
    {
        if (this == null)
            return;
        // Before Start, m_Prices is null, and the label may be unassigned, so both are checked.
        if (m_LabelSum != null && m_Prices != null)
        {
            m_LabelSum.text = CostFormatter.FormatCost(m_Prices);
        }
    }

    /// <summary>
    /// Проверяем транзакций, есть ли хоть адна покупка торговца, которая должна быть проведена
    /// </summary>
    /// <returns>true - есть транзакции</returns>
    internal override bool IsExistChanges()
    {
        // A merchant entry counts as a change when it has left its start holder. Entries with null
        // items are skipped in all three loops.
        foreach (ValueItem itm in m_MerchantItems)
        {
            if (itm.m_item == null)
                continue;
            if (itm.m_CurrentHolder != itm.m_StartHolder)
            {
                return true;
            }
        }

        foreach (ValueItem itm in m_HeroItems)
        {
            if (itm.m_item == null)
                continue;
            // A hero entry counts when it came from the merchant or its item has no id yet,
            // whatever its current holder is.
            if (itm.m_StartHolder == ItemHolders.merchant || itm.m_item.HasNoId())
            {
                return true;
            }
        }

        foreach (KeyValuePair<string, ValueItem> item in m_BuyMagicPotions)
        {
            if (item.Value.m_item == null)
                continue;
            // A potion or boost entry counts when it started at the merchant, even if it was
            // dropped back.
            if (item.Value.m_StartHolder == ItemHolders.merchant)
            {
                return true;
            }
        }


        return false;
    }
    #endregion

    #region Add in list items from store/ bag / magicbar

    List<string> GetListItemsOnMerch()
    {
        // Names of merchant items now on the hero, built by BuyAndUseItemPacket.BuildItemNames,
        // followed by the JSON of merchant potions now on the hero. StartBuyTransaction passes
        // this as the fifth list of the Transaction.
        List<string> rez = new List<string>();
        List<Item> lst = new List<Item>();
        foreach (ValueItem itm in m_HeroItems)
        {
            if (itm.m_CurrentHolder == ItemHolders.hero && itm.m_StartHolder == ItemHolders.merchant)
            {
                lst.Add(itm.m_item);
            }
        }
        if (lst.Count > 0)
        {
            rez.AddRange(BuyAndUseItemPacket.BuildItemNames(lst));
        }

        lst.Clear();
        if (lst.Count > 0)
        {
            rez.AddRange(BuyAndUseItemPacket.BuildItemNames(lst));
        }
        lst.Clear();
        foreach (KeyValuePair<string, ValueItem> item in m_BuyMagicPotions)
        {
            if (item.Value.m_item == null)
                continue;
            if (item.Value.m_StartHolder == ItemHolders.merchant)
            {
                if (item.Value.m_CurrentHolder == ItemHolders.hero)
                {
                    rez.Add(item.Value.m_item.ToJson(0));
                }
            }
        }
        return rez;
    }

    List<Item> GetListItemsOnHeroFromBag()
    {
        // Items moved from the bag onto the hero (start none, current hero).
        // OnConfirmBoostUseWithBag uses them together with the boost.
        List<Item> rez = new List<Item>();
        foreach (ValueItem itm in m_HeroItems)
        {
            if (itm.m_CurrentHolder == ItemHolders.hero && itm.m_StartHolder == ItemHolders.none)
            {
                rez.Add(itm.m_item);
            }
        }
        return rez;
    }

    List<string> GetListItemsFromHero()
    {
        // Same filter as GetListItemsOnHeroFromBag, but returns ids for the Transaction.
        List<string> rez = new List<string>();
        foreach (ValueItem itm in m_HeroItems)
        {
            if (itm.m_CurrentHolder == ItemHolders.hero && itm.m_StartHolder == ItemHolders.none)
            {
                rez.Add(itm.m_item.id);
            }
        }
        return rez;
    }

    List<string> GetListItemsFromMerch()
    {
        // Ids of items taken off the hero and not placed anywhere (start hero, current none).
        List<string> rez = new List<string>();
        foreach (ValueItem itm in m_HeroItems)
        {
            if (itm.m_CurrentHolder == ItemHolders.none && itm.m_StartHolder == ItemHolders.hero)
            {
                rez.Add(itm.m_item.id);
            }
        }
        return rez;
    }


    List<Item> GetListReturnItemsFromMerch()
    {
        // Merchant items taken in this session but not equipped, plus merchant potions and boosts
        // with no current holder.
        List<Item> rez = new List<Item>();
        foreach (ValueItem itm in m_HeroItems)
        {
            if (itm.m_item == null)
                continue;
            if (itm.m_StartHolder == ItemHolders.merchant && itm.m_CurrentHolder == ItemHolders.none)
            {
                rez.Add(itm.m_item);
            }
        }
        foreach (KeyValuePair<string, ValueItem> item in m_BuyMagicPotions)
        {
            if (item.Value.m_item == null)
                continue;
            if (item.Value.m_StartHolder == ItemHolders.merchant)
            {
                if (item.Value.m_CurrentHolder == ItemHolders.none)
                {
                    rez.Add(item.Value.m_item);
                }
            }
        }
        return rez;
    }


    List<Item> GetListReturnItems()
    {
        // Merchant items taken in this session and now on the hero, plus the matching potion and
        // boost entries.
        List<Item> rez = new List<Item>();
        foreach (ValueItem itm in m_HeroItems)
        {
            if (itm.m_item == null)
                continue;
            if (itm.m_StartHolder == ItemHolders.merchant && itm.m_CurrentHolder == ItemHolders.hero)
            {
                rez.Add(itm.m_item);
            }
        }
        foreach (KeyValuePair<string, ValueItem> item in m_BuyMagicPotions)
        {
            if (item.Value.m_item == null)
                continue;
            if (item.Value.m_StartHolder == ItemHolders.merchant)
            {
                if (item.Value.m_CurrentHolder == ItemHolders.hero)
                {
                    rez.Add(item.Value.m_item);
                }
            }
        }

        return rez;
    }

    /// <summary>
    /// that from merchant return item
    /// </summary>
    /// <returns>list Item from store (valuable)</returns>
    List<Item> GetListReturnItemsToMerch()
    {
        // Every merchant entry that did not start at the merchant is an item the hero sold.
        // StartBuyTransaction and ShowDlg list them by id and item.
        List<Item> rez = new List<Item>();
        foreach (ValueItem itm in m_MerchantItems)
        {
            if (itm.m_item == null)
                continue;
            if (itm.m_StartHolder != ItemHolders.merchant)
            {
                rez.Add(itm.m_item);
            }
        }
        return rez;
    }
    #endregion


    void OnBack()
    {
        // Listeners are told before the check, whatever the outcome.
        if (m_OnBack != null)
            m_OnBack(null, null);

        // Pending changes ask first. Otherwise the hero items are committed and the screen goes
        // back through OnChangeScreen.
        if (IsExistChanges())
            ShowDlg(new ButtonResultHandler(OnEndTransaction2), null);
        else
        {
            DoTransactionWithClbOnDone(new EventHandler(OnChangeScreen));
        }
    }


    internal void OnClose(EventHandler clb)
    {
        // Without a callback this behaves like the back button. With one, the item list is fetched
        // first, and OnCacheItems decides after that.
        closeClb = clb;
        if (closeClb == null)
        {
            OnBack();
            return;
        }
        Packet p = new CurrentItemsPacket();
        ServerHandler.QueuePacket(p, new EventHandler(OnCacheItems));

    }


    void OnCacheItems(object sender, EventArgs e)
    {
        // The check runs against freshly fetched items. With no changes, the callback is invoked
        // once and cleared.
        if (IsExistChanges())
        {
            ShowDlg(new ButtonResultHandler(OnEndTransaction2OK), null);
        }
        else
        {
            if (closeClb != null)
            {
                closeClb(null, null);
                closeClb = null;
            }
        }
    }


    bool OnEndTransaction2OK(System.Object sender, EButton bt)
    {
        // Each button ends in OnExitConfirmed, which unlocks the UI, fetches items and then runs
        // closeClb. No reverts first. Yes commits first. Back keeps the changes and reloads the
        // shop tabs.
        switch (bt)
        {
            case EButton.No: //no
                UnDoChanges();
                OnExitConfirmed(null, null);
                break;
            case EButton.Yes: //yes
                UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
                disObj.DisableElements(true);
                World.RemoveCloseRequested(new ConditionCheck(GoToCheckTransactionFromClosedCharStats));
                StartBuyTransaction(new EventHandler(OnExitConfirmed), null);
                break;
            case EButton.Back: //
                OnExitConfirmed(null, null);
                InitBagItems();
                break;
        }
        return true;
    }


    /// <summary>
    /// transition to a new screen
    /// </summary>
    void OnChangeScreen(System.Object sender, EventArgs e)
    {
        // The refresh is requested only when DoTransactionWithClbOnDone has flagged that the hero
        // list was sent. Going back is skipped while a modal dialog is open.
        if (this == null)
            return;
        if (BaseScreenHandler.UpdateItemsFromServer)
        {
            BaseScreenHandler.UpdateItemsFromServer = false;
            Packet p = new CurrentItemsPacket();
            ServerHandler.QueuePacket(p);
        }
        if (!ScreenBase.isActiveModalDialog)
        {
            World.GoBackScreen();
        }
    }


    void DoTransactionWithClbOnDone(EventHandler ev)
    {
        // Duplicates are removed and ids corrected before sending. Only a successful SendHeroItems
        // sets the flag that makes OnChangeScreen fetch items again.
        Inventory.RemoveDuplicateHeroItems(m_HeroItems);
        Inventory.CorrectAllItemsIDs(m_HeroItems);
        List<ValueItem> lst = new List<ValueItem>();
        lst.AddRange(m_HeroItems);
        if (Inventory.SendHeroItems(lst, ev))
        {
            BaseScreenHandler.UpdateItemsFromServer = true;
        }
    }


    /// <summary>
    /// Run check transaction / tesk before to change screen
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="bt"></param>
    bool OnEndTransaction2(System.Object sender, EButton bt)
    {
        // No reverts and leaves at once. Yes locks the UI, drops the close check so the dialog is
        // not shown twice, commits, and leaves once OnLeaveDialogDone has its refresh reply. Back
        // stays.
        switch (bt)
        {
            case EButton.No: //no
                UnDoChanges();
                World.GoBackScreen();
                break;
            case EButton.Yes: //yes
                UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
                disObj.DisableElements(true);
                World.RemoveCloseRequested(new ConditionCheck(GoToCheckTransactionFromClosedCharStats));
                StartBuyTransaction(new EventHandler(OnLeaveDialogDone), null);
                break;
            case EButton.Back: //
                break;
        }
        return true;
    }

    /// <summary>
    /// Закрыть окно с попыткой вернуть все покупки
    /// </summary>
    internal void OnExitConfirmed(object sender, System.EventArgs e)
    {
        if (this == null)
            return;
        // Unlocks the UI, then fetches items. OnDoneTransactionByCancel runs closeClb and rebuilds
        // the hero items.
        UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
        disObj.DisableElements(false);
        RequestCurrentItems(new EventHandler(OnDoneTransactionByCancel));
    }


    void OnDoneTransactionByCancel(object sender, EventArgs e)
    {
        if (closeClb != null)
        {
            closeClb(null, null);
            closeClb = null;
        }
        InitHeroItems();
    }


    internal void OnLeaveDialogDone(System.Object sender, EventArgs e)
    {
        if (this == null)
            return;
        // The refresh is queued before the UI is unlocked, and the screen goes back only when the
        // reply arrives. OnDone recognises this delegate and skips its own refresh.
        RequestCurrentItems(new EventHandler(OnEndTransaction3OnDone));
        UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
        disObj.DisableElements(false);
    }


    void OnEndTransaction3OnDone(object sender, EventArgs e)
    {
        World.GoBackScreen();
    }


    /// <summary>
    /// обработать транзакцию без последующей смены экрана
    /// </summary>
    internal void OnDialogBuyDone(System.Object sender, EventArgs e)
    {
        // Commits without leaving: fetches items with no callback and unlocks the UI.
        RequestCurrentItems(null);
        UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
        disObj.DisableElements(false);
    }


    /// <summary>
    /// Пересчитать цену при перемещении предмета
    /// </summary>
    /// <param name="itm">предмет</param>
    /// <param name="to_merch">если ложь, то перемещение из торговца в пользователю</param>
    void OnRetrunItemInStore(Item itm, bool to_merch)
    {
        // Moving to the merchant: an item with no id, one taken in this session, refunds its
        // price, while any other item is sold for its sell cost. The third component also goes
        // into SetMoneyTwo. Sell costs {30, 1, 2} add 30 to m_Prices[0], 3 to m_Prices[1], the
        // array to money, and 2 to money two.
        if (to_merch)//в торговец
        {
            if (itm.HasNoId())
            {
                m_Prices[0] += itm.prices[0];
                m_Prices[1] += itm.prices[1];
                m_Prices[1] += itm.prices[2];
                World.GetCharacter().ChangeMoney(itm.prices, AmountOperation.Add2);
                World.GetCharacter().SetMoneyTwo(World.GetCharacter().GetMoneyTwo() + itm.prices[2]);
            }
            else
            {
                m_Prices[0] += itm.sellCosts[0];
                m_Prices[1] += itm.sellCosts[1];
                m_Prices[1] += itm.sellCosts[2];
                World.GetCharacter().ChangeMoney(itm.sellCosts, AmountOperation.Add2);
                World.GetCharacter().SetMoneyTwo(World.GetCharacter().GetMoneyTwo() + itm.sellCosts[2]);
            }
        }
        else if (itm.SecondaryHolders() == ItemHolders.merchant)//s торговца
        {
            m_Prices[0] -= itm.prices[0];
            m_Prices[1] -= itm.prices[1];
            m_Prices[1] -= itm.prices[2];
            World.GetCharacter().ChangeMoney(itm.prices, AmountOperation.substract);
            World.GetCharacter().SetMoneyTwo(World.GetCharacter().GetMoneyTwo() - itm.prices[2]);
        }
        else
        {
            m_Prices[0] -= itm.sellCosts[0];
            m_Prices[1] -= itm.sellCosts[1];
            m_Prices[1] -= itm.sellCosts[2];
            World.GetCharacter().ChangeMoney(itm.sellCosts, AmountOperation.substract);
            World.GetCharacter().SetMoneyTwo(World.GetCharacter().GetMoneyTwo() - itm.sellCosts[2]);
        }
        UpdateSum();
    }


    #region хендлеры старого пода

    /// <summary>
    /// Новый итем переносится на торговца
    /// </summary>
    /// <param name="it"> объект</param>
    internal void PopMerch(ItemHandler it)
    {
        // Holders are recorded first because OnRetrunItemInStore reads SecondaryHolders to choose
        // between price and sell cost.
        it.item.SecondaryHolders(it.StartHolder);
        it.item.PrimaryHolders(it.CurrHolder);


        // Boosts and potions keep their merchant entry. Other items are removed from the list by
        // reference, by building a new list without them.
        if (it.item.placeHolder == EPlaceHolder.boost || it.item.placeHolder == EPlaceHolder.potions)
        {
        }
        else if (m_MerchantItems != null)
        {
            List<ValueItem> lst = new List<ValueItem>();
            for (int i = 0; i < m_MerchantItems.Count; i++)
            {
                if (m_MerchantItems[i].m_item != it.item)
                {
                    lst.Add(m_MerchantItems[i]);
                }
            }
            m_MerchantItems = lst;
        }

        OnRetrunItemInStore(it.item, false);
        m_SkillHandler.RefreshSkills();

    }


    /// <summary>
    /// Итем переносится из персонажья
    /// </summary>
    /// <param name="it"></param>
    internal void PopHero(ItemHandler it)
    {
        // Records the holders and removes one matching entry, searching from the end. It also
        // removes the item from the character. Money is not touched here.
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
        OnInitHeroItems();
    }


    /// <summary>
    /// Add merch from merch
    /// </summary>
    /// <param name="fr">объект</param>
    internal void AddMerch(ItemScreenContext fr)
    {
        ItemHandler it = fr.Handler;

        // Holders are recorded first, so the new entry's start holder is the handler's
        // StartHolder, and its current holder is the merchant. The sale is then credited with
        // to_merch set to true.
        it.item.SecondaryHolders(it.StartHolder);
        it.item.PrimaryHolders(it.CurrHolder);

        if (m_MerchantItems != null)
        {
            ValueItem vl;
            vl = new ValueItem();
            vl.m_item = it.item;
            vl.m_CurrentHolder = ItemHolders.merchant;
            vl.m_StartHolder = it.item.SecondaryHolders();
            m_MerchantItems.Add(vl);
        }
        OnRetrunItemInStore(it.item, true);
        m_SkillHandler.RefreshSkills();
    }


    bool OnBoostFromHeroDlg(System.Object sender, EButton bt)
    {
        // Ok keeps the item: it is added as a hero item and its view destroyed. Any other button
        // returns it: an item with no earlier holder goes back to the first free bag slot, and one
        // from the merchant refunds its price.
        if (sender != null && sender is ItemUseState)
        {
            ItemUseState st = (ItemUseState)sender;
            if (st.itemView != null)
            {
                Item itm = st.itemView.item;
                if (bt == EButton.Ok)
                {
                    AddHeroItem(st.itemView);
                    Destroy(st.itemView.gameObject);
                }
                else
                {
                    if (st.Item.SecondaryHolders() == ItemHolders.none)
                    {
                        int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                        int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, st.Item);
                        if (ind_get != -1)
                        {
                            World.GetCharacter().GetItemBag().SetItemAt(st.Item, ItemContainer.bag, ind_get);
                            InitHeroItems();
                        }
                    }
                    if (st.Item.SecondaryHolders() == ItemHolders.merchant && itm != null)
                    {
                        m_Prices[0] += itm.prices[0];
                        m_Prices[1] += itm.prices[1];
                        m_Prices[1] += itm.prices[2];
                        World.GetCharacter().ChangeMoney(itm.prices, AmountOperation.Add2);
                        World.GetCharacter().SetMoneyTwo(World.GetCharacter().GetMoneyTwo() + itm.prices[2]);
                        UpdateSum();
                    }
                }
                if (st.Item.SecondaryHolders() == ItemHolders.merchant)
                {
                    Destroy(st.itemView.gameObject);
                }
            }
        }
        return true;
    }


    void AddHeroItem(ItemHandler it)
    {
        // An existing entry for the same item, meaning the same object or the same id other than
        // "0", is replaced in place. Consumables are exempt, so several of them can be listed.
        if (m_HeroItems != null)
        {
            ValueItem vi;
            vi = new ValueItem();
            vi.m_item = it.item;
            vi.m_CurrentHolder = it.CurrHolder;
            vi.m_StartHolder = it.StartHolder;
            for (int i = 0; i < m_HeroItems.Count; i++)
            {
                ValueItem cur = m_HeroItems[i];
                bool isSame = cur.m_item == it.item || (cur.m_item.id == it.item.id && cur.m_item.id != "0");
                if (isSame && !InventoryHandler.IsConsumableItem(cur.m_item))
                {
                    if (World.UseDebugLog)
                    {
                        Debug.Log("AddHero  0 return;" + it.item.id + " " + cur.m_item.id);
                    }
                    m_HeroItems[i] = vi;
                    return;
                }
            }
            bool contains = false;
            for (int i = 0; i < m_HeroItems.Count; i++)
            {
                if (m_HeroItems[i].m_item == it.item && !InventoryHandler.IsConsumableItem(it.item))
                {
                    contains = true;
                    break;
                }
                if (it.item.id != "0")
                {
                    if (m_HeroItems[i].m_item.id == it.item.id && !InventoryHandler.IsConsumableItem(it.item))
                    {
                        contains = true;
                        break;
                    }
                }
            }
            if (World.UseDebugLog)
            {
                Debug.Log("-------------------- AddHero  contains " + contains);
            }
            // New entries are appended. An item with no holder that is not in the bag is placed in
            // the first free bag slot. If the bag is full, the method returns before
            // OnInitHeroItems.
            if (!contains)
            {
                m_HeroItems.Add(vi);
                if (vi.m_item.SecondaryHolders() == ItemHolders.none && vi.m_item.PrimaryHolders() == ItemHolders.none
                    && !World.GetCharacter().GetItemBag().HasItem(vi.m_item))
                {
                    int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                    int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, vi.m_item);
                    if (ind_get == -1)
                        return;
                    World.GetCharacter().GetItemBag().SetItemAt(vi.m_item, ItemContainer.bag, ind_get);
                }
            }
        }
        OnInitHeroItems();
    }


    /// <summary>
    /// Add "hero" to merchant list
    /// </summary>
    /// <param name="it">объект</param>
    internal override void AddHero(ItemHandler it)
    {
        it.item.SecondaryHolders(it.StartHolder);
        it.item.PrimaryHolders(it.CurrHolder);
        // A shield or magic item dropped onto the hero is sent to the server at once instead of
        // waiting as a pending change.
        if ((it.item.IsShield() || it.item.IsMagic()))
        {
            if (it.CurrHolder == ItemHolders.hero)
            {
                // Only one such drop is handled at a time: ItemHandler.DraggingItem is set here
                // and checked first.
                if (ItemHandler.DraggingItem != null)
                    return;
                // create list
                List<Item> l = new List<Item>();
                l.Add(it.item);

                ItemHandler.DraggingItem = it;
                // An item with no id is bought and used, and its price is added to the sum. An
                // item with an id is only used. Both replies go to ItemHandler.OnDragReleased.
                if (it.item.HasNoId())
                {
                    m_Prices[0] += it.item.prices[0];
                    m_Prices[1] += it.item.prices[1];
                    m_Prices[1] += it.item.prices[2];
                    UpdateSum();
                }

                if (it.item.HasNoId())
                {
                    ServerHandler.QueuePacket(new BuyAndUseItemPacket(l), new EventHandler(ItemHandler.OnDragReleased));
                }
                else
                {
                    ServerHandler.QueuePacket(new UseItemsPacket(l), new EventHandler(ItemHandler.OnDragReleased));
                }
                return;
            }
        }
        AddHeroItem(it);
    }
    #endregion

    internal override void CalculateSumm(bool item_from_merch, int[] itm_price)
    {
        // Adds the first two price components. item_from_merch is not read.
        m_Prices[0] += itm_price[0];
        m_Prices[1] += itm_price[1];
        UpdateSum();
    }

    #region //EVENTS

    void OnRecvatItemsUpdate(object sender, System.EventArgs e)
    {
        if (this == null)
            return;
        // Opens the merchant dialog for the current buy state; OnConfirmBoostUse handles the
        // answer.
        Inventory.ShowMerchantDialog(new ButtonResultHandler(OnConfirmBoostUse), m_BuyState);
    }


    /// <summary>
    /// выполнить транзакцию покупки предметов
    /// </summary>
    /// <param name="bt">событие нажатия</param>
    /// <returns>true - закрыть окно, false - не закрывать</returns>
    bool OnEndTransactionBoost(System.Object sender, EButton bt)
    {
        // The sender is the ItemUseState passed to ShowDlg. No reverts and reloads. Yes commits
        // everything except the boost itself, which OnBuyBoostDone buys afterwards, and zeroes the
        // sum at once.
        if (sender != null && sender is ItemUseState)
        {

            m_BuyState = (ItemUseState)sender;
            switch (bt)
            {
                case EButton.No: //no
                    UnDoChanges();
                    InitItems(null, null);
                    break;
                case EButton.Yes: //yes
                    Item itm = null;
                    if (m_BuyState != null)
                    {
                        itm = m_BuyState.Item;
                    }
                    StartBuyTransaction(new EventHandler(OnBuyBoostDone), itm);
                    m_Prices[0] = 0;
                    m_Prices[1] = 0;
                    m_Prices[2] = 0;
                    UpdateSum();
                    break;
                case EButton.Back: //
                    // Back reverts only in two cases: a boost taken from the merchant that was
                    // never placed, and an unplaced boost that has an id and no holder.
                    if (m_BuyState.Item.PrimaryHolders() == ItemHolders.none && m_BuyState.Item.SecondaryHolders() == ItemHolders.merchant)
                    {
                        if (m_BuyState.Item.placeHolder == EPlaceHolder.boost)
                            UnDoChanges();

                        UpdateSum();
                    }
                    if (m_BuyState.Item.PrimaryHolders() == ItemHolders.none && m_BuyState.Item.SecondaryHolders() == ItemHolders.none && m_BuyState.Item.placeHolder == EPlaceHolder.boost && !m_BuyState.Item.HasNoId())
                    {
                        UnDoChanges();
                    }
                    break;
            }
        }
        return true;
    }


    void OnEndTransaction2OnDone(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // Commits the pending changes, then continues with the boost purchase in OnBuyBoostDone.
        StartBuyTransaction(new EventHandler(OnBuyBoostDone), null);
    }


    void OnBuyBoostDone(object sender, EventArgs e)
    {
        // Goes on as if Ok had been pressed for the stored buy state.
        OnPurchaseItems(m_BuyState, EButton.Ok);
    }


    void ApplyBoostFromBagToHero(ItemUseState st)
    {
        // A null state is ignored. Pending changes are confirmed first in
        // OnEndPurchaseBoostToSlot; otherwise the boost is used directly.
        if (st == null)
            return;
        if (IsExistChanges())
        {
            ShowDlg(new ButtonResultHandler(OnEndPurchaseBoostToSlot), st);
        }
        else
        {
            List<Item> ss = new List<Item>();
            ss.Add(st.Item);
            ServerHandler.QueuePacket(new UseItemsPacket(ss), new EventHandler(OnBoostApplied));
        }
    }


    void OnBoostApplied(object sender, EventArgs e)
    {
        if (this == null)
            return;
        ServerHandler.QueuePacket(new CurrentItemsPacket());
    }


    /// <summary>
    /// выполнить транзакцию покупки предметов
    /// </summary>
    /// <param name="bt">событие нажатия</param>
    /// <returns>true - закрыть окно, false - не закрывать</returns>
    bool OnEndPurchaseBoostToSlot(System.Object sender, EButton bt)
    {
        // No reverts but still uses the boost. Yes queues the use packet before starting the
        // commit, with no callback, and OnDialogBuyDone unlocks the UI. Back does nothing.
        switch (bt)
        {
            case EButton.No: //no
                UnDoChanges();
                if (sender != null && sender is ItemUseState)
                {
                    ItemUseState tsbh = (ItemUseState)sender;
                    List<Item> ss = new List<Item>();
                    ss.Add(tsbh.Item);
                    ServerHandler.QueuePacket(new UseItemsPacket(ss), new EventHandler(OnBoostApplied));
                }
                break;
            case EButton.Yes: //yes
                UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
                disObj.DisableElements(true);
                World.RemoveCloseRequested(new ConditionCheck(GoToCheckTransactionFromClosedCharStats));

                if (sender != null && sender is ItemUseState)
                {
                    ItemUseState tsbh = (ItemUseState)sender;
                    List<Item> ss = new List<Item>();
                    ss.Add(tsbh.Item);
                    ServerHandler.QueuePacket(new UseItemsPacket(ss), (EventHandler)null);
                }
                StartBuyTransaction(new EventHandler(OnDialogBuyDone), null);
                break;
            case EButton.Back: //
                break;
        }
        return true;
    }

    bool OnPurchaseItems(System.Object sender, EButton bt)
    {
        // The transaction flag is cleared before anything else. A null state closes the dialog
        // with nothing done, and any sender that is not an ItemUseState throws at the cast.
        Transaction.IsTransaction = false;
        m_BuyState = (ItemUseState)sender;
        if (m_BuyState == null)
        {
            return true;
        }
        switch (bt)
        {
            case EButton.Ok:
                // A purchase (useItem false) is bought and used in one packet. An owned boost is
                // only used, and OnPurchaseItemsRunMakeBoost applies it locally.
                if (!m_BuyState.useItem)
                {
                    List<Item> list_gotind = new List<Item>();
                    list_gotind.Add(m_BuyState.Item);
                    ServerHandler.QueuePacket(new BuyAndUseItemPacket(list_gotind), new EventHandler(OnPurchaseItemsGotind));
                }
                else
                {
                    List<Item> ss = new List<Item>();
                    ss.Add(m_BuyState.Item);
                    Packet p = new UseItemsPacket(ss);
                    ServerHandler.QueuePacket(p, new EventHandler(OnPurchaseItemsRunMakeBoost));
                }
                break;
            case EButton.Back: //

                m_Prices[0] = 0;
                m_Prices[1] = 0;
                m_Prices[2] = 0;
                UpdateSum();
                break;
        }
        return true;
    }

    void OnPurchaseItemsGotind(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // Error 12003 shows the rejected dialog and zeroes the sum. Error 12015 reuses the reply's
        // ItemRequest as a buy-and-use request for the buy state's item and waits for the
        // user-items event. Any other reply zeroes the sum and fetches items, then skills.
        if (sender != null && sender is ServerResponse)
        {
            ServerResponse sw = (ServerResponse)sender;
            if (sw.error == 12003)
            {
                Inventory.ShowItemRejectedDialog();
                m_Prices[0] = 0;
                m_Prices[1] = 0;
                m_Prices[2] = 0;
                UpdateSum();
                return;
            }
            if (sw.error == 12015)
            {
                ItemRequest sw2 = (ItemRequest)sw.Payload;

                sw2.State = EItemState.use;
                sw2.Callback = new EventHandler(OnResultConfirmBoost);
                if (m_BuyState != null)
                {
                    sw2.item = m_BuyState.Item;
                }

                sw2.State = EItemState.buyanduse;
                World.GetCharacter().AddUserItemsSet(new EventHandler(OnSetUserItems));
                Inventory.ShowTitledDialog(sw2);
                return;
            }
        }
        m_Prices[0] = 0;
        m_Prices[1] = 0;
        m_Prices[2] = 0;
        UpdateSum();
        ServerHandler.QueuePacket(new CurrentItemsPacket(), new EventHandler(OnRefreshSkillsAfterBuy));
        Transaction.IsTransaction = false;
    }


    internal override void OnResultConfirmBoost(object sender, EventArgs e)
    {
        // Removes the one-off OnSetUserItems subscription added by the 12015 branch of
        // OnPurchaseItemsGotind.
        World.GetCharacter().RemoveUserItemsSet(new EventHandler(OnSetUserItems));
    }


    void OnRefreshSkillsAfterBuy(object sender, EventArgs e)
    {
        if (this != null && m_SkillHandler != null)
        {
            m_SkillHandler.RefreshSkills();
        }
    }


    /// <summary>
    /// Works like OnConfirmBoostUse, except that using an owned boost also uses every item moved
    /// from the bag onto the hero.
    /// </summary>
    bool OnConfirmBoostUseWithBag(System.Object sender, EButton bt)
    {
        if (sender != null && sender is ItemUseState)
        {
            m_BuyState = (ItemUseState)sender;
            if (bt == EButton.Ok)
            {
                // For a purchase, the buy state is marked ready and its price added. Its hero
                // entry is dropped because the Transaction carries the boost as JSON appended to
                // the fifth list instead. OnBoostTransactionDone handles success and errors.
                m_BuyState.itemView.item.SecondaryHolders(m_BuyState.itemView.StartHolder);
                m_BuyState.itemView.item.PrimaryHolders(m_BuyState.itemView.CurrHolder);
                if (!m_BuyState.useItem)
                {
                    m_BuyState.isReady = true;
                    m_Prices[0] += m_BuyState.Item.prices[0];
                    m_Prices[1] += m_BuyState.Item.prices[1];
                    UpdateSum();
                    Inventory.RemoveDuplicateHeroItems(m_HeroItems);
                    for (int i = m_HeroItems.Count - 1; i >= 0; i--)
                    {
                        if (m_HeroItems[i].m_item == m_BuyState.Item)
                        {
                            m_HeroItems.RemoveAt(i);
                        }
                    }
                    List<string> lstr = new List<string>();
                    foreach (Item i in GetListReturnItemsFromMerch())
                    {
                        lstr.Add(i.ToJson(0));
                    }
                    List<string> ss = new List<string>();
                    foreach (Item i in GetListReturnItemsToMerch())
                    {
                        ss.Add(i.id);
                    }
                    List<string> h = GetListItemsFromMerch();
                    List<string> s = GetListItemsFromHero();
                    List<string> qwe = GetListItemsOnMerch();
                    qwe.Add(m_BuyState.Item.ToJson(0));
                    tran = new Transaction(lstr, ss, h, s, qwe, new EventHandler(OnBoostTransactionDone), new EventHandler(OnFatalErrorLocOn2), new EventHandler(OnFatalError));
                    tran.Start();
                }
                else
                {
                    List<Item> lst = new List<Item>();
                    lst.Add(m_BuyState.Item);
                    lst.AddRange(GetListItemsOnHeroFromBag());
                    Packet p = new UseItemsPacket(lst);
                    ServerHandler.QueuePacket(p, new EventHandler(OnPurchaseItemsRunMakeBoost));
                }
            }
            else if (!m_BuyState.useItem)
            {
                // Cancelling a purchase puts the boost back: the item is removed from the hero and
                // handed to AddMerch, which credits its price.
                World.GetCharacter().RemoveItem(m_BuyState.Item);
                PopHero(m_BuyState.itemView);
                InitHeroItems();
                ItemScreenContext ctx = new ItemScreenContext();
                ctx.Owner = TransferKind.invalid;
                ctx.Handler = m_BuyState.itemView;
                AddMerch(ctx);
            }
            else
            {
                // Cancelling the use of an owned boost puts it back in the first free bag slot if
                // it is not already in the bag.
                if (!World.GetCharacter().GetItemBag().HasItem(m_BuyState.Item))
                {
                    int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                    int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, m_BuyState.Item);
                    if (ind_get != -1)
                    {
                        World.GetCharacter().GetItemBag().SetItemAt(m_BuyState.Item, ItemContainer.bag, ind_get);
                    }
                }
                InitHeroItems();
            }
        }
        return true;
    }


    /// <summary>
    /// Ok either buys the boost inside a Transaction or uses an owned one. Cancel hands a bought
    /// boost back to the merchant, or returns an owned one to the bag.
    /// </summary>
    bool OnConfirmBoostUse(System.Object sender, EButton bt)
    {
        if (sender != null && sender is ItemUseState)
        {
            m_BuyState = (ItemUseState)sender;
            if (bt == EButton.Ok)
            {
                m_BuyState.itemView.item.SecondaryHolders(m_BuyState.itemView.StartHolder);
                m_BuyState.itemView.item.PrimaryHolders(m_BuyState.itemView.CurrHolder);
                if (!m_BuyState.useItem)
                {
                    m_BuyState.isReady = true;
                    m_Prices[0] += m_BuyState.Item.prices[0];
                    m_Prices[1] += m_BuyState.Item.prices[1];
                    UpdateSum();
                    Inventory.RemoveDuplicateHeroItems(m_HeroItems);
                    for (int i = m_HeroItems.Count - 1; i >= 0; i--)
                    {
                        if (m_HeroItems[i].m_item == m_BuyState.Item)
                        {
                            m_HeroItems.RemoveAt(i);
                        }
                    }
                    List<string> lstr = new List<string>();
                    foreach (Item i in GetListReturnItemsFromMerch())
                    {
                        lstr.Add(i.ToJson(0));
                    }
                    List<string> ss = new List<string>();
                    foreach (Item i in GetListReturnItemsToMerch())
                    {
                        ss.Add(i.id);
                    }
                    List<string> h = GetListItemsFromMerch();
                    List<string> s = GetListItemsFromHero();
                    List<string> qwe = GetListItemsOnMerch();
                    qwe.Add(m_BuyState.Item.ToJson(0));
                    tran = new Transaction(lstr, ss, h, s, qwe, new EventHandler(OnBoostTransactionDone), new EventHandler(OnFatalErrorLocOn2), new EventHandler(OnFatalError));
                    tran.Start();
                }
                else
                {
                    List<Item> lst = new List<Item>();
                    lst.Add(m_BuyState.Item);
                    Packet p = new UseItemsPacket(lst);
                    ServerHandler.QueuePacket(p, new EventHandler(OnPurchaseItemsRunMakeBoost));
                }
            }
            else if (!m_BuyState.useItem)
            {
                World.GetCharacter().RemoveItem(m_BuyState.Item);
                PopHero(m_BuyState.itemView);
                InitHeroItems();
                ItemScreenContext ctx = new ItemScreenContext();
                ctx.Owner = TransferKind.invalid;
                ctx.Handler = m_BuyState.itemView;
                AddMerch(ctx);
            }
            else
            {
                if (!World.GetCharacter().GetItemBag().HasItem(m_BuyState.Item))
                {
                    int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                    int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, m_BuyState.Item);
                    if (ind_get != -1)
                    {
                        World.GetCharacter().GetItemBag().SetItemAt(m_BuyState.Item, ItemContainer.bag, ind_get);
                    }
                }
                InitHeroItems();
            }
        }
        return true;
    }


    void OnBoostTransactionDone(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // A null sender means success: items are fetched again and the boost's first two price
        // components are added to the sum.
        if (sender != null)
        {
            if (sender is ServerResponse)
            {
                ServerResponse sw = (ServerResponse)sender;
                if (World.UseDebugLog)
                {
                    Debug.LogError("ServerWrapError code " + sw.error);
                }
                // Error 12003 undoes the boost according to its holders. An equipped item taken
                // from the merchant is refunded. One still on the merchant is removed from the
                // character. An unplaced special boost missing from the bag is put back in it.
                if (sw.error == 12003)
                {
                    Item itm = m_BuyState.Item;
                    if (itm.PrimaryHolders() != ItemHolders.none && itm.SecondaryHolders() == ItemHolders.merchant)
                    {
                        World.GetCharacter().ChangeMoney(itm.prices, AmountOperation.Add2);
                        m_Prices[0] += itm.prices[0];
                        m_Prices[1] += itm.prices[1];
                        m_Prices[1] += itm.prices[2];
                    }
                    if (itm.PrimaryHolders() == ItemHolders.merchant && itm.SecondaryHolders() == ItemHolders.merchant)
                    {
                        World.Instance.Character.RemoveItem(itm);
                    }
                    if (itm.PrimaryHolders() == ItemHolders.none && itm.SecondaryHolders() == ItemHolders.merchant
                        && itm.IsSpecialBoost() && !World.GetCharacter().GetItemBag().HasItem(itm))
                    {
                        int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                        int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, itm);
                        if (ind_get != -1)
                        {
                            World.GetCharacter().GetItemBag().SetItemAt(itm, ItemContainer.bag, ind_get);
                        }
                    }
                    m_SkillHandler.RefreshSkills();
                    UpdateSum();
                    Inventory.ShowItemRejectedDialog();
                    InitHeroItems();
                }
                // Error 12015 shows the titled dialog as a buy-and-use request.
                // OnPurchaseItemsNotDoneTransaction rebuilds the hero items afterwards.
                if (sw.error == 12015)
                {
                    ItemRequest req = (ItemRequest)sw.Payload;
                    req.State = EItemState.buyanduse;
                    req.Callback = new EventHandler(OnPurchaseItemsNotDoneTransaction);
                    if (m_BuyState != null)
                    {
                        req.item = m_BuyState.Item;
                    }
                    Inventory.ShowTitledDialog(req);
                }
            }

            // An EventHandler sender gets the item refresh queued and is then invoked.
            if (sender is EventHandler)
            {
                ServerHandler.QueuePacket(new CurrentItemsPacket(), new EventHandler(OnPurchaseItemsRunNextClb2));
                EventHandler ssf = (EventHandler)sender;
                ssf(null, null);
            }
        }
        else
        {
            ServerHandler.QueuePacket(new CurrentItemsPacket(), new EventHandler(OnPurchaseItemsRunNextClb2));
            m_Prices[0] += m_BuyState.Item.prices[0];
            m_Prices[1] += m_BuyState.Item.prices[1];
            UpdateSum();
        }
    }


    void OnPurchaseItemsNotDoneTransaction(object sender, EventArgs e)
    {
        // m_PendingRequest is set only by OnFatalError, so after other failures this just rebuilds
        // the hero items.
        if (m_PendingRequest != null)
        {
            if (m_PendingRequest.State == EItemState.buyanduse)
            {
                m_Prices[0] = 0;
                m_Prices[1] = 0;
                m_Prices[2] = 0;
                UpdateSum();
                HideEmptyLbl(false);
            }
            m_PendingRequest = null;
        }
        InitHeroItems();  // покупка не отработала, по этому приходится снова вытаскивать итемы с сервака

    }

    void OnPurchaseItemsRunMakeBoost(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // A null sender means the use succeeded: the item is marked used in the bag, and the hero
        // items are rebuilt once the user-items event fires and the refresh arrives.
        if (sender != null)
        {
            if (sender is ServerResponse)
            {
                ServerResponse result = (ServerResponse)sender;
                if (result.error == 12015)
                {
                    if (result.Payload != null)
                    {
                        ItemRequest dlg = (ItemRequest)result.Payload;

                        dlg.State = EItemState.use;
                        dlg.Callback = new EventHandler(OnPurchaseItemsNotDoneTransaction);
                        if (m_BuyState != null)
                        {
                            dlg.item = m_BuyState.Item;
                        }
                        Inventory.ShowTitledDialog(dlg);
                    }
                    else
                    {
                        if (World.UseDebugLog)
                        {
                            Debug.Log("------- sw.Tag != nullsw.Tag != nullsw.Tag != nullsw.Tag != null");
                        }
                    }
                }
                if (result.error == 12003)
                {
                    Inventory.ShowItemRejectedDialog();
                    InitHeroItems();
                }
            }
        }
        else
        {
            World.GetCharacter().GetItemBag().UseItem(m_BuyState.Item);
            m_SkillHandler.RefreshSkills();
            UpdateSum();
            World.GetCharacter().AddUserItemsSet(new EventHandler(OnChecuksetus));
            ServerHandler.QueuePacket(new CurrentItemsPacket(), new EventHandler(OnPurchaseItemsRunNextClb2));
        }
    }


    void OnPurchaseItemsRunNextClb2(object sender, EventArgs e)
    {
        InitHeroItems();
        m_SkillHandler.RefreshSkills();
    }

    /// <summary>
    /// Removes its own subscription before the destroyed check, so the subscription does not
    /// outlive the screen.
    /// </summary>
    void OnChecuksetus(object sender, EventArgs e)
    {
        World.GetCharacter().RemoveUserItemsSet(new EventHandler(OnChecuksetus));
        if (this == null)
            return;

        InitHeroItems();
    }

    void OnInitHeroItems()
    {
        // While a timer runs, the hero inventory is hidden, so only the sum is updated.
        if (!World.GetCharacter().HasActiveTimer())
        {
            if (HeroAnimation != null)
            {
                HeroAnimation.ResetAnimation();
            }
            if (m_SkillHandler != null)
            {
                m_SkillHandler.RefreshSkills();
            }
        }
        UpdateSum();
    }

    void OnSlotsChanged(object sender, EventArgs e)
    {
        HideEmptyLbl(false);
    }

    void OnBagItemsUpdated(object sender, EventArgs e)
    {
        // Rebuilds the hero items, then refreshes the animation, skills and sum.
        InitHeroItems();
        OnInitHeroItems();
    }

    void OnMerchantRefreshed(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // The sender is passed on as the category to rebuild; null rebuilds every tab.
        OnInitShopItems(sender);
    }

    void OnDlgActivityPaneClose(object sender, EventArgs e)
    {
        // Unsubscribes from the static event before the destroyed check, so a destroyed screen is
        // not kept subscribed.
        HeroActivityPaneHandler.TimerExpired -= new EventHandler(OnDlgActivityPaneClose);
        if (this == null)
            return;
        TransformTools.SetActiveRecursively(RootHeroInventory.gameObject, true);
        InitHeroSlots();
        HeroAnimation.ResetAnimation();
    }

    #endregion //EVENTS


    /// <summary>
    /// Run check transaction / tesk before to change screen
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="bt"></param>
    bool CheckTransactionOnGotoNewScreen(System.Object sender, EButton bt)
    {
        ScreenSaveData sd = (ScreenSaveData)sender;
        // The sender is the ScreenSaveData given to ShowDlg. No reverts and opens m_NextScreen.
        // Yes commits first. Back stays, and m_NextScreen keeps its target.
        switch (bt)
        {
            case EButton.No: //no
                UnDoChanges();
                OnEndTransaction3OnToTower();
                break;
            case EButton.Yes: //yes
                EventHandler ev = new EventHandler(OnRecvatItemsUpdateAfterHeroGotoScreen);
                StartBuyTransaction(ev, null);
                break;
            case EButton.Back: //
                break;
        }
        return true;
    }

    void OnRecvatItemsUpdateAfterHeroGotoScreen(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // Fetches items without waiting for the reply and opens the stored screen straight away.
        RequestCurrentItems(null);
        OnEndTransaction3OnToTower();
    }


    #region старый код

    void UnDoChanges()
    {
        // Entries are visited from the end because merchant-origin entries are removed during the
        // loop. Each entry is copied out, changed and stored back, which is needed if ValueItem is
        // a struct.
        World.GetCharacter().GetItemBag().ResetChanges();//выбрав no буст вернется в начальное состояние

        for (int i = m_HeroItems.Count - 1; i >= 0; i--)
        {
            // Items that started on the hero go back to equip slot placeHolder - 1. Items from the
            // bag go to the first free bag slot, if there is one. Items from the merchant are
            // removed and their price refunded.
            if (m_HeroItems[i].m_StartHolder == ItemHolders.hero)
            {
                ValueItem vt = m_HeroItems[i];
                vt.m_CurrentHolder = ItemHolders.hero;
                vt.m_item.PrimaryHolders(ItemHolders.hero);
                m_HeroItems[i] = vt;
                World.GetCharacter().MoveItemToHolder(m_HeroItems[i].m_item, ItemContainer.equip, ((int)m_HeroItems[i].m_item.placeHolder) - 1);
            }
            else
                if (m_HeroItems[i].m_StartHolder == ItemHolders.none)// вещь или камень или зелья из инвентаря
                {
                    ValueItem vt = m_HeroItems[i];
                    vt.m_CurrentHolder = ItemHolders.bag;
                    vt.m_item.PrimaryHolders(ItemHolders.bag);
                    m_HeroItems[i] = vt;
                    int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                    int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, m_HeroItems[i].m_item);
                    if (ind_get != -1)
                        World.GetCharacter().MoveItemToHolder(m_HeroItems[i].m_item, ItemContainer.bag, ind_get);
                }
                else
                    if (m_HeroItems[i].m_StartHolder == ItemHolders.merchant)//вещь установленная на мерчанта
                    {
                        World.GetCharacter().RemoveItem(m_HeroItems[i].m_item);

                        World.GetCharacter().ChangeMoney(m_HeroItems[i].m_item.prices, AmountOperation.Add2);

                        m_HeroItems.RemoveAt(i);
                    }
        }

        Dictionary<string, ValueItem> diz = new Dictionary<string, ValueItem>();


        // Potions and boosts bought from the merchant are removed from the bag by key.
        foreach (KeyValuePair<string, ValueItem> item in m_BuyMagicPotions)
        {
            if (item.Value.m_StartHolder == ItemHolders.merchant)
            {
                World.GetCharacter().GetItemBag().RemoveBoostByKey(item.Key);
            }
            else
            {
                diz.Add(item.Key, item.Value);
            }
        }

        m_BuyMagicPotions.Clear();
        m_BuyMagicPotions = diz;
        m_HeroItems.Clear();


        // Sold items are bought back: their sell cost is taken from money, and each returns to its
        // equip slot or to a free bag slot.
        for (int i = 0; i < m_MerchantItems.Count; i++) //экипировка на торговца и обратно 
        {

            if (m_MerchantItems[i].m_StartHolder == ItemHolders.hero)//на торговце
            {
                World.GetCharacter().ChangeMoney(m_MerchantItems[i].m_item.sellCosts, AmountOperation.substract);
                ValueItem vt = m_MerchantItems[i];
                vt.m_CurrentHolder = m_MerchantItems[i].m_StartHolder;//возвращаем в пользовательский инвентарь
                m_MerchantItems[i] = vt;
                World.GetCharacter().MoveItemToHolder(m_MerchantItems[i].m_item, ItemContainer.equip, ((int)m_MerchantItems[i].m_item.placeHolder) - 1);
            }
            else
                if (m_MerchantItems[i].m_StartHolder == ItemHolders.none)// вещь или камень или зелья из инвентаря
                {
                    World.GetCharacter().ChangeMoney(m_MerchantItems[i].m_item.sellCosts, AmountOperation.substract);
                    ValueItem vt = m_MerchantItems[i];
                    vt.m_item.PrimaryHolders(ItemHolders.bag);
                    int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
                    int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, vt.m_item);
                    if (ind_get != -1)
                        World.GetCharacter().MoveItemToHolder(vt.m_item, ItemContainer.bag, ind_get);
                }


        }


        m_BuyMagicPotions.Clear();
        m_MerchantItems.Clear();

        // After the lists and sum are cleared, the item list is fetched again, and
        // OnUndoItemsReceived rebuilds the screen from it.
        m_Prices[0] = 0;
        m_Prices[1] = 0;
        m_Prices[2] = 0;
        UpdateSum();
        ServerHandler.QueuePacket(new CurrentItemsPacket(), new EventHandler(OnUndoItemsReceived));
    }


    void OnUndoItemsReceived(object sender, EventArgs e)
    {
        // Skips the rebuild if the screen has been destroyed or the hero animation has not been
        // created.
        if (this == null || HeroAnimation == null)
            return;
        InitItems(null, null);
        HeroAnimation.ResetAnimation();
    }
    #endregion

    #region old code from store handler

    /// <summary>
    /// выполняет транзакцию на сохранения персонажа (вещи/деньги)
    /// </summary>
    internal void StartBuyTransaction(EventHandler done, Item exclude_from_buy)
    {
        // Duplicates are removed before the lists are built. The excluded item is skipped once,
        // and the reference is then set to null so that a second copy is still sent.
        Inventory.RemoveDuplicateHeroItems(m_HeroItems);
        // вещи на торговец
        List<Item> itemAdd;
        itemAdd = GetListReturnItemsFromMerch();

        List<string> lstr = new List<string>();
        foreach (Item i in itemAdd)
        {
            if (i == exclude_from_buy)
            {
                exclude_from_buy = null;
                continue;
            }
            lstr.Add(i.ToJson(0));
        }

        // The other lists hold ids of sold items, ids of unequipped items, ids of items moved from
        // the bag to the hero, and the names from GetListItemsOnMerch.
        List<Item> itemReturn = GetListReturnItemsToMerch();//вернуть в магазин
        List<string> ss = new List<string>();
        foreach (Item i in itemReturn)
        {
            ss.Add(i.id);
        }

        List<string> h = GetListItemsFromMerch();
        List<string> s = GetListItemsFromHero();
        List<string> qwe = GetListItemsOnMerch();
        // OnDone receives the success call, done is passed on, and OnFatalError handles error
        // replies. The static tran holds the transaction until OnDone clears it.
        tran = new Transaction(lstr, ss, h, s, qwe, new EventHandler(OnDone), done, new EventHandler(OnFatalError));

        tran.Start();
    }


    void OnFatalError(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // Error 12003 rolls back the buy state as in OnBoostTransactionDone. The difference is
        // that an unplaced special boost missing from the bag and not yet marked ready only has
        // its price added back to the sum.
        if (sender != null && sender is ServerResponse)
        {
            ServerResponse sw = (ServerResponse)sender;
            if (sw.error == 12003)
            {
                if (m_BuyState != null)
                {
                    Item itm = m_BuyState.Item;
                    if (itm.PrimaryHolders() != ItemHolders.none && itm.SecondaryHolders() == ItemHolders.merchant)
                    {
                        World.GetCharacter().ChangeMoney(itm.prices, AmountOperation.Add2);
                        m_Prices[0] += itm.prices[0];
                        m_Prices[1] += itm.prices[1];
                    }

                    if (itm.PrimaryHolders() == ItemHolders.merchant && itm.SecondaryHolders() == ItemHolders.merchant)
                    {
                        World.Instance.Character.RemoveItem(itm);
                    }

                    if (itm.PrimaryHolders() == ItemHolders.none && itm.SecondaryHolders() == ItemHolders.merchant)
                    {
                        if (itm.IsSpecialBoost())
                        {
                            if (World.GetCharacter().GetItemBag().HasItem(itm) == false && m_BuyState.isReady == false)
                            {
                                m_Prices[0] += itm.prices[0];
                                m_Prices[1] += itm.prices[1];
                            }
                        }
                    }
                }
                m_SkillHandler.RefreshSkills();
                UpdateSum();
                Inventory.ShowItemRejectedDialog();
                InitHeroItems();
            }
            // Error 12015 stores the reply's ItemRequest so that OnPurchaseItemsNotDoneTransaction
            // can zero the sum later. Error 12009 shows dialog 48.
            if (sw.error == 12015)
            {
                m_PendingRequest = (ItemRequest)sw.Payload;
                m_PendingRequest.State = EItemState.buyanduse;
                m_PendingRequest.Callback = new EventHandler(OnPurchaseItemsNotDoneTransaction);
                if (m_BuyState != null)
                {
                    m_PendingRequest.item = m_BuyState.Item;
                }

                Inventory.ShowTitledDialog(m_PendingRequest);
            }
            if (sw.error == 12009)
            {
                DialogManager.ShowDialogWindowNGUI(48);
            }
        }
    }


    void RequestCurrentItems(EventHandler ev)
    {
        // Queues a current-items request; ev may be null.
        if (this == null)
            return;
        Packet pac = new CurrentItemsPacket();
        ServerHandler.QueuePacket(pac, ev);
    }


    void OnFatalErrorLocOn2(object sender, EventArgs e)
    {
        // чистим транзакцию
        tran = null;
        // tran is static, so it is cleared before the destroyed check. A sender that is an
        // EventHandler is invoked.
        if (this == null)
            return;
        HideEmptyLbl(false);
        if (sender != null && sender is System.EventHandler)
        {
            EventHandler ev = (EventHandler)sender;
            ev(null, null);
        }
    }


    /// <summary>
    /// Транзакция проведена и обработана
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnDone(object sender, EventArgs e)
    {
        //чистим транзакцию
        tran = null;
        if (this == null)
            return;
        // If the sender is a delegate for OnLeaveDialogDone on this screen (delegates compare by
        // target and method), that handler already fetches items. OnDone then only subscribes to
        // the user-items event and skips its own refresh.
        bool goodGetPack = true;
        if (sender != null && sender is System.EventHandler)
        {
            EventHandler ev = (EventHandler)sender;
            if (ev == new EventHandler(OnLeaveDialogDone))
            {
                World.GetCharacter().AddUserItemsSet(new EventHandler(OnSetUserItems));
                goodGetPack = false;
            }
            ev(null, null);
        }

        // Otherwise the refresh is queued, and InitItems can run twice: once from the reply and
        // once from OnSetUserItems.
        if (goodGetPack)
        {
            //после транзакции сразу же обновляем инвентарь(это может повлиять на их функциональность)
            Packet p = new CurrentItemsPacket();
            World.GetCharacter().AddUserItemsSet(new EventHandler(OnSetUserItems));
            ServerHandler.QueuePacket(p, new EventHandler(OnItemsUpdateL1));
        }
    }


    internal override void OnSetUserItems(object sender, EventArgs e)
    {
        // A one-shot subscription: it removes itself, then rebuilds the screen.
        World.GetCharacter().RemoveUserItemsSet(new EventHandler(OnSetUserItems));
        OnItemsUpdateL1(null, null);

    }


    /// <summary>
    /// обновление после транзакци
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    static void OnItemsUpdateL1(object sender, EventArgs e)
    {
        // Static, so it can be a callback after this screen is gone; it rebuilds whatever instance
        // is registered, if any.
        if (BaseScreenInventoryHandler.Instance == null)
            return;
        BaseScreenInventoryHandler.Instance.InitItems(null, null);
    }

    #endregion

    void OnNewItems()
    {
        // Regenerating the merchant's stock needs the pending changes settled first.
        if (IsExistChanges())
        {
            ShowDlg(new ButtonResultHandler(OnNewItemsDlg), null);
        }
        else
        {
            TransactionGetNewItems();
        }
    }

    bool OnNewItemsDlg(System.Object sender, EButton btn)
    {
        // No reverts, and because UnDoChanges empties the lists, the second OnNewItems call goes
        // straight to the regenerate prompt. Yes commits, and OnNewItemsDone clears everything
        // before calling OnNewItems again.
        switch (btn)
        {
            case EButton.No: //no
                UnDoChanges();
                OnNewItems();
                break;
            case EButton.Yes: //yes
                StartBuyTransaction(new EventHandler(OnNewItemsDone), null);
                break;
            case EButton.Back: //
                break;
        }
        return true;
    }

    void OnNewItemsDone(object sender, EventArgs e)
    {
        if (this == null)
            return;
        m_MerchantItems.Clear();
        m_HeroItems.Clear();
        m_Prices[0] = 0;
        m_Prices[1] = 0;
        m_Prices[2] = 0;
        UpdateSum();
        OnNewItems();
    }

    bool CanGetNewItem()
    {
        NewItemsPrice argPrice = (NewItemsPrice)PriceRegistry.GetPrice(GameConfigKey.shop_new_items_price);
        // True only when both currencies cover the regeneration cost, taken from index 0 and index
        // 1 of cost_new_items.
        return World.GetCharacter().GetMoneyOne() >= argPrice.cost_new_items[0]
            && World.GetCharacter().GetMoneyTwo() >= argPrice.cost_new_items[1];
    }

    void ShowBalanceError()
    {
        DialogManager.ShowDialogWindowNGUI(109);
    }

    void TransactionGetNewItems()
    {
        // Clears the transaction flag and spinner, then asks for confirmation with the formatted
        // cost. On Yes the price is read again and the balance checked before RegenerateShopPacket
        // is sent; if the balance is short, dialog 109 opens.
        Transaction.IsTransaction = false;
        World.Instance.m_SpinnerHandler.SetVisible("TRANSACTION", false);
        NewItemsPrice argPrice = (NewItemsPrice)PriceRegistry.GetPrice(GameConfigKey.shop_new_items_price);
        string strPrice = CostFormatter.FormatCostText(argPrice.cost_new_items);
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("value", strPrice + "[-]");
        DialogManager.ShowDialogWindowNGUI(70, param, new ButtonResultHandler(delegate(System.Object sender, EButton btn)
        {
            switch (btn)
            {
                case EButton.Yes: //yes

                    NewItemsPrice argPrice2 = (NewItemsPrice)PriceRegistry.GetPrice(GameConfigKey.shop_new_items_price);

                    if (World.GetCharacter().GetMoneyOne() >= argPrice2.cost_new_items[0] &&
                        World.GetCharacter().GetMoneyTwo() >= argPrice2.cost_new_items[1])
                    {
                        Packet p = new RegenerateShopPacket();
                        ServerHandler.QueuePacket(p, new EventHandler(OnTransactionGetNewItemsResult));
                    }
                    else
                    {
                        ShowBalanceError();
                    }
                    break;
                case EButton.No:
                    break;
            }

            return true;
        }));
    }

    void OnTransactionGetNewItemsResult(object sender, EventArgs e)
    {
        if (this == null)
            return;
        // The regenerated list is stored through Merchant, then every tab is rebuilt.
        Merchant.OnItemListReceived(sender, e);
        OnInitShopItems(null);

    }

    #region //utils
    /// <summary>
    /// инициализация ассортимента товара торговца
    /// </summary>
    internal void Init()
    {
        // Sets the back view, rebuilds everything, selects the first merchant and hero tabs, and
        // requests the "amulet" category.
        World.GetCharacter().SetViewMode(ViewVisibilityMode.back);
        InitItems(null, null);
        OnMerchantTabClick(0);
        OnHeroTabClick(0);
        Merchant.RequestCategory("amulet");
    }

    void ReturnBoostMerch(ItemUseState st)
    {
        // Puts the state's item in the first free bag slot; a full bag leaves everything
        // unchanged.
        int ind = World.GetCharacter().GetHolderCapacity(ItemHolders.bag);
        int ind_get = World.GetCharacter().GetItemBag().FindFreeSlot(ind, st.Item);
        if (ind_get != -1)
        {
            World.GetCharacter().GetItemBag().SetItemAt(st.Item, ItemContainer.bag, ind_get);
            InitHeroItems();
        }
    }


    void OnInitShopItems(object sender)
    {
        // A null sender clears m_MerchantItems and fills all five tabs. Otherwise the sender must
        // be a boxed int category, and only that tab is filled.
        if (sender == null)
        {
            m_MerchantItems.Clear();

            Merchant.RefreshItemHolders();
            InitShopItems(MerchantTabs[0], InventoryCategory.weapon);
            InitShopItems(MerchantTabs[1], InventoryCategory.outfit);
            InitShopItems(MerchantTabs[2], InventoryCategory.potions);
            InitShopItems(MerchantTabs[3], InventoryCategory.boost);
            InitShopItems(MerchantTabs[4], InventoryCategory.special);
        }
        else
        {
            Merchant.RefreshItemHolders();

            InventoryCategory fltr = (InventoryCategory)((int)sender);

            switch (fltr)
            {
                case InventoryCategory.weapon:
                    InitShopItems(MerchantTabs[0], InventoryCategory.weapon);
                    break;
                case InventoryCategory.outfit:
                    InitShopItems(MerchantTabs[1], InventoryCategory.outfit);
                    break;
                case InventoryCategory.potions:
                    InitShopItems(MerchantTabs[2], InventoryCategory.potions);
                    break;
                case InventoryCategory.boost:
                    InitShopItems(MerchantTabs[3], InventoryCategory.boost);
                    break;
                case InventoryCategory.special:
                    InitShopItems(MerchantTabs[4], InventoryCategory.special);
                    break;
            }
        }
        SlotHandler.DeselectAll();
    }


    internal override void InitItems(System.Object sender, EventArgs e)
    {
        // Reloads the shop, sets up bag-capacity slots on hero tabs 0 and 1, and shows only tab 2
        // while the character is active. The hero equip slots are reset only when no timer runs.
        InitBagItems();
        InitHeroSlots(HeroTabs[0], ItemHolders.bag);
        InitHeroSlots(HeroTabs[1], ItemHolders.bag);

        if (World.GetCharacter().IsActive())
        {
            NGUITools.SetActiveTransform(HeroTabs, 2);
        }
        InitHeroItems();


        if (World.GetCharacter().HasActiveTimer() == false)
        {
            InitHeroSlots();
        }
    }


    void InitBagItems()
    {
        OnInitShopItems(null);
    }


    void InitHeroItems()
    {
        // Rebuilds the hero items with every category cleared, then refreshes the animation,
        // skills and sum.
        InitHeroItems(EstateClear.all);
        OnInitHeroItems();
    }


    /// <summary>
    /// инициализация слотов ассортимента торговца
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="fltr"></param>
    void InitShopItems(Transform trans, InventoryCategory fltr)
    {
        if (this == null)
            return;
        // An inactive tab is switched on for the fill and then restored to its earlier state.
        // Unity's GetComponentsInChildren skips inactive objects by default.
        bool isActive = trans.gameObject.active;

        if (!isActive)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, true);
        }
        // A category not yet received leaves the tab as it is. Each non-null item becomes an entry
        // whose current holder is its primary holder and whose start holder is its secondary
        // holder.
        if (Merchant.ItemsByCategory.ContainsKey(fltr))
        {
            List<Item> lst = Merchant.ItemsByCategory[fltr];
            List<ValueItem> lst2 = new List<ValueItem>();
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i] == null)
                {
                    continue;
                }
                ValueItem vi;
                vi = new ValueItem();
                vi.m_item = lst[i];
                vi.m_CurrentHolder = lst[i].PrimaryHolders();
                vi.m_StartHolder = lst[i].SecondaryHolders();
                m_MerchantItems.Add(vi);
                lst2.Add(vi);
            }
            if (lst2 != null)
                Inventory.FillSlots(trans, lst2);
        }

        if (isActive != trans.gameObject.active)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, isActive);
        }

    }

    void InitHeroSlots(Transform trans, ItemHolders fltr)
    {
        if (this == null)
            return;
        UIBaseFont font = World.GetFontComponent();
        // The first countSlot slot handlers, in child order, are unlocked; the rest are greyed and
        // labelled. With a capacity of 6 and 10 slots, slots 0 to 5 are open and 6 to 9 locked.
        int countSlot = World.GetCharacter().GetHolderCapacity(fltr);
        bool isActive = trans.gameObject.active;

        if (!isActive)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, true);
        }
        SlotHandler[] sh = trans.GetComponentsInChildren<SlotHandler>();
        for (int i = 0; i < sh.Length; i++)
        {
            if (i < countSlot)
            {
                UILabel lbl = sh[i].transform.GetComponentInChildren<UILabel>();
                if (lbl != null)
                {
                    Destroy(lbl.gameObject);
                }
                sh[i].isExpanded = true;

                sh[i].statusSprite.spriteName = "sl_white";
                sh[i].statusSprite.color = new Color(0, 0, 0, 0);
            }
            else
            {
                sh[i].isExpanded = false;
                if (sh[i].SlotSprite != null)
                    sh[i].SlotSprite.color = Color.white;
                sh[i].statusSprite.color = Color.gray;

                UILabel[] lst = sh[i].gameObject.GetComponentsInChildren<UILabel>();
                bool isExtrst = false;

                // Looks for an existing locked label (LocaleID 824) so that repeat calls do not
                // add a second one.
                for (int j = 0; j < lst.Length; j++)
                {
                    if (lst[j].LocaleID == 824)
                    {
                        isExtrst = true;
                    }
                }

                if (!isExtrst)
                {
                    UILabel newLable = NGUITools.AddWidget<UILabel>(sh[i].gameObject);
                    newLable.font = font;
                    newLable.transform.localPosition = new Vector3(0f, 0f, -1f);
                    newLable.transform.localScale = new Vector3(14f, 14f, 1f);

                    newLable.LocaleID = 824;
                    newLable.lineWidth = 55;
                }

            }
        }

        if (isActive != trans.gameObject.active)
        {
            TransformTools.SetActiveRecursively(trans.gameObject, isActive);
        }

    }


    void ShowItemDescription(ItemHandler item)
    {
        if (this == null || item == null)
            return;

        // An item whose id is "0" is passed to BuildTooltipDefault with unHack set.
        bool unHack = item.item.id == "0";

        SkillLevelInfo ted = item.item.BuildTooltipDefault(unHack, false, false);
        labelItemName.text = ted.name;
        labelItemSkills.text = ted.skills;
        labelItemDesc.text = string.Empty;
        // A description, when present, replaces the skills text.
        if (!string.IsNullOrEmpty(ted.description))
        {
            labelItemDesc.text = ted.description;
            labelItemSkills.text = string.Empty;
        }
        labelItemCost.text = ted.cost;

        HideEmptyLbl(true);
    }

    void EquipIsChanged(ItemMoveHandlers ei)
    {
        if (m_EquipChanged != null)
            m_EquipChanged(null, null);

        if (World.UseDebugLog)
            Debug.LogWarning("EquipIsChanged");

        // With neither side set, nothing happens. Equipping alone resets the animation unless the
        // item is a potion or magic. Unequipping alone does not reset it. Swapping always does.
        if (ei.m_takeOff == null && ei.m_takeOn == null)
        {
            return;
        }
        bool actUpdate = false;

        if (ei.m_takeOff == null && ei.m_takeOn != null) //add weapon
        {
            if (World.UseDebugLog)
                Debug.LogWarning("EquipIsChanged 1 ");
            actUpdate = ei.m_takeOn.item.IsPotions() || ei.m_takeOn.item.IsMagic() ? false : true;
            World.GetCharacter().UseItem(ei.m_takeOn.item);
        }
        else if (ei.m_takeOff != null && ei.m_takeOn == null)//take off weapon
        {
            if (World.UseDebugLog)
                Debug.LogWarning("EquipIsChanged 2");
            World.GetCharacter().RemoveItem(ei.m_takeOff.item);
        }
        else if (ei.m_takeOff != null && ei.m_takeOn != null) //change weapon/ could not be
        {
            actUpdate = true;
            if (World.UseDebugLog)
                Debug.LogWarning("EquipIsChanged 3");
            World.GetCharacter().RemoveItem(ei.m_takeOff.item);
            World.GetCharacter().UseItem(ei.m_takeOn.item);
        }

        m_SkillHandler.RefreshSkills();
        if (actUpdate)
            HeroAnimation.ResetAnimation();
    }


    void ResetCostNotEnoughtSlots(object sender)
    {
        UpdateSum();
    }

    void OnDestroy()
    {
        // Unsubscribes and clears IsActive. Everything after the early return runs only while a
        // character exists: the discount, the transaction flag, the spinner, the close check, the
        // camera and the UI lock.
        if (World.GetCharacter() != null)
        {
            Inventory.RemoveItemsUpdated(new EventHandler(OnBagItemsUpdated));
            World.GetCharacter().RemoveMoneyChanged(new EventHandler(OnCaSItemChanged2));
            World.GetCharacter().RemoveCharChanged(new EventHandler(OnCaSItemChanged2));
        }

        SlotHandler.RemoveSlotsChanged(new EventHandler(OnSlotsChanged));
        IsActive = false;
        if (World.GetCharacter() == null)
            return;
        World.GetCharacter().GetItemBag().m_TempDiscount = null;
        MarketBuyHandler.m_UpdateEvnts -= new EventHandler(OnMarketUpdate);
        BoostPanelHandler.m_UpdateBoost -= new EventHandler(OnUpdateBoost);
        HeroActivityPaneHandler.TimerExpired -= new EventHandler(OnDlgActivityPaneClose);
        Transaction.IsTransaction = false;
        if (World.Instance != null && World.Instance.m_SpinnerHandler != null)
        {
            World.Instance.m_SpinnerHandler.SetVisible("TRANSACTION", false);
        }
        World.RemoveCloseRequested(new ConditionCheck(GoToCheckTransactionFromClosedCharStats));
        // The camera reset and animation cleanup run only when both the animation and a main
        // camera exist.
        if (HeroAnimation != null && Camera.mainCamera != null)
        {
            Camera.mainCamera.SendMessage("ResetCamera2D");
            HeroAnimation.Delete();
            SpriteAnimationUtility.ClearCache();
        }
        Merchant.RemoveRefreshed(new EventHandler(OnMerchantRefreshed));

        if (World.GetCharacter() != null)
        {
            UIDisableObject disObj = World.GetCharacter().GetComponent<UIDisableObject>();
            disObj.DisableElements(false);
        }
    }


    void OnMarketUpdate(object sender, EventArgs e)
    {
        InitHeroItems();
    }


    void OnUpdateBoost(object sender, EventArgs e)
    {
        ValueItemTable p = (ValueItemTable)sender;
    }
    #endregion

    #region TAB BUTTONS
    bool GoToCheckTransactionFromClosedCharStats()
    {
        // World consults this before closing. If a confirm dialog is open, the changes are
        // reverted, the dialog destroyed and the close allowed. If changes are pending, the dialog
        // opens and the close is refused. Otherwise the close is allowed.
        GameObject go = GameObject.Find(PanelNames.ConfirmDialog());
        if (go != null)
        {
            UnDoChanges();
            Destroy(go);
            return true;
        }
        else
            if (IsExistChanges())
            {
                ShowDlg(new ButtonResultHandler(OnEndTransaction2), null);
                return false;
            }
            else
            {
                return true;
            }
    }


    void OnNextPageClick()
    {
        // Next slides the group left and Prev slides it right, for tabs that have a
        // SlotGroupsHandler.
        SlotGroupsHandler slgh = MerchantTabs[merchTabId].GetComponent<SlotGroupsHandler>();
        if (slgh != null)
        {
            slgh.SlideLeft();
        }
    }


    void OnPrevPageClick()
    {
        SlotGroupsHandler slgh = MerchantTabs[merchTabId].GetComponent<SlotGroupsHandler>();
        if (slgh != null)
        {
            slgh.SlideRight();
        }
    }


    void MoveGroupSwitchButtons(bool _enable)
    {
        buttonPagePrev.GetComponent<UIButton>().isEnabled = _enable;
        buttonPageNext.GetComponent<UIButton>().isEnabled = _enable;
    }


    void OnMerchantTabClick(int id)
    {
        // Shows only the chosen tab. The slider is shown only for paged tabs, and the page buttons
        // are enabled only when there is more than one group.
        merchTabId = id;
        NGUITools.SetActiveTransform(MerchantTabs, id);
        SlotHandler.DeselectAll();
        SlotGroupsHandler slgh = MerchantTabs[id].GetComponent<SlotGroupsHandler>();
        bool isSliderOn = slgh != null;
        TransformTools.SetActiveRecursively(slotGroupSlider.gameObject, isSliderOn);
        MoveGroupSwitchButtons(isSliderOn ? slgh.MaxCountGroups > 1 : false);
        if (isSliderOn)
            slgh.SetSliderValues();

        if (OnTabClick != null)
            OnTabClick(null, null);
    }

    void OnHeroTabClick(int id)
    {
        NGUITools.SetActiveTransform(HeroTabs, id);
        SlotHandler.DeselectAll();
    }

    void OnExpandClick()
    {
        // The tower is opened through the pending-change check, and only when the character is not
        // active.
        if (!World.GetCharacter().IsActive())
        {
            ScreenSaveData sd = new ScreenSaveData(EScreenID.tower);
            GotoWithCheckTransactionEx(sd);
        }
    }

    void OnEndTransaction3OnToTower()
    {
        // Opens the stored screen with empty save data and its stored state, then resets the
        // target.
        World.ShowScreenWithTag(m_NextScreen.ScreenID, new ScreenSaveData(), m_NextScreen.State);
        m_NextScreen = new ScreenSaveData(EScreenID.invalid);
    }

    #endregion

    #region Boost

    void UpdateItemsByQuest()
    {
        if (this == null)
            return;
        InitItems(null, null);
    }

    void HideEmptyLbl(bool _hide)
    {
        if (this == null)
            return;
        // Passing true shows the item details and hides the empty label; passing false does the
        // reverse.
        labelEmpty.enabled = !_hide;
        labelItemName.enabled = _hide;
        labelItemSkills.enabled = _hide;
        labelItemCost.enabled = _hide;
        labelItemDesc.enabled = _hide;
    }
    #endregion
}
